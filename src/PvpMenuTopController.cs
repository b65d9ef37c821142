/*
 * Drives the PvP top screen. SetData fills the title, the practice stage icon and the
 * official-event panel from the scene's server data, then runs the tutorial and the top voice when
 * needed. The platoon info panel arrives as a link prefab through CreateCmnPlatoonInfo. Its open
 * request shows a lazily built platoon selection window, whose update callback refreshes the
 * panel. The practice button opens a menu directly. The official-match button first sends an event
 * init request in a coroutine and moves on only when user event data came back.
 */
using UnityEngine;
using System.Collections;
using DrariLia;

public class PvpMenuTopController : AppWindowBase, IWindowController
{
	[BeginGroup("練習試合")][EndGroup][DisplayName("ステージ種類アイコン")][SerializeField]		private UISprite		m_uiStageType	= null;	//!< ステージ種類.
	[BeginGroup("公式戦")][DisplayName("開催時オブジェ")][SerializeField]		private GameObject		m_EventEnableObj = null;
	[DisplayName("非開催時オブジェクト")][SerializeField]		private GameObject		m_EventDisableObj = null;
	[DisplayName("ステージ種類アイコン")][SerializeField]		private UISprite		m_uiEventStageType	= null;	//!< ステージ種類.
	[DisplayName("試合ルール:テキスト")][SerializeField]		private UILabel			m_uiEventRuleTextLabel	= null;
	[DisplayName("試合ルール:値")][SerializeField]		private UILabel			m_uiEventRuleValueLabel	= null;
	[EndGroup][DisplayName("期間")][SerializeField]		private UILabel			m_uiEventLimitLabel	= null;

	/// <summary>
	/// Stays null until CreateCmnPlatoonInfo runs, so SetData skips the platoon panel if it runs
	/// first.
	/// </summary>
	private CmnPlatoonInfo		m_PlatoonInfo	= null;		//!< 隊情報.
	private CmnPlatoonSelectController	m_CtrlPlatoon	= null;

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
	 * @brief	トップメニュー設定.
	 */
	//----------------------------------------------------------------
	public void SetData()
	{
		m_MenuData.text = TextData.GetText("PvpMenu", 180220);

		SettingMenu();

		PvpMenuScene			scene	= SceneBase.Instance as PvpMenuScene;

		if(m_PlatoonInfo != null)
		{
			m_PlatoonInfo.SetData(scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting.select_platoon_no, false, null);
		}

		m_uiStageType.spriteName = scene.m_ServerData.m_StageIcon;
		
		// The event counts as running only when event data exists and its current schedule's Limit
		// is above 0.
		bool active = scene.m_ServerData.m_PvSEventData != null && scene.m_ServerData.m_PvSEventData.CurrentSchedule.Limit > 0;

		GameObjectExtension.SafeActive(m_EventEnableObj, active);
		GameObjectExtension.SafeActive(m_EventDisableObj, !active);

		// The rule text, rule value and event stage icon also need current_schedule_type to be 2;
		// otherwise they are hidden.
		bool eventActive = active ? (scene.m_ServerData.m_PvSEventData.current_schedule_type == 2) : false;

		if(m_uiEventRuleTextLabel != null)
		{
			GameObjectExtension.SafeActive(m_uiEventRuleTextLabel.gameObject, eventActive);
		}
		if(m_uiEventRuleValueLabel != null)
		{
			GameObjectExtension.SafeActive(m_uiEventRuleValueLabel.gameObject, eventActive);
		}
		if(m_uiEventStageType != null)
		{
			GameObjectExtension.SafeActive(m_uiEventStageType.gameObject, eventActive);
		}
		
		// With eventActive, the period is the eOpen schedule's start and end days joined by ～.
		// Otherwise the fixed text from key 181101 is shown, even while the event panel itself is
		// active.
		string strPeriod = string.Empty;

		if(eventActive)
		{
			LantaTec.PvSEventScheduleData schedule = scene.m_ServerData.m_PvSEventData.GetSchedule(LantaTec.EPvSScheduleType.eOpen);
			strPeriod = schedule.StartDay + "～" + schedule.EndDay;

			if(m_uiEventStageType != null)
			{
				m_uiEventStageType.spriteName = scene.m_ServerData.m_PvSEventData.topographical_icon;
			}

			if(m_uiEventRuleTextLabel != null)
			{
				UILabelExtension.SafeText(m_uiEventRuleTextLabel, TextData.GetText("PvpMenu", 181111));
			}
			if(m_uiEventRuleValueLabel != null)
			{
				UILabelExtension.SafeText(m_uiEventRuleValueLabel, AppUtil.GetGameTypeName(scene.m_ServerData.m_PvSEventData.rule_type));
			}
		}
		else
		{
			strPeriod = TextData.GetText("PvpMenu", 181101);
		}

		if(this.m_uiEventLimitLabel != null)
		{
			UILabelExtension.SafeText(m_uiEventLimitLabel, strPeriod);
		}

		// チュートリアル.
		if(AppUtil.IsNeedTutorial(eTutorialKind.eDuel_00) == true)
		{
			PlayTutorial((int)eTutorialKind.eDuel_00, "pvp_top");
		}

		// ボイス再生.
		if( scene.m_SceneParam.m_PlayTopVoice == true &&
			scene.m_SceneParam.m_TopVoice != null)
		{
			scene.m_SceneParam.m_TopVoice.voice_list.Play(CommonCharaVoiceList.EVoiceType.ePvPTop);
		}
	}

