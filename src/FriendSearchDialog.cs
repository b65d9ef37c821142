/*
 * Code-entry dialog for the friend search: SetData fills its labels, the input and a click
 * callback, and hides the error label. OK shows a warning when the input is empty. Otherwise it
 * calls the callback with the entered text and closes only when the callback returns true or no
 * callback is set. Close shuts the dialog and moves the current scene back one menu.
 */
using UnityEngine;
using System;
using DrariLia;

/// <summary>
/// フレンド画面コード検索ダイアログ.
/// </summary>
public class FriendSearchDialog : WindowBase
{
	#region vars
	[DisplayName("タイトルラベル")]
	[SerializeField]
	private UILabel		m_uiTitle;
	
	[SerializeField]
	[DisplayName("メッセージラベル")]
	private UILabel		m_uiMessage;

	[DisplayName("ボタンラベル")]
	[SerializeField]
	private UILabel		m_uiButton;

	[DisplayName("入力制御")]
	[SerializeField]
	private UIInput		m_uiInput;

	[DisplayName("入力ラベル")]
	[SerializeField]
	private UILabel		m_uiInputLabel;

	[DisplayName("エラーラベル")]
	[SerializeField]
	private UILabel		m_uiErrorLabel;

	/// <summary>
	/// Given the input text; its result decides whether OnClickOK closes the dialog.
	/// </summary>
	private Func<string, bool> m_ClickFunc;
	#endregion

	#region function
	public void SetData(string title, string mess, string buttonText, string nonText, string inputText, Func<string, bool> clickFunc)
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
		// A warning from an earlier use is hidden each time the dialog is filled.
		m_uiErrorLabel.gameObject.SetActive(false);
	}

	public void SetDataWarning(string warningText)
	{
		m_uiErrorLabel.SafeText(warningText);
		m_uiErrorLabel.gameObject.SetActive(true);
	}

	public void OnClickOK()
	{
        if (string.IsNullOrEmpty(m_uiInput.value))
        {
            // 入力無し時の警告を出す.
            SetDataWarning(TextData.GetText("Friend", 130660));
            return;
        }

		bool bCloseEnable = true;

		CMNDebug.Log(m_uiInput.value);

		if (m_ClickFunc != null)
		{
			// With no callback, bCloseEnable stays true and the dialog closes.
			bCloseEnable = m_ClickFunc(m_uiInput.value);
		}

		if (bCloseEnable)
		{
			Close(false);
		}
	}

	public void OnClickClose()
	{
		Close(false);
		AppScene scene = SceneBase.Instance as AppScene;
		// Closing the dialog also moves the scene back one menu, so cancelling the search leaves
		// the search screen.
		scene.BackMenu(true);
	}
	#endregion
}
