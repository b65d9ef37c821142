/*
 * Lets the player pick a match rule and a recruit condition, either for creating a room (eCreate)
 * or for filtering a search (eSearch). SetData loads the current choices from the scene's
 * PvpMenuCtrlParam and sets up the toggles. It reads the m_Create* fields for eCreate and the
 * plain fields for eSearch. The click handlers only change m_RoleType and m_RecruitType in memory.
 * OnClickOK closes the window, writes both values back into the same pair of fields they came
 * from, and then runs the callback passed to SetData. ReceiveLinkPrefab builds each condition
 * button and marks the one matching m_RecruitType at the time it runs.
 */
using UnityEngine;
using DrariLia;

public class PvpMenuSelectConditionController : AppWindowBase, IWindowController
{
	public enum EType
	{
		eCreate,
		eSearch
	}

	[DisplayName("タイトルラベル")][SerializeField]		private UILabel			m_uiTitle		= null;
	[DisplayName("ルールグリッド")][SerializeField]		private CMNUIGrid		m_gridRole		= null;
	[DisplayName("フラッグ戦チェックボックス")][SerializeField]		private UIToggle		m_uiFlag		= null;
	[DisplayName("殲滅戦チェックボックス")][SerializeField]		private UIToggle		m_uiExtermination	= null;
	[DisplayName("両方チェックボックス")][SerializeField]		private UIToggle		m_uiBoth		= null;
	[DisplayName("オールあり親オブジェクト")][SerializeField]		private GameObject		m_objAll		= null;
	[DisplayName("オールなし親オブジェクト")][SerializeField]		private GameObject		m_objNonAll		= null;
	[DisplayName("オールボタン")][SerializeField]		private UILabel			m_uiAllLabel	= null;

	/// <summary>
	/// Decides which PvpMenuCtrlParam fields are read in SetData and written in OnClickOK.
	/// </summary>
	private EType						m_Type			= EType.eCreate;
	private System.Action				m_ClickFunc		= null;
	/// <summary>
	/// 1, 2 and 3 check the flag, extermination and both toggles in SetRoleTypeCheck; any other
	/// value leaves all three unchecked.
	/// </summary>
	private int							m_RoleType		= 0;
	/// <summary>
	/// 0 means all conditions; a value n above 0 means the condition button whose number is n - 1.
	/// </summary>
	private int							m_RecruitType	= 0;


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
	public void SetData(string title, EType type, System.Action clickFunc)
	{
		m_Type			= type;
		m_ClickFunc		= clickFunc;

		UILabelExtension.SafeText(m_uiTitle, title);


		
		// The both toggle is offered only when searching.
		if(type == EType.eCreate)
		{
			m_uiBoth.gameObject.SetActive(false);
		}
		else
		{
			m_uiBoth.gameObject.SetActive(true);
		}

		m_uiAllLabel.text = TextData.GetText("PvpMenu", 180399);


		PvpMenuScene							scene			= SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam	cparam			= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		// Without the param, the role and recruit types keep whatever this instance held before,
		// and the all/non-all objects are left as they were.
		if(cparam != null)
		{
			if(type == EType.eCreate)
			{
				m_RoleType		= cparam.m_CreateRoleType;
				m_RecruitType	= cparam.m_CreateRecruitType;

				m_objAll.SetActive(false);
				m_objNonAll.SetActive(true);
			}
			else
			{
				m_RoleType		= cparam.m_RoleType;
				m_RecruitType	= cparam.m_RecruitType;

				m_objAll.SetActive(true);
				m_objNonAll.SetActive(false);
			}
		}

		// Toggles are set after the values are loaded, so the checked box matches the stored rule.
		SetRoleTypeCheck(m_RoleType);

		m_gridRole.RefreshPosition();


		if(type == EType.eCreate)
		{
			// チュートリアル.
			if(AppUtil.IsNeedTutorial(eTutorialKind.eDuel_02) == true)
			{
				PlayTutorial((int)eTutorialKind.eDuel_02, "pvp_condition_select");
			}
		}
	}
	
