/*
 * A simple password entry dialog. SetData fills the title, message, button and placeholder labels,
 * presets the input text and stores a callback. OnClickOK then passes the typed text to that
 * callback.
 */
using System;
using UnityEngine;


public class PvpMenuPasswordController : AppWindowBase, IWindowController
{
	[DisplayNameAttribute("タイトルラベル")]
	[SerializeField]
	private UILabel m_uiTitle;

	[DisplayNameAttribute("メッセージラベル")]
	[SerializeField]
	private UILabel m_uiMessage;

	[DisplayNameAttribute("ボタンラベル")]
	[SerializeField]
	private UILabel m_uiButton;

	[DisplayNameAttribute("入力制御")]
	[SerializeField]
	private UIInput m_uiInput;

	[SerializeField]
	[DisplayNameAttribute("入力ラベル")]
	private UILabel m_uiInputLabel;


	private Func<string,bool> m_ClickFunc;

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

	public void SetData(string title, string mess, string buttonText, string nonText, string inputText, Func<string,bool> clickFunc)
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
	}

	public void OnClickOK()
	{
		bool ret = true;

		CMNDebug.Log(m_uiInput.value);
		// With no callback, the window always closes on OK. Otherwise it closes only when the
		// callback returns true, so returning false leaves the dialog open.
		if (m_ClickFunc != null)
		{
			ret = m_ClickFunc(m_uiInput.value);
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
}