	//----------------------------------------------------------------
	/*!
	 *	@brief	編成設定のためのダイアログを開く.
	 */
	//----------------------------------------------------------------
	public void OpenPlatoonSelectDialog()
	{
		PvpMenuScene	scene	= SceneBase.Instance as PvpMenuScene;

		// Built once from the link prefab and reused; its UpdateFunc is hooked only at creation.
		if(m_CtrlPlatoon == null)
		{
			GameObject		go	= scene.CreateLinkPrefab("CmnWinPlatoonSelect");
			m_CtrlPlatoon		= go.GetComponent<CmnPlatoonSelectController>();
			m_CtrlPlatoon.UpdateFunc = OnSelectPlatoon;
		}

		m_CtrlPlatoon.SetData(gameObject, scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting, CmnPlatoonSelectController.EType.ePvP);
		// A new half-transparent black backdrop is created on each open.
		m_CtrlPlatoon.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), null);
		m_CtrlPlatoon.Open();
	}

	//----------------------------------------------------------------
	/*!
	 * @brief	練習試合ボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickButton_Practice()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(1, true);
	}

	//----------------------------------------------------------------
	/*!
	 * @brief	公式戦ボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickButton_Tournament()
	{
		StartCoroutine(yieldRequestEventInit());
	}
	public IEnumerator yieldRequestEventInit()
	{
		PvpMenuScene	scene	= SceneBase.Instance as PvpMenuScene;
		// Input stays locked until the request completes, so the screen cannot be used in between.
		scene.LockInput();

		scene.RequestEventInit();

		yield return StartCoroutine(scene.RequestWait());

		scene.UnLockInput();

		// Menu 8 opens only if the request left user event data; otherwise the player stays here
		// with input unlocked again.
		if(scene.m_ServerData.m_PvSUserData != null)
		{
			scene.OpenMenuAnimWait(8, true);
		}
	}

	//----------------------------------------------------------------
	/*!
	 * @brief	隊情報のリンクプレハブが参照できるようになった.
	 */
	//----------------------------------------------------------------
	public void CreateCmnPlatoonInfo(LinkPrefab.SendParam _param)
	{
		m_PlatoonInfo	= _param.gmo.GetComponent<CmnPlatoonInfo>();
		// Clicks on the panel now open the platoon selection window.
		m_PlatoonInfo.OpenPlatoonSelectFunc = OpenPlatoonSelectDialog;
	}

	//----------------------------------------------------------------
	/*!
	 * @brief	隊編成が変更された.
	 */
	//----------------------------------------------------------------
	public void OnSelectPlatoon()
	{
		// Called by the selection window after a change; it re-reads the platoon list and selected
		// number from server data.
		if(m_PlatoonInfo != null)
		{
			PvpMenuScene	scene	= SceneBase.Instance as PvpMenuScene;
			m_PlatoonInfo.SetData(scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting.select_platoon_no, false, null);
		}
	}
}