	/// <summary>
	/// Reads the m_RoleType field rather than its argument; SetData passes that same value.
	/// </summary>
	private void SetRoleTypeCheck(int roleType)
	{
		// An NGUI toggle in a group ignores being set to false unless optionCanBeNone is on.
		// Enabling it here lets every toggle be cleared, and it is switched off again below so
		// player clicks cannot leave none selected.
		m_uiFlag.optionCanBeNone		= true;
		m_uiExtermination.optionCanBeNone	= true;
		m_uiBoth.optionCanBeNone		= true;
		
		if(m_RoleType == 1)
		{
			m_uiFlag.value			= true;
		}
		else m_uiFlag.value			= false;

		if(m_RoleType == 2)
		{
			m_uiExtermination.value	= true;
		}
		else m_uiExtermination.value	= false;
		
		if(m_RoleType == 3)
		{
			m_uiBoth.value			= true;
		}
		else m_uiBoth.value			= false;

	m_uiFlag.optionCanBeNone			= false;
	m_uiExtermination.optionCanBeNone	= false;
	m_uiBoth.optionCanBeNone		= false;
	}


	//----------------------------------------------------------------
	/*!
	 *	@brief	OKボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickOK()
	{
		// Closes before writing the values and calling back, so the callback runs after this
		// window has been asked to close.
		Close(false);
		
		PvpMenuScene							scene			= SceneBase.Instance as PvpMenuScene;
		PvpMenuScene.PvpMenuCtrlParam	cparam			= scene.GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;
		if(cparam != null)
		{
			if(m_Type == EType.eCreate)
			{
				cparam.m_CreateRoleType		= m_RoleType;
				cparam.m_CreateRecruitType	= m_RecruitType;
			}
			else
			{
				cparam.m_RoleType	= m_RoleType;
				cparam.m_RecruitType	= m_RecruitType;
			}
			// Both types set host mode and clear any stored password.
			cparam.m_Mode			= PvpMenuScene.EMode.eHost;

			cparam.m_Password		= null;
		}
		
		if(m_ClickFunc != null)
		{
			m_ClickFunc();
		}
	}
	
	//----------------------------------------------------------------
	// 閉じるボタンが押された.
	//----------------------------------------------------------------
	public void OnClickClose()
	{
		Close(false);
	}

	public void OnClickSelectRoleTypeFlag()
	{
		CMNDebug.Log("OnClickSelectRoleTypeFlag");
		m_RoleType = 1;
	}
	public void OnClickSelectRoleTypeExtermination()
	{
		CMNDebug.Log("OnClickSelectRoleTypeExtermination");
		m_RoleType = 2;
	}
	public void OnClickSelectRoleTypeBoth()
	{
		CMNDebug.Log("OnClickSelectRoleTypeBoth");
		m_RoleType = 3;
	}
	
	private void OnClickSelectCondition(int no)
	{
		CMNDebug.Log("OnClickSelectCondition = " + (no + 1).ToString());
		// Button number n maps to recruit type n + 1, which keeps 0 free for the all option; e.g.
		// number 2 stores 3.
		m_RecruitType = no + 1;
	}
	
	public void OnClickSelectConditionAll()
	{
		CMNDebug.Log("OnClickSelectConditionALL");
		m_RecruitType = 0;
	}

	//----------------------------------------------------------------
	/*!
	 *	@brief	クリックリンクプレハブ.
	 */
	//----------------------------------------------------------------
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		PvpMenuConditionButtonController	ctrl	= param.gmo.GetComponent<PvpMenuConditionButtonController>();
		// Text key is 180400 + number, e.g. number 0 reads 180400; SetSortText in the rival list
		// uses the same offset.
		string							text	= TextData.GetText("PvpMenu", 180400 + param.number);
		UIToggle							toggle	= ctrl.GetComponent<UIToggle>();

		// A missing text hides the button, so the number of buttons shown follows the text table.
		if(string.IsNullOrEmpty(text))
		{
			param.gmo.SetActive(false);
			toggle.startsActive = false;
			return;
		}

		param.gmo.SetActive(true);

		ctrl.SetData(param.number, text, OnClickSelectCondition);

		// Only the button whose type equals the current m_RecruitType starts checked; e.g.
		// m_RecruitType 1 checks number 0, and 0 checks none of them.
		if(param.number + 1 == m_RecruitType)
		{
			toggle.startsActive = true;
		}
		else
		{
			toggle.startsActive = false;
		}
	}
}
