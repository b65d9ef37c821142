/*
 * Shows a screen with two buttons whose action depends on the scene's MenuId. When it is 2, the
 * left button opens menu 4, and the right one opens the condition selector in create mode, whose
 * OK then opens menu 6. Otherwise both buttons open password windows. The guest window stores the
 * entered password and opens menu 5; the host window also stores a role type, host mode and a
 * reset recruit type, then opens menu 6. The password callbacks return whether their window should
 * close, and an empty or short password shows an error dialog instead. Sub-windows and the dialog
 * are built on first use and reused.
 */
using UnityEngine;
using DrariLia;

public class PvpMenuSelectPersonController : AppWindowBase, IWindowController
{
	[DisplayName("ボタン１ラベル")]			[SerializeField]		private UILabel m_uiButton1				= null;	//!< ボタン１
	[DisplayName("ボタン１影ラベル")]		[SerializeField]		private UILabel m_uiButton1Shadow		= null;	//!< ボタン１（影）

	[DisplayName("ボタン２ラベル")]			[SerializeField]		private UILabel m_uiButton2				= null;	//!< ボタン２
	[DisplayName("ボタン２影ラベル")]		[SerializeField]		private UILabel m_uiButton2Shadow		= null;	//!< ボタン２（影）


	/// <summary>
	/// Created lazily from a link prefab on the first OpenPassword and kept for later opens.
	/// </summary>
	private PvpMenuPasswordController				m_CtrlPassword		= null;
	private PvpMenuPasswordConditionController		m_CtrlPasswordCondition		= null;
	private AppDialog									m_Dialog			= null;


	//----------------------------------------------------------------
	// 起動通知.
	//----------------------------------------------------------------
	public void	Enable()
	{
		gameObject.SetActive(true);
	}

	//----------------------------------------------------------------
	// 終了通知.
	//----------------------------------------------------------------
	public void	Disable()
	{
		gameObject.SetActive(false);
	}

	//----------------------------------------------------------------
	/*!
	 *	@brief	初期化
	 */
	//----------------------------------------------------------------
	public void SetData(string text1, string text2)
	{
		AppScene scene = SceneBase.Instance as AppScene;
		// Title and telop texts depend on MenuId and are set before SettingMenu() runs.
		if(scene.MenuId == 2)
		{
			m_MenuData.text = TextData.GetText("PvpMenu", 180110);

			m_TelopData.text = TextData.GetText("Telop", 300041);
		}
		else
		{
			m_MenuData.text = TextData.GetText("PvpMenu", 180140);

			m_TelopData.text = TextData.GetText("Telop", 300043);
		}

		SettingMenu();

		// Each label and its shadow get the same text.
		UILabelExtension.SafeText(m_uiButton1,			text1);
		UILabelExtension.SafeText(m_uiButton1Shadow,	text1);
		UILabelExtension.SafeText(m_uiButton2,			text2);
		UILabelExtension.SafeText(m_uiButton2Shadow,	text2);
	}


