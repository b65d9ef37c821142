/*
 * Shows one titled row as either a single value or a before/after change, built from an optional
 * title object, three labels and optional up/down arrow objects. Each public method first sets the
 * title, then writes the labels, then sets which arrow is active. The overloads that take an int
 * for the after value also set the after label's color. With two ints, the color and arrows follow
 * the comparison of the two numbers. Because all calls write into the same serialized references,
 * each call resets the separator, after text and arrows so output from an earlier call does not
 * linger.
 */
using System;
using UnityEngine;

namespace LantaTec
{
    /// <summary>
    /// 変更表示処理用共通クラス.
    /// </summary>
    [Serializable]
    public class DisplayObjectChange
    {
        public GameObject m_ObjTitle;

        public UILabel m_LabelBefore;
        public UILabel m_LabelSeparator;
        public UILabel m_LabelAfter;

        public GameObject m_ObjUp;
        public GameObject m_ObjDown;

        /// <summary>
        /// Used only when two equal ints are passed. True keeps the after value shown in the
        /// neutral color. False blanks the after value and separator, leaving only the before
        /// value.
        /// </summary>
        public bool m_viewZero; // 0表示のが良い？つける

        /// <summary>
        /// タイトル設定.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            set
            {
                // The title object is optional, so an unassigned one makes the title a no-op.
                if (m_ObjTitle == null)
                {
                    return;
                }

                // Both components are looked up independently. The same string becomes label text,
                // a sprite name, or both if the object carries both.
                var label = m_ObjTitle.GetComponent<UILabel>();

                if (label != null)
                {
                    label.text = value;
                }
                
                var sprite = m_ObjTitle.GetComponent<UISprite>();

                if (sprite != null)
                {
                    sprite.spriteName = value;
                }
            }
        }

        /// <summary>
        /// タイトルと値設定.
        /// </summary>
        /// <param name="title">タイトル.</param>
        /// <param name="value">値.</param>
        public void SetTitleValue(string title, string value)
        {
            this.Title = title;
            // Separator and after are cleared so a change display left by an earlier call
            // disappears. The after label's color is not touched and keeps whatever a previous
            // call set.
            this.m_LabelBefore.SafeText(value);
            this.m_LabelSeparator.SafeText(string.Empty);
            this.m_LabelAfter.SafeText(string.Empty);

            // 上下矢印非表示.
            if (this.m_ObjUp != null)
            {
                this.m_ObjUp.SetActive(false);
            }

            if (this.m_ObjDown != null)
            {
                this.m_ObjDown.SetActive(false);
            }
        }
        
        /// <summary>
        /// タイトルと値設定.
        /// </summary>
        /// <param name="title">タイトル.</param>
        /// <param name="value">値.</param>
        public void SetTitleValue(string title, int value)
        {
            this.Title = title;
            this.m_LabelBefore.SafeText(value.ToString());
            this.m_LabelSeparator.SafeText(string.Empty);
            this.m_LabelAfter.SafeText(string.Empty);

            // 上下矢印非表示.
            if (this.m_ObjUp != null)
            {
                this.m_ObjUp.SetActive(false);
            }

            if (this.m_ObjDown != null)
            {
                this.m_ObjDown.SetActive(false);
            }
        }

        /// <summary>
        /// タイトルと値表示変更設定.
        /// </summary>
        /// <param name="title">タイトル.</param>
        /// <param name="before">変更前値.</param>
        /// <param name="after">変更後値.</param>
        /// <param name="sep">区切り文字.</param>
        public void SetTitleChangeValue(string title, string before, string after, string sep = "→")
        {
            // Arrows are hidden and the after color is left as it was, because two strings give no
            // direction to compare.
            this.Title = title;
            this.m_LabelBefore.SafeText(before);
            this.m_LabelSeparator.SafeText(sep);
            this.m_LabelAfter.SafeText(after);

            // 上下矢印非表示.
            if (this.m_ObjUp != null)
            {
                this.m_ObjUp.SetActive(false);
            }

            if (this.m_ObjDown != null)
            {
                this.m_ObjDown.SetActive(false);
            }
        }

        /// <summary>
        /// タイトルと値表示変更設定.
        /// </summary>
        /// <param name="title">タイトル.</param>
        /// <param name="before">変更前値.</param>
        /// <param name="after">変更後値.</param>
        /// <param name="sep">区切り文字.</param>
        public void SetTitleChangeValue(string title, string before, int after, string sep = "→")
        {
            this.Title = title;
            this.m_LabelBefore.SafeText(before.ToString());
            this.m_LabelSeparator.SafeText(sep);
            // The color matches the one the int/int overload uses for an increase. The up arrow is
            // always shown here regardless of the values, since a string before cannot be compared
            // with the int after.
            this.m_LabelAfter.color = new Color32(0xFF, 0x7E, 0xAB, 0xFF);
            this.m_LabelAfter.SafeText(after.ToString());

            if (this.m_ObjUp != null)
            {
                this.m_ObjUp.SetActive(true);
            }

            if (this.m_ObjDown != null)
            {
                this.m_ObjDown.SetActive(false);
            }
        }

        /// <summary>
        /// タイトルと値表示変更設定.
        /// </summary>
        /// <param name="title">タイトル.</param>
        /// <param name="before">変更前値.</param>
        /// <param name="after">変更後値.</param>
        /// <param name="sep">区切り文字.</param>
        public void SetTitleChangeValue(string title, int before, int after, string sep = "→")
        {
            this.Title = title;
            this.m_LabelBefore.SafeText(before.ToString());
            this.m_LabelSeparator.SafeText(sep);
            this.m_LabelAfter.SafeText(after.ToString());

            // Example: 5 and 3 give the first color and the down arrow. 3 and 5 give the increase
            // color and the up arrow. 5 and 5 give no arrow and, depending on m_viewZero, either
            // the neutral color or blank separator and after text.
            if (before > after)
            {
                this.m_LabelAfter.color = new Color32(0x45, 0xC6, 0xDF, 0xFF);
            }
            else if (before < after)
            {
                this.m_LabelAfter.color = new Color32(0xFF, 0x7E, 0xAB, 0xFF);
            }
            else
            {
                if (this.m_viewZero)
                {
                    this.m_LabelAfter.color = new Color32(0x41, 0x41, 0x41, 0xFF);
                }
                else
                {
                    // The separator is cleared as well so no dangling "→" follows the before
                    // value.
                    this.m_LabelAfter.SafeText(string.Empty);
                    this.m_LabelSeparator.SafeText(string.Empty);
                }
            }

            if (this.m_ObjUp != null)
            {
                // Both arrows come from the same comparison, so at most one is active and equal
                // values hide both.
                this.m_ObjUp.SetActive(before < after);
            }

            if (this.m_ObjDown != null)
            {
                this.m_ObjDown.SetActive(before > after);
            }
        }
    }
}
