/*
 * Types a message into a label one character at a time, handling bracketed inline tags, then shows
 * a tap-to-continue marker. ShowMessage is the coroutine the tutorial manager runs; Skip, called
 * while it runs, sets a flag that every wait loop checks, so the remaining text appears at once
 * with timing tags removed. SetData fills the same widgets instantly without typing or tag
 * handling. DisableTapNext hides the marker after the caller's tap wait ends.
 */
using UnityEngine;
using System.Collections;
using DrariLia;

/// <summary>
/// メッセージウィンドウ.
/// </summary>
public class TutorialMessageWindow : CMNBehaviour
{
    [SerializeField, DisplayName("名前ラベル")]
    private UILabel m_LabelName;

    [SerializeField, DisplayName("セリフラベル")]
    private UILabel m_LabelMessage;

    /// <summary>
    /// Seconds to pause after each visible character; a speed tag can change the pause for one
    /// message.
    /// </summary>
    [SerializeField, DisplayName("文字表示間隔(秒)"), FloatClamp(0.0f)]
    private float m_MessageInterval = 0.1f;

    [SerializeField, DisplayName("キャラアイコンテクスチャ")]
    private UITexture m_TextureIcon;

    [SerializeField, DisplayName("タップして次へオブジェクト")]
    private GameObject m_ObjTap;

    /// <summary>
    /// Reset to false at the start of each ShowMessage and set by Skip.
    /// </summary>
    private bool m_RequestSkip;

    /// <summary>
    /// 表示する.
    /// </summary>
    public void SetData(string name, string resource, string res_type, string message,  bool showTapNext = false)
    {
        // A null name or message is shown as an empty label.
        m_LabelName.SafeText(name ?? string.Empty);

        AppUtil.ChangeCharaTexture(m_TextureIcon, resource, LantaTec.ECharaTextureType.eFIconL, res_type);

        m_LabelMessage.SafeText(message ?? string.Empty);
        m_ObjTap.SafeActive(showTapNext);
    }

    public IEnumerator ShowMessage(string name, string resource, string res_type, string message, bool showTapNext = true)
    {
        m_ObjTap.SafeActive(false);

        AppUtil.ChangeCharaTexture(m_TextureIcon, resource, LantaTec.ECharaTextureType.eFIconL, res_type);
        // The window is activated only after this texture wait finishes.
        yield return SceneBase.Instance.StartCoroutine(SceneBase.Instance.WaitChangeTexture());

        m_LabelName.SafeText(name ?? string.Empty);
        m_LabelMessage.SafeText(string.Empty);
        gameObject.SetActive(true);

        m_RequestSkip = false;
        float msgInterval = m_MessageInterval;

        string displayStr = string.Empty;
        string tagStr = string.Empty;
        bool is_tag = false;

        // Characters from '[' through the matching ']' collect in tagStr rather than the visible
        // text.
        for (int i = 0; i < message.Length; i++)
        {
            var chr = message[i];
            if (chr == '[')
            {
                is_tag = true;
            }

            if (is_tag)
            {
                tagStr += chr;
            }
            else
            {
                displayStr += chr;
            }

            if (chr == ']')
            {
                // tagStr still holds both brackets: "[speed:0.05]" trims to "speed:0.05" and
                // splits into "speed" and "0.05". A stray ']' outside a tag leaves tagStr empty,
                // so it stays as plain text.
                if (2 <= tagStr.Length)
                {
                    string trimTagStr = tagStr.Substring(1, tagStr.Length - 2);
                    string[] tagValues = trimTagStr.Split(':');


                    switch (tagValues[0])
                    {
                        case "wait":
                            // ちょいとまち
                            float val = 0.0f;
                            // A tag with no ':' value, such as "[wait]", does not wait because index
                            // 1 does not exist.
                            if (tagValues.Length > 1 && float.TryParse(tagValues[1], out val))
                            {
                                float pre_time = Time.realtimeSinceStartup;
                                // Counts real time, so it ignores the game time scale, and it ends
                                // early when Skip is called.
                                while (Time.realtimeSinceStartup - pre_time <= val && m_RequestSkip == false)
                                {
                                    yield return null;
                                }
                            }
                            break;
                        case "speed":
                            // テキスト更新速度変更
                            {
                                float val2 = 0.0f;
                                if (tagValues.Length > 1 && float.TryParse(tagValues[1], out val2))
                                {
                                    msgInterval = val2;
                                }
                                else
                                {
                                    // A speed tag without a valid number restores the inspector
                                    // interval.
                                    msgInterval = m_MessageInterval;
                                }
                            }
                            break;
                        case "username":
                            displayStr += LantaTec.RuntimeData.UserName;
                            break;
                        default:
                            // 存在しないタグだから普通に文字列として扱う
                            displayStr += tagStr;
                            break;
                    }
                }            
                
                is_tag = false;     
                tagStr = string.Empty;
            }

            // Pauses after each visible character and after each closed tag, never inside one; at
            // 0.1 seconds, "Hi" takes at least 0.2 seconds.
            if (is_tag == false)
            {
                m_LabelMessage.SafeText(displayStr);

                // 一文字一文字割りといて表示
                float pre_time = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - pre_time <= msgInterval && m_RequestSkip == false)
                {
                    yield return null;
                }
            }

            // On skip, the full text is rebuilt from the original message: the username tag is
            // replaced, each segment from "[wait" or "[speed" through the next ']' is removed, and
            // other tags remain as written.
            if (m_RequestSkip == true)
            {
                message = message.Replace("[username]", LantaTec.RuntimeData.UserName);
                string[] targetTag = new string[]{ "[wait", "[speed" };
                foreach (var val in targetTag)
                {
                    int startIndex = 0;
                    int index = 0;
                    for (; ; )
                    {
                        index = message.IndexOf(val, startIndex);
                        if (index == -1)
                        {
                            break;
                        }

                        int index2 = message.IndexOf("]", index);
                        if (index2 != -1)
                        {
                            message = message.Remove(index, (index2 - index) + 1);
                        }
                        startIndex = index + 1;
                    }
                }
                m_LabelMessage.SafeText(message);
                break;
            }

        }

        // The marker appears whether the text was typed out or skipped.
        m_ObjTap.SafeActive(showTapNext);
    }

    public void Skip()
    {
        m_RequestSkip = true;
    }

    public void DisableTapNext()
    {
        m_ObjTap.SafeActive(false);
    }
}