	//----------------------------------------------------------------
	/*!
	 *	@brief	ボタン１が押された.
	 */
	//----------------------------------------------------------------
	public void OnClickButton_Left()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		// MenuId is checked again at click time rather than cached from SetData.
		if(scene.MenuId == 2)
		{
			scene.OpenMenuAnimWait(4, true);
		}
		else
		{
			OpenPassword(TextData.GetText("PvpMenu", 180510), TextData.GetText("PvpMenu", 180520), TextData.GetText("System", 10104), OnClickPasswordGuest);
		}
	}
	//----------------------------------------------------------------
	/*!
	 *	@brief	ボタン２が押された.
	 */
	//----------------------------------------------------------------
	public void OnClickButton_Right()
	{
		// Cast to PvpMenuScene here because OpenSelectCondition is called on it.
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
		if(scene.MenuId == 2)
		{
			scene.OpenSelectCondition(TextData.GetText("PvpMenu", 180200), PvpMenuSelectConditionController.EType.eCreate, OnClickRoleOK);
		}
		else
		{
			OpenPasswordCondition(TextData.GetText("PvpMenu", 180530), TextData.GetText("PvpMenu", 180540), TextData.GetText("PvpMenu", 180550), OnClickPasswordHost);
		}
	}
	
	//----------------------------------------------------------------
	/*!
	 *	@brief	条件設定のOKボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickRoleOK()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(6, false);
	}

	//--------------------------------------------------------------
	/*
	 * パスワード作成/入力ダイアログ.
	 */
	//--------------------------------------------------------------
	private WindowBase	OpenPassword(string title, string mess, string buttonText, System.Func<string, bool> clickPassword)
	{
		AppScene		scene	= SceneBase.Instance as AppScene;
		// If the link prefab cannot be found, the field stays null, nothing opens and null is
		// returned; the next call tries again.
		if(m_CtrlPassword == null)
		{
			LinkPrefab	link	= scene.GetLinkPrefab("PvpMenuWindowPassword");
			if(link != null)
			{
				GameObject	go	= link.Create();
				m_CtrlPassword	= go.GetComponent<PvpMenuPasswordController>();
			}
		}

		if(m_CtrlPassword != null)
		{
			// A new half-transparent black backdrop is created under the window's parent on every
			// open.
			m_CtrlPassword.BackGround	= AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), m_CtrlPassword.transform.parent.gameObject);
			m_CtrlPassword.Open();
			// The passed delegate decides whether the window closes; OnClickPasswordGuest returns
			// false to keep it open.
			m_CtrlPassword.SetData(title, mess, buttonText, TextData.GetText("PvpMenu", 180560), string.Empty, clickPassword);
		}

		return m_CtrlPassword;
	}

	/// <summary>
	/// Same lazy build-and-open pattern as OpenPassword, with a different prefab and a callback
	/// that also receives a role type.
	/// </summary>
	private WindowBase	OpenPasswordCondition(string title, string mess, string buttonText, System.Func<string, int, bool> clickPassword)
	{
		AppScene		scene	= SceneBase.Instance as AppScene;
		if(m_CtrlPasswordCondition == null)
		{
			LinkPrefab	link	= scene.GetLinkPrefab("PvpMenuWindowStageMake");
			if(link != null)
			{
				GameObject	go	= link.Create();
				m_CtrlPasswordCondition	= go.GetComponent<PvpMenuPasswordConditionController>();
			}
		}

		if(m_CtrlPasswordCondition != null)
		{
			m_CtrlPasswordCondition.BackGround	= AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), m_CtrlPasswordCondition.transform.parent.gameObject);
			m_CtrlPasswordCondition.Open();
			m_CtrlPasswordCondition.SetData(title, mess, buttonText, TextData.GetText("PvpMenu", 180560), string.Empty, clickPassword);
		}

		return m_CtrlPasswordCondition;
	}

	private bool OnClickPasswordGuest(string strValue)
	{
		// Passwords under four characters are refused; e.g. "123" opens the error dialog and keeps
		// the window, while "1234" passes.
		if(string.IsNullOrEmpty(strValue) == true || strValue.Length < 4)
		{
			OpenDialog(TextData.GetText("PvpMenu", 180580), TextData.GetText("PvpMenu", 180590), TextData.GetText("System", 10101));
			return false;	// 閉じない.
		}

		PvpMenuScene							scene			= SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam	cparam			= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		if(cparam != null)
		{
			// Stored for the next menu; if the param is missing the menu still opens without it.
			cparam.m_Password		= strValue;
		}
		
		scene.OpenMenuAnimWait(5, true);

		return true;	// 閉じる.
	}

	private bool OnClickPasswordHost(string strValue, int roleType)
	{
		if(string.IsNullOrEmpty(strValue) == true || strValue.Length < 4)
		{
			OpenDialog(TextData.GetText("PvpMenu", 180580), TextData.GetText("PvpMenu", 180590), TextData.GetText("System", 10101));
			return false;	// 閉じない.
		}

		PvpMenuScene							scene			= SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam	cparam			= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		if(cparam != null)
		{
			// The chosen rule goes into the create field, while the search recruit type is reset
			// to 0, the value that stands for all conditions.
			cparam.m_CreateRoleType		= roleType;
			cparam.m_RecruitType		= 0;
			cparam.m_Mode			= PvpMenuScene.EMode.eHost;
			cparam.m_Password		= strValue;
		}

		scene.OpenMenuAnimWait(6, false);

		return true;	// 閉じる.
	}


	//--------------------------------------------------------------
	/*
	 * ダイアログ開く.
	 */
	//--------------------------------------------------------------
	public AppDialog	OpenDialog(string title, string mess, string buttonText)
	{
		// Built once as a large OK-only dialog, parented to the UI camera's Panel child or to
		// nothing when there is no camera. It is then reused with new texts on each call.
		if(m_Dialog == null)
		{
			Camera						cam				= SceneBase.Instance.UICamera();
			m_Dialog	= AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (cam != null) ? cam.transform.Find("Panel") : null);
		}
		
		m_Dialog.SetData(title, mess);
		m_Dialog.SetButtonText(buttonText);

		m_Dialog.Open();

		return m_Dialog;
	}
}
