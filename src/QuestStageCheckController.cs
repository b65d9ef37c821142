/*
 * Runs the quest stage confirmation window. SetData fills the labels, the friend slot and the
 * restriction badge from QuestScene's selected stage, platoon and friend, and OnSelectPlatoon
 * refreshes the platoon-dependent parts when the platoon picker reports a change. Pressing sortie
 * calls OnClickButtonAttackReady, which checks the platoon, then stamina, then each team's tank,
 * and stops at the first failing check with a dialog. A Yes in that dialog continues through
 * AttackReady, RecoverStamina or the shop, whose end callback runs the same check again.
 * Sub-windows and dialogs are built on first use and kept in fields, and each server call runs as
 * a coroutine that locks input until the scene's RequestWait finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LantaTec;
using DrariLia;

/// <summary>
/// Enable and Disable only switch this GameObject on and off. The m_Closing and m_Opening flags
/// that the click handlers check are inherited from the base window.
/// </summary>
public class QuestStageCheckController : AppWindowBase, IWindowController
{
	[BeginGroup ("ステージ情報")]
	[DisplayName ("ステージ名表示用ラベル")]
	[SerializeField] private UILabel m_StageNameLabel;
	[DisplayName ("弾薬数表示用ラベル")]
	[SerializeField] private UILabel m_ActionPointLabel;
	[DisplayName ("勝利条件表示用ラベル")]
	[SerializeField] private UILabel m_WinRegulationLabel;
	[DisplayName ("敗北条件A表示用ラベル")]
	[SerializeField] private UILabel m_LoseRegulation_A_Label;
	[DisplayName ("敗北条件B表示用ラベル")]
	[SerializeField] private UILabel m_LoseRegulation_B_Label;
	[DisplayName ("特殊クリア条件表示用ラベル")]
	[SerializeField] private UILabel m_SpecialRegulationLabel;
	/// <summary>
	/// Shown only when the stage has a positive cost_limit, and SetData writes m_CostLimitLabel
	/// only in that case.
	/// </summary>
	[DisplayName ("出撃条件(コスト)ベース")]
	[SerializeField] private GameObject m_CostLimitObj;
	[DisplayName ("出撃条件(コスト)ラベル")]
	[SerializeField] private UILabel m_CostLimitLabel;
	/// <summary>
	/// Written by both SetData and OnSelectPlatoon, because its text depends on the selected
	/// platoon as well as the stage.
	/// </summary>
	[DisplayName ("出撃不可情報表示用ラベル")]
	[SerializeField] private UILabel m_InfoLabel;
	[DisplayName ("マップタイプのスプライト")]
	[SerializeField][EndGroup] private UISprite m_MapTypeSprite;

	[BeginGroup ("友軍ボタン")]
	[DisplayName ("選択済み")]
	[SerializeField] private GameObject m_FriendExist;
	[DisplayName ("未選択")]
	[SerializeField] private GameObject m_FriendNothing;
	[DisplayName ("禁止")]
	[SerializeField] private GameObject m_FriendDisable;
	[DisplayName ("戦車テクスチャ")]
	[SerializeField] private UITexture m_FriendPanzerTex;
	[DisplayName ("キャラテクスチャ")]
	[SerializeField][EndGroup] private UITexture m_FriendCharaTex;

	[BeginGroup ("出撃ボタン")]
	[DisplayName ("出撃ボタン")]
	[SerializeField][EndGroup] private UIButton m_AttackButton;

    [BeginGroup ("ミッション関連")]
    [DisplayName ("特殊クリア条件")]
	[SerializeField] private GameObject m_SpecialRegulation;
    [DisplayName ("ミッション報酬確認ボタン")]
    [SerializeField] private GameObject m_ButtonMissionReward;

	[DisplayName ("出撃制限ボタン")]
	[SerializeField] private GameObject m_RestrictObj;
	/// <summary>
	/// CreateRestrictBadge can replace this with an object spawned from a link prefab, so every use
	/// checks it for null.
	/// </summary>
	[DisplayName ("出撃制限バッジ(Link)")]
	[SerializeField][EndGroup] private GameObject m_RestrictBadge;

	/// <summary>
	/// Each sub-window controller is created from a link prefab on first use and then reused; the
	/// platoon picker's callbacks are wired only when it is created.
	/// </summary>
	private CmnPlatoonSelectController m_CtrlPlatoon;
	private RewardDialogController m_CtrlReward;
	private QuestAttackRestrictController m_CtrlRestrict;

	private GameObject m_ObjPlatoon;
	private GameObject m_ObjReward;

	/// <summary>
	/// Stays null until CreateCmnPlatoonInfo runs, and until then SetData and OnSelectPlatoon skip
	/// the panel refresh.
	/// </summary>
	private CmnPlatoonInfo m_PlatoonInfo;
	private AppDialog m_RequiredCheckDialog;
	/// <summary>
	/// Each dialog is created the first time it is needed and reused after that; its text, buttons
	/// and handler are set again before every Open.
	/// </summary>
	private AppDialog m_AttackCheckDialog;
	private AppDialog m_UseSoulDialog;
	private AppDialog m_BuySoulDialog;
	private AppDialog m_MaxStaminaDialog;
	private AppDialog m_FriendErrorDialog;
	private AppDialog m_RecoverStaminaDialog;
	private AppDialog m_FriendDisableDialog;
	private ShopListController m_ShopCtrlList = null;
	/// <summary>
	/// Holds the voice list last started by PlayVoice, which yieldWaitVoice polls until playback
	/// ends.
	/// </summary>
	private CommonCharaVoiceList m_Voice = null;

	/// <summary>
	/// Needs SceneBase.Instance to be a QuestScene with SelectStage set, because the stage's fields
	/// are read without checks.
	/// </summary>
	public void SetData ()
	{
		SettingMenu ();

        QuestScene quest = SceneBase.Instance as QuestScene;

		if ( m_PlatoonInfo != null )
		{
			m_PlatoonInfo.SetData ( quest.m_ServerData.platoonData, quest.m_ServerData.settingData.select_platoon_no, true, quest.SelectStage );
		}

		StageData stage = quest.SelectStage;

		m_StageNameLabel.text = stage.stage_name;
		m_ActionPointLabel.text = stage.stamina_use.ToString ();

		m_MapTypeSprite.spriteName = stage.topographical_icon;

		m_WinRegulationLabel.text = AppUtil.GetWinRequirement ( stage.rule_type );
		m_LoseRegulation_A_Label.text = AppUtil.GetLoseRequirement ( stage.rule_type );
		// A second lose condition exists only when add_lose.condition_value is above 0. At 0 the
		// label is hidden and keeps whatever text it had before.
		bool isb = stage.add_lose.condition_value > 0;
		if ( isb )
		{
			m_LoseRegulation_B_Label.text = AppUtil.GetAddLoseRequirement ( stage.add_lose );
		}
		m_LoseRegulation_B_Label.gameObject.SafeActive ( isb );

		// A cost_limit of 0 or less means there is no cost limit, so the cost row is hidden. For
		// example, a limit of 120 is shown through text 40700 with "120" inserted.
		bool iscl = stage.cost_limit > 0;
		m_CostLimitObj.SafeActive ( iscl );
		if ( iscl )
		{
			m_CostLimitLabel.SafeText ( CMNUtil.StrFormat ( TextData.GetText ( "Quest", 40700 ), stage.cost_limit.ToString () ) );
		}

		// ステージ出撃不可情報を格納したラベルの設定
		m_InfoLabel.text = StageSelectUtil.GetStageCheckConditionText ( quest.SelectPlatoon, stage );
					
		// ステージの特殊クリア条件を格納したラベルの設定
		bool isSpecialConditon = (stage.mission != null && stage.mission.mission_no > 0);
		// The mission row needs a mission whose mission_no is positive, and its condition text is
		// written only in that case.
		m_SpecialRegulation.SetActive ( isSpecialConditon );
        // 特殊クリア条件が存在しない場合は、クリア報酬ボタンを無効にする
		m_ButtonMissionReward.SetActive ( isSpecialConditon );

        // The reward button is set twice, and this second call decides its final state: it is
        // shown whenever the stage has a mission with a reward, whatever the mission_no.
        bool isState = (stage.mission != null && stage.mission.reward != null);
        m_ButtonMissionReward.SetActive(isState);

		if ( isSpecialConditon )
		{
			m_SpecialRegulationLabel.text = stage.mission.condition_text;
		}

		// The restrict button is optional in the prefab, so it is switched only when it is
		// assigned.
		if ( m_RestrictObj != null )
		{
			m_RestrictObj.SafeActive ( stage.isLimitCharaOrPanzer );
		}

		UpdateRestrictBadge ( quest.SelectPlatoon, quest.SelectStage );

		// Exactly one of the three friend-slot objects ends up active. If the stage forbids
		// friends, only m_FriendDisable shows, yet the friend's textures are still loaded when a
		// friend is selected.
		bool isFriend = quest.SelectFriend != null;
		m_FriendExist.SafeActive ( stage.enable_friend && isFriend );
		m_FriendNothing.SafeActive ( stage.enable_friend && !isFriend );
		m_FriendDisable.SafeActive ( !stage.enable_friend );
		if ( isFriend )
		{
			AppUtil.ChangePanzerTexture ( m_FriendPanzerTex, quest.SelectFriend.model_resource, EPanzerTextureType.eFullLD );
			AppUtil.ChangeCharaTexture ( m_FriendCharaTex, quest.SelectFriend.leader_resource, LantaTec.ECharaTextureType.eFIconL, quest.SelectFriend.leader_resource_type );
		}

		// チュートリアル用
		if ( !quest.m_SceneParam.IsNumOrver && AppUtil.IsNeedTutorial ( 1070 ) )
		{
			// With no friend selected, the forced tutorial points at the empty friend slot;
			// otherwise it points at the sortie button.
			if ( !isFriend )
			{
				PlayForcedTutorial ( "forced_quest_stage_detail1", m_FriendNothing, TutorialTapArrow.EType.eRight );
			}
			else
			{
				PlayForcedTutorial ( "forced_quest_stage_detail2", m_AttackButton.gameObject, TutorialTapArrow.EType.eRight );
			}
		}
	}

	public void Enable ()
	{
		gameObject.SetActive ( true );
	}

	public void Disable ()
	{
		gameObject.SetActive ( false );
	}

	/// <summary>
	/// Every call passes fresh data to the picker, including the stage's cost_limit and a new
	/// half-transparent black background, before opening it. Choosing a platoon calls
	/// OnSelectPlatoon, and the left button opens the restriction dialog for the platoon the picker
	/// passes.
	/// </summary>
	public void OpenPlatoonSelectDialog ()
	{
		// ダイアログが、プレートオブジェクトが存在しない場合、生成する。
		QuestScene quest = SceneBase.Instance as QuestScene;
		if ( m_CtrlPlatoon == null )
		{
			m_ObjPlatoon = quest.CreateLinkPrefab ( "CmnWinPlatoonSelect" );
			m_CtrlPlatoon = m_ObjPlatoon.GetComponent<CmnPlatoonSelectController> ();
			m_CtrlPlatoon.UpdateFunc = OnSelectPlatoon;
            m_CtrlPlatoon.LeftButtonFunc = OnClickButtonStageLimitSelect;
		}
		m_CtrlPlatoon.SetData ( gameObject, quest.m_ServerData.platoonData, quest.m_ServerData.settingData, CmnPlatoonSelectController.EType.ePvE, quest.SelectStage, quest.SelectStage.cost_limit );
		m_CtrlPlatoon.BackGround = AppUtil.CreateBackGround ( new Color ( 0.0f, 0.0f, 0.0f, 0.5f ), null );
		m_CtrlPlatoon.Open ();
	}

	/// <summary>
	/// Ignored while this window is animating open or closed. Otherwise it reuses the reward dialog
	/// and fills it for the selected stage.
	/// </summary>
	public void OnClickButtonMissionReward()
    {
        if ( m_Closing || m_Opening )
        {
            return;
        }

        QuestScene quest = SceneBase.Instance as QuestScene;
        if ( m_CtrlReward == null )
        {
            m_ObjReward = quest.CreateLinkPrefab ( "DialogWindowClearReward" );
            m_CtrlReward = m_ObjReward.GetComponent<RewardDialogController> ();
        }
		m_CtrlReward.SetData ( quest.SelectStage );
		m_CtrlReward.BackGround = AppUtil.CreateBackGround ( new Color ( 0.0f, 0.0f, 0.0f, 0.5f ), null );
		m_CtrlReward.Open ();
    }

    /// <summary>
    /// Callback for the picker's left button. It checks restrictions against the platoon the picker
    /// passes in, not against the scene's SelectPlatoon.
    /// </summary>
    public void OnClickButtonStageLimitSelect ( PlatoonData _platoon )
    {
	    OpenStageLimitDialog ( _platoon );
    }

	public void OnClickButtonStageLimit()
	{
		QuestScene quest = SceneBase.Instance as QuestScene;
		OpenStageLimitDialog ( quest.SelectPlatoon );
		return;
	}

    /// <summary>
    /// Both restriction buttons end here. Clicks during the open or close animation are dropped,
    /// and the dialog is filled with the selected stage and the given platoon.
    /// </summary>
    public void OpenStageLimitDialog ( PlatoonData _platoon )
    {
        if ( m_Closing || m_Opening )
        {
            return;
        }

        QuestScene quest = SceneBase.Instance as QuestScene;

		if ( m_CtrlRestrict == null )
		{
			GameObject obj = quest.CreateLinkPrefab ( "QuestAttackRestrict" );
			m_CtrlRestrict = obj.GetComponent<QuestAttackRestrictController> ();
		}
		m_CtrlRestrict.SetData ( quest.SelectStage, _platoon );
		m_CtrlRestrict.BackGround = AppUtil.CreateBackGround ( new Color ( 0.0f, 0.0f, 0.0f, 0.5f ), null );
		m_CtrlRestrict.Open ();
    }

	/// <summary>
	/// Checks run in order: StageSelectUtil.CheckPlatoon first, then CheckAllCondition. The room
	/// request starts only when both pass, and ShopListEnd also calls this to run the whole
	/// sequence again.
	/// </summary>
	public void OnClickButtonAttackReady ()
	{
		if ( m_Closing || m_Opening )
		{
			return;
		}

		QuestScene quest = SceneBase.Instance as QuestScene;

		//パネル情報チェック
		if ( !StageSelectUtil.CheckPlatoon ( quest.SelectPlatoon, quest.SelectStage, m_RequiredCheckDialog ) )
		{
			return;
		}

		//ユーザー情報とパネル情報、ステージ情報より戦闘準備可能かチェック
		if ( CheckAllCondition () )
		{
			AttackReady ();
		}
	}

	/// <summary>
	/// Returns true only when the battle can start with no prompt. Missing user parameters return
	/// false with just a log; every other failure opens a dialog whose Yes handler may carry the
	/// flow on.
	/// </summary>
	private bool CheckAllCondition ()
	{
		QuestScene quest = SceneBase.Instance as QuestScene;
		StageData stageData = quest.SelectStage;
		PlatoonData platoonData = quest.SelectPlatoon;

		LantaTec.UserParamData userData = FrontMenu.GetUserParam ();

		if ( userData == null )
		{
			CMNDebug.Log ( "ユーザーパラメータが取得できません！" );
			return false;
		}

		//スタミナ制限チェック
		if ( userData.stamina < stageData.stamina_use )
		{
			// Example: stamina 5, stamina_use 10, stamina_max 50 means recovery can help, so the
			// user gets a recover prompt or a shop prompt. With stamina_max 8 no recovery is
			// enough, and only an OK notice opens.
			int grantValue = quest.m_ServerData.stamina_vmoney_value;

			//最大スタミナ量数以下の場合、足りません。
			if ( userData.stamina_max < stageData.stamina_use )
			{
				string title = TextData.GetText ( "Quest", 40606 );
				string str = CMNUtil.StrFormat ( TextData.GetText ( "Quest", 40607 ), grantValue.ToString () );

				Camera cam = SceneBase.Instance.FrontCamera ();

				if ( m_MaxStaminaDialog == null )
				{
					m_MaxStaminaDialog = AppDialog.CreateDialog ( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ( cam != null ) ? cam.transform.Find ( "Panel" ) : null );
				}
				m_MaxStaminaDialog.SetData ( title, str );
				m_MaxStaminaDialog.SetButtonText ( TextData.GetText ( "Quest", 40608 ), null );
				m_MaxStaminaDialog.Open ();
			}
			else
			{
				//リアルマネーを持っている場合、スタミナを回復させるか決めさせます。
				if ( userData.real_money >= grantValue )
				{
					// Having at least stamina_vmoney_value of real money leads to the recover
					// prompt; having less leads to the shop prompt.
					string title = TextData.GetText ( "Quest", 40430 );
					string str = CMNUtil.StrFormat ( TextData.GetText ( "Quest", 40431 ), grantValue.ToString () );

					Camera cam = SceneBase.Instance.FrontCamera ();

					if ( m_UseSoulDialog == null )
					{
						m_UseSoulDialog = AppDialog.CreateDialog ( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", ( cam != null ) ? cam.transform.Find ( "Panel" ) : null );
					}
					m_UseSoulDialog.SetData ( title, str );
					m_UseSoulDialog.SetButtonText ( "はい", "いいえ" );
					m_UseSoulDialog.ButtonFunction = UseSoulDialogFunc;
					m_UseSoulDialog.Open ();
				}
				//リアルマネーを持っていない場合、課金させるか決めさせます。
				else
				{
					string title = TextData.GetText ( "Quest", 40432 );
					string str = CMNUtil.StrFormat ( TextData.GetText ( "Quest", 40433 ), grantValue.ToString () );

					Camera cam = SceneBase.Instance.FrontCamera ();

					if ( m_BuySoulDialog == null )
					{
						m_BuySoulDialog = AppDialog.CreateDialog ( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", ( cam != null ) ? cam.transform.Find ( "Panel" ) : null );
					}
					m_BuySoulDialog.SetData ( title, str );
					m_BuySoulDialog.SetButtonText ( "はい", "いいえ" );
					m_BuySoulDialog.ButtonFunction = BuySoulDialogFunc;
					m_BuySoulDialog.Open ();
				}
			}
			// Every stamina shortage returns false. The flow resumes only through the Yes handler
			// of the dialog that was opened.
			return false;
		}

		//戦車、車両のモデルの耐久値、禁止ステージチェック
		string warningStr = string.Empty;
		string str1 = TextData.GetText ( "Quest", 40420 );
		string str2 = TextData.GetText ( "Quest", 40422 );
		string str3 = TextData.GetText ( "Quest", 40421 );
		// Reused as the two format arguments for each warning line: the 1-based team position and
		// the tank's short model name.
		string[] tmpStrs = new string[2];
		PanzerData pd;
		for ( int i = 0; i < platoonData.teamArray.Length; ++i )
		{
			pd = platoonData.teamArray [ i ].panzer.data;
			// A team is listed if its tank status check fails, CheckBoarding returns true, or the
			// tank is not available on this stage. For example, if teams 1 and 3 fail, the dialog
			// shows two lines, for 1 and 3.
			if ( !StageSelectUtil.CheckPanzerStatus ( pd ) || StageSelectUtil.CheckBoarding ( platoonData.teamArray [ i ], stageData ) || !StageSelectUtil.CheckPanzerAvailable(pd, stageData))
			{
				tmpStrs [ 0 ] = ( i + 1 ).ToString ();
				tmpStrs [ 1 ] = pd.short_name_model;
				warningStr += CMNUtil.StrFormat ( str3, tmpStrs ) + '\n';
			}
		}

		// Warnings do not block the sortie. Yes calls AttackReady directly, skipping the checks
		// that have already run, and TrimEnd drops the last newline.
		if ( !string.IsNullOrEmpty ( warningStr ) )
		{
			if ( m_AttackCheckDialog == null )
			{
				Camera cam = SceneBase.Instance.FrontCamera ();
				m_AttackCheckDialog = AppDialog.CreateDialog ( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", ( cam != null ) ? cam.transform.Find ( "Panel" ) : null );
			}
			m_AttackCheckDialog.SetData ( str1, warningStr.TrimEnd ( '\n') , str2 );
			m_AttackCheckDialog.SetButtonText ( "はい", "いいえ" );
			m_AttackCheckDialog.ButtonFunction = AttackCheckDialogFunc;
			m_AttackCheckDialog.Open ();
			return false;
		}

		return true;
	}

	/// <summary>
	/// Any button other than Yes closes the flow without starting the battle.
	/// </summary>
	public void AttackCheckDialogFunc ( int _type )
	{
		if ( _type != (int)AppDialog.EButtonEvent.eYes )
		{
			return;
		}
		AttackReady ();
	}

	/// <summary>
	/// Yes starts the stamina recovery request. The battle does not start from here; the sortie has
	/// to be pressed again after the recovery notice.
	/// </summary>
	public void UseSoulDialogFunc ( int _type )
	{
		if ( _type != (int)AppDialog.EButtonEvent.eYes )
		{
			return;
		}
		RecoverStamina ();
	}

	/// <summary>
	/// When the stage allows friends, the companion list is fetched from the server; otherwise an
	/// OK notice opens.
	/// </summary>
	public void OnClickFriendButton ()
	{
		QuestScene quest = SceneBase.Instance as QuestScene;

		if ( quest.SelectStage.enable_friend )
		{
			StartCoroutine ( yieldGetCampanionListRequest () );
		}
		else
		{
			Camera cam = SceneBase.Instance.FrontCamera ();

			string title = TextData.GetText ( "Quest", 40610 );
			string str = TextData.GetText ( "Quest", 40611 );
			string button = TextData.GetText ( "Quest", 40612 );

			if ( m_FriendDisableDialog == null )
			{
				m_FriendDisableDialog = AppDialog.CreateDialog ( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ( cam != null ) ? cam.transform.Find ( "Panel" ) : null );
			}
			m_FriendDisableDialog.SetData ( title, str );
			m_FriendDisableDialog.SetButtonText ( button, null );
			m_FriendDisableDialog.Open ();
		}
	}

	/// <summary>
	/// Yes opens the shop, and closing it runs the sortie checks again through ShopListEnd.
	/// </summary>
	public void BuySoulDialogFunc ( int _type )
	{
		if ( _type != (int)AppDialog.EButtonEvent.eYes )
		{
			return;
		}
		CreateShopList ();
	}

	/// <summary>
	/// Creates the soul shop from a link prefab once and reuses it. Returns the controller, which
	/// is null if the prefab has no ShopListController, and in that case nothing opens.
	/// </summary>
	public WindowBase CreateShopList ()
	{
		if(m_ShopCtrlList == null)
		{
			AppScene scene = SceneBase.Instance as AppScene;
			GameObject linkObj = scene.CreateLinkPrefab ( "CmnShopPanzerSoul" );
			m_ShopCtrlList = linkObj.GetComponent<ShopListController> ();
		}

		if ( m_ShopCtrlList != null )
		{
			m_ShopCtrlList.SetData ( ShopListController.SHOP_MODE.QUEST, ShopListEnd );
			m_ShopCtrlList.Open ();
		}

		return m_ShopCtrlList;
	}

	/// <summary>
	/// Runs the whole sortie check again, so after a purchase the user sees the stamina recovery
	/// prompt or goes on toward battle.
	/// </summary>
	public void ShopListEnd ()
	{
		OnClickButtonAttackReady();
	}

	/// <summary>
	/// Refreshes only the parts that depend on the platoon: the info panel, the blocking-condition
	/// text and the restriction badge.
	/// </summary>
	public void OnSelectPlatoon ()
	{
		QuestScene quest = SceneBase.Instance as QuestScene;

		if ( m_PlatoonInfo != null )
		{
			m_PlatoonInfo.SetData ( quest.m_ServerData.platoonData, quest.m_ServerData.settingData.select_platoon_no, true, quest.SelectStage );
		}

		//ステージ出撃不可情報を格納したラベルの設定
		m_InfoLabel.text = StageSelectUtil.GetStageCheckConditionText ( quest.SelectPlatoon, quest.SelectStage );

		UpdateRestrictBadge ( quest.SelectPlatoon, quest.SelectStage );
	}

	/// <summary>
	/// The badge shows only on stages with character or tank limits, and only when the platoon
	/// breaks them, meaning a tank is unavailable or CheckBoarding returns true. Nothing changes
	/// when the platoon or stage is null.
	/// </summary>
	private void UpdateRestrictBadge ( PlatoonData _platoon, StageData _stage )
	{
		if (_platoon == null || _stage == null)
            return;

		if ( m_RestrictBadge != null )
		{
			m_RestrictBadge.SafeActive ( _stage.isLimitCharaOrPanzer &&
				( !StageSelectUtil.CheckPanzerAvailable ( _platoon, _stage ) || StageSelectUtil.CheckBoarding ( _platoon, _stage ) ) );
		}
	}

	public void AttackReady ()
	{
		StartCoroutine ( yieldCreateRoomRequest () );
	}

	public void RecoverStamina ()
	{
		StartCoroutine ( yieldRecoverStaminaRequest () );
	}

	/// <summary>
	/// Input stays locked through the room request and the leader's voice line. Input is unlocked
	/// and the voice info released before the scene changes to Battle.
	/// </summary>
	private IEnumerator yieldCreateRoomRequest ()
	{
		QuestScene scene = SceneBase.Instance as QuestScene;

		scene.LockInput ();
		scene.CreateRoomRequest ();

		yield return StartCoroutine ( scene.RequestWait () );

		// ボイスを再生する
		PlayVoice ();

		// Waits one frame after Play before yieldWaitVoice starts polling isPlaying.
		yield return null;

		// ボイスが再生されている間、待つ
		yield return StartCoroutine ( yieldWaitVoice () );

		scene.UnLockInput ();
		scene.UnLockAllVoiceInfo ();

		//戦闘シーンへ
		SceneBase.Instance.ChangeScene ( "Battle", null );
	}

	/// <summary>
	/// ボイスの再生
	/// </summary>
	private void PlayVoice ()
	{
		QuestScene scene = SceneBase.Instance as QuestScene;

		// Voices are looked up by the selected platoon number. If there is no entry, no voice
		// plays and m_Voice keeps its earlier value.
		int platoonSelectNo = scene.m_ServerData.settingData.select_platoon_no;

		if ( scene.m_SceneParam.m_LeaderVoiceDict.ContainsKey ( platoonSelectNo ) )
		{
			m_Voice = scene.m_SceneParam.m_LeaderVoiceDict [ platoonSelectNo ].voice_list;

			if ( m_Voice != null )
			{
				m_Voice.Play ( CommonCharaVoiceList.EVoiceType.eQuestAction );
			}
		}
	}

	/// <summary>
	/// ボイスの再生が完了するまで待つ関数
	/// </summary>
	/// <returns>The end voice.</returns>
	private IEnumerator yieldWaitVoice ()
	{
		// Returns at once when there is no voice list to wait on.
		if ( m_Voice != null )
		{
			while ( m_Voice.isPlaying )
			{
				yield return null;
			}
		}
	}

	/// <summary>
	/// Input is locked only while the recovery request runs. Afterwards an OK notice opens, and the
	/// sortie is not restarted.
	/// </summary>
	private IEnumerator yieldRecoverStaminaRequest ()
	{
		QuestScene scene = SceneBase.Instance as QuestScene;

		scene.LockInput ();
		scene.RecoverStaminaRequest ();

		yield return StartCoroutine ( scene.RequestWait () );

		scene.UnLockInput ();

		string Title = TextData.GetText ( "Quest", 40434 );
		string Text = TextData.GetText ( "Quest", 40435 );

		Camera cam = SceneBase.Instance.FrontCamera ();

		if ( m_RecoverStaminaDialog == null )
		{
			m_RecoverStaminaDialog = AppDialog.CreateDialog ( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ( cam != null ) ? cam.transform.Find ( "Panel" ) : null );
		}
		m_RecoverStaminaDialog.SetData ( Title, Text );
		m_RecoverStaminaDialog.SetButtonText ( "はい", null );
		m_RecoverStaminaDialog.Open ();
	}

	/// <summary>
	/// Input stays locked while the companion list is requested.
	/// </summary>
	private IEnumerator yieldGetCampanionListRequest ()
	{
		QuestScene scene = SceneBase.Instance as QuestScene;

		scene.LockInput ();

		scene.GetCampanionListRequest ();

		yield return StartCoroutine ( scene.RequestWait () );

		scene.UnLockInput ();

		// With at least one friend returned, the scene opens menu 1; a null or empty list shows an
		// OK notice instead.
		if ( scene.m_ServerData.friendData != null && scene.m_ServerData.friendData.Length > 0 )
		{
			scene.OpenMenuAnimWait ( 1, true, true );
		}
		else
		{
			Camera cam = SceneBase.Instance.FrontCamera ();

			string Title = TextData.GetText ( "Quest", 40603 );
			string Str = TextData.GetText ( "Quest", 40604 );
			string Button = TextData.GetText ( "System", 10101 );

			if ( m_FriendErrorDialog == null )
			{
				m_FriendErrorDialog = AppDialog.CreateDialog ( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", ( cam != null ) ? cam.transform.Find ( "Panel" ) : null );
			}
			m_FriendErrorDialog.SetData ( Title, Str );
			m_FriendErrorDialog.SetButtonText ( Button, null );
			m_FriendErrorDialog.Open ();
		}
	}

	/// <summary>
	/// Link-prefab callback. It stores the platoon info panel and sends the panel's select action
	/// to OpenPlatoonSelectDialog.
	/// </summary>
	public void CreateCmnPlatoonInfo ( LinkPrefab.SendParam _param )
	{
		m_PlatoonInfo = _param.gmo.GetComponent<CmnPlatoonInfo> ();
		m_PlatoonInfo.OpenPlatoonSelectFunc = OpenPlatoonSelectDialog;
	}

	/// <summary>
	/// Link-prefab callback. It adopts the spawned badge and hides it until UpdateRestrictBadge
	/// decides whether to show it.
	/// </summary>
	public void CreateRestrictBadge ( LinkPrefab.SendParam _param )
	{
		m_RestrictBadge = _param.gmo;

		if ( m_RestrictBadge != null )
		{
			m_RestrictBadge.SafeActive ( false );
		}
	}
}
