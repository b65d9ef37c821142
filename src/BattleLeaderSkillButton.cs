/*
 * Switches a leader skill button between three looks by showing exactly one of three child
 * objects. An extra effect object is shown only in the default look. The target button's enabled
 * flag and the recorded style are kept in step with the look. ChangeStyle is what sets the style,
 * and ChangeDefaultButtonEffect does nothing unless the recorded style is Default, so the effect
 * cannot reappear over the action or disabled look.
 */
using UnityEngine;

public class BattleLeaderSkillButton : DrariLia.CMNBehaviour
{
    public enum Style
    {
        Default,
        Action,
        Disable
    }

    /// <summary>
    /// Written only by ChangeStyle; before the first call it reads Default, the enum's first value.
    /// </summary>
    public Style style { get; private set; }

    [SerializeField, DisallowNullOrEmpty, DisplayName("対象UIButton")]
    private UIButton m_TargetButton;

    public UIButton targetButton { get { return m_TargetButton; } }

    [SerializeField, BeginGroup("通常時"), DisallowNullOrEmpty, DisplayName("ボタンオブジェクト")]
    private GameObject m_DefaultButton;
    [SerializeField, EndGroup, DisallowNullOrEmpty, DisplayName("エフェクトオブジェクト")]
    private GameObject m_DefaultButtonEffect;
    [SerializeField, DisallowNullOrEmpty, DisplayName("発動時ボタンオブジェクト")]
    private GameObject m_ActionButton;
    [SerializeField, DisallowNullOrEmpty, DisplayName("使用不可時ボタンオブジェクト")]
    private GameObject m_DisableButton;

    /// <summary>
    /// スタイルの変更.
    /// </summary>
    public void ChangeStyle(Style style, bool enable)
    {
        switch (style)
        {
            case Style.Default:
                m_DefaultButton.SafeActive(true);
                // In the default look the effect follows the enable flag, so ChangeStyle(Default,
                // false) shows the plain button with no effect and a disabled UIButton.
                m_DefaultButtonEffect.SafeActive(enable);
                m_ActionButton.SafeActive(false);
                m_DisableButton.SafeActive(false);
                break;
            case Style.Action:
                m_DefaultButton.SafeActive(false);
                m_DefaultButtonEffect.SafeActive(false);
                m_ActionButton.SafeActive(true);
                m_DisableButton.SafeActive(false);
                break;
            case Style.Disable:
                m_DefaultButton.SafeActive(false);
                m_DefaultButtonEffect.SafeActive(false);
                m_ActionButton.SafeActive(false);
                m_DisableButton.SafeActive(true);
                break;
        }
        // Applied whatever the style, so Action or Disable with enable true still leaves the
        // button clickable.
        m_TargetButton.isEnabled = enable;
        this.style = style;
    }

    /// <summary>
    /// 通常時スタイルのボタンのエフェクトの切り替え.
    /// </summary>
    public void ChangeDefaultButtonEffect(bool enable)
    {
        if (style != Style.Default) { return; }

        m_DefaultButtonEffect.SafeActive(enable);
    }
}
