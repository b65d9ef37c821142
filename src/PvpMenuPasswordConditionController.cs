/*
 * A password entry dialog that also picks one of two role types through toggles. SetData fills the
 * labels and the input, stores a callback, and takes the role type from the scene's control
 * parameter when there is one. The toggle clicks then overwrite m_RoleType with 1 or 2. On OK, the
 * typed text and the current role type go to the callback, and its result decides whether the
 * window closes.
 */
using System;
using UnityEngine;


public class PvpMenuPasswordConditionController : AppWindowBase, IWindowController
{
    [DisplayNameAttribute("タイトルラベル")]
    [SerializeField]
    private UILabel m_uiTitle;

    [SerializeField]
    [DisplayNameAttribute("メッセージラベル")]
    private UILabel m_uiMessage;

    [SerializeField]
    [DisplayNameAttribute("ボタンラベル")]
    private UILabel m_uiButton;

    [DisplayNameAttribute("入力制御")]
    [SerializeField]
    private UIInput m_uiInput;

    [SerializeField]
    [DisplayNameAttribute("入力ラベル")]
    private UILabel m_uiInputLabel;

    [SerializeField]
    [DisplayNameAttribute("フラッグ戦チェックボックス")]
    private UIToggle   m_uiFlag;

    [SerializeField]
    [DisplayNameAttribute("殲滅戦チェックボックス")]
    private UIToggle   m_uiExtermination;

    private Func<string, int,bool> m_ClickFunc;

    /// <summary>
    /// Keeps its previous value when the scene has no PvpMenuCtrlParam; on first use that value is
    /// 0.
    /// </summary>
    private int    m_RoleType;

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

	public void SetData(string title, string mess, string buttonText, string nonText, string inputText, Func<string,int,bool> clickFunc)
	{

        m_uiTitle.SafeText(title);
        m_uiMessage.SafeText(mess);
        m_uiButton.SafeText(buttonText);
        m_uiInputLabel.SafeText(nonText);
        if (m_uiInput != null)
        {
            m_uiInput.value = inputText;
        }
        m_ClickFunc = clickFunc;

        var scene = DrariLia.SceneBase.Instance as PvpMenuScene;
        var param = scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
        if (param != null)
        {
            this.m_RoleType = param.m_CreateRoleType;
        }
        this.SetRoleTypeCheck(this.m_RoleType);
    }
        
    
    /// <summary>
    /// Shows m_RoleType in the toggles. A value of 1 checks only the flag toggle, 2 checks only the
    /// extermination toggle, and any other value, such as 0, leaves both unchecked. That last case
    /// is why optionCanBeNone is set first.
    /// </summary>
    private void SetRoleTypeCheck(int roleType)
    {
        this.m_uiFlag.optionCanBeNone = true;
        this.m_uiExtermination.optionCanBeNone = true;
        if (this.m_RoleType == 1)
        {
            this.m_uiFlag.value = true;
        }
        else
        {
            this.m_uiFlag.value = false;
        }
        if (this.m_RoleType == 2)
        {
            this.m_uiExtermination.value = true;
        }
        else
        {
            this.m_uiExtermination.value = false;
        }
    }

    public void OnClickOK()
    {
        bool ret = true;

        CMNDebug.Log(m_uiInput.value);
        // With no callback, ret stays true and the window closes. A callback that returns false
        // keeps the window open.
        if (m_ClickFunc != null)
        {
            ret = m_ClickFunc(m_uiInput.value, m_RoleType);
        }

        if (ret)
        {
            Close();
        }
    }

    public void OnClickClose()
    {
        Close();
    }

    public void OnClickSelectRoleTypeFlag()
    {
        CMNDebug.Log("OnClickSelectRoleTypeFlag");
        this.m_RoleType = 1;
    }
    public void OnClickSelectRoleTypeExtermination()
    {
        CMNDebug.Log("OnClickSelectRoleTypeExtermination");
        this.m_RoleType = 2;
    }
}
