/*
 * Builds the event entrance screen from the scene's server data: event and user panels, footer
 * text, button labels and states, and a countdown to the current schedule's limit. The Join button
 * follows IsEventOpen, and the ranking and reward buttons are disabled while under_calculation is
 * set. When the countdown ends, CountEnd disables every button except help. Join first compares
 * the selected platoon's cost with the event's cost_limit and runs the total-count check, and only
 * then opens the entry menu. A cost overrun opens a three-button dialog that leads to platoon
 * selection or to the formation scene. The timer, dialogs, help view and platoon selector are
 * created on first use and reused, and resuming from an application pause rebuilds the screen
 * through SetData.
 */
using DrariLia;
using UnityEngine;
using LantaTec;

public class PvpMenuEventEntranceController : AppWindowBase, IWindowController
{
	[BeginGroup("情報")]
	[SerializeField, DisplayName("イベント情報")]
	private PvpMenuEventInfo m_EventInfo;
	[SerializeField, DisplayName("ユーザー情報"), EndGroup]
	private PvpMenuUserInfo m_UserInfo;

	[BeginGroup("ボタン")]
	[SerializeField, DisplayName("ヘルプボタン")]
	private UIButton m_HelpButton;
	[SerializeField, DisplayName("ヘルプボタンラベル")]
	private UILabel m_HelpButtonLabel;
	[SerializeField, DisplayName("ランキングボタン")]
	private UIButton m_RankButton;
	[SerializeField, DisplayName("ランキングボタンラベル")]
	private UILabel m_RankButtonLabel;
	[SerializeField, DisplayName("ランキング報酬ボタン")]
	private UIButton m_RankRewardButton;
	[SerializeField, DisplayName("ランキング報酬ボタンラベル")]
	private UILabel m_RankRewardButtonLabel;
	[SerializeField, DisplayName("段位報酬ボタン")]
	private UIButton m_GradeRewardButton;
	[SerializeField, DisplayName("段位報酬ボタンラベル")]
	private UILabel m_GradeRewardButtonLabel;
	[SerializeField, DisplayName("参加するボタン")]
	private UIButton m_JoinButton;
	[SerializeField, DisplayName("参加するボタンラベル"), EndGroup]
	private UILabel m_JoinButtonLabel;

	// ヘルプ
	private WebViewDialog m_WebViewInfo;
	// ランキング
	private PvpMenuEventRankingController m_CtrlRanking;
	// 総枠オーバーダイアログ
	private AppDialog m_NumOverDialog;
	// コストオーバーダイアログ
	private AppDialog m_CostOverDialog;
	// 残り時間表示
	private CountDownTimer m_Timer;
	// 小隊選択
	private CmnPlatoonSelectController m_CtrlPlatoon;



	/*
		public member
	 */

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	// データ設定
	public void SetData()
	{
		// シーン取得
		PvpMenuScene Self = SceneBase.Instance as PvpMenuScene;

		// The null checks let the prefab leave out either panel without breaking setup.
		if (m_EventInfo != null)
		{
			// 情報設定
			m_EventInfo.SetData(Self.m_ServerData.m_PvSEventData);
		}

		if (m_UserInfo != null)
		{
			// ユーザー情報設定
			m_UserInfo.SetData(Self.m_ServerData.m_PvSUserData);
		}

		// 画面下ラベル
		{
			PvSEventData info = Self.m_ServerData.m_PvSEventData;
			// The footer text ID depends only on the schedule type: type 3 selects the alternate
			// ID, and every other type selects the default one.
			m_TelopData.textType = "Telop";

			// 日曜日「開催時間があと」、通常時「開催時間が終了まで」
			m_TelopData.textID = info.current_schedule_type == 3 ? 300061 : 300060;
		}

		// タイトル
		SettingMenu();

		{
			// 参加するボタン
			if (m_JoinButton != null)
			{
				// Join depends on IsEventOpen alone and not on under_calculation, which SetButton
				// handles for the other buttons.
				m_JoinButton.isEnabled = Self.m_ServerData.m_PvSEventData.IsEventOpen;
			}
			if (m_JoinButtonLabel != null)
			{
				m_JoinButtonLabel.SafeText(TextData.GetText("PvpMenu", 181254));    // 参加する
			}
		}

		// ボタンを有効無効
		SetButton(!Self.m_ServerData.m_PvSEventData.under_calculation);

		// タイマー
		if (m_Timer == null)
		{
			// The timer is added and CountEnd subscribed only on creation, so repeated SetData
			// calls, such as after a resume, don't subscribe the handler twice.
			m_Timer = gameObject.AddComponent<CountDownTimer>();
			m_Timer.m_EndEvent += CountEnd;
		}
		// Reset comes before SetCount so that a rerun restarts the countdown from the current
		// schedule's limit.
		m_Timer.Reset();
		m_Timer.SetCount(Self.m_ServerData.m_PvSEventData.CurrentSchedule.Limit, string.Empty);

		// チュートリアル再生
		if (AppUtil.IsNeedTutorial(EventEntry.PVS_TUTORIAL_ENTER))
		{
			PlayTutorial(EventEntry.PVS_TUTORIAL_ENTER, "pvs_official_competition");
		}
	}

	// ボタンを有効無効
	private void SetButton(bool _flg)
	{
		{
			// ヘルプボタン
			if (m_HelpButton != null)
			{
				// Help stays enabled whatever _flg is; only the ranking, ranking reward and grade
				// reward buttons follow the flag.
				m_HelpButton.isEnabled = true;
			}
			if (m_HelpButtonLabel != null)
			{
				m_HelpButtonLabel.SafeText(TextData.GetText("PvpMenu", 181250));	// ヘルプ
			}
		}
		{
			// ランキングボタン
			if (m_RankButton != null)
			{
				m_RankButton.isEnabled = _flg;
			}
			if (m_RankButtonLabel != null)
			{
				m_RankButtonLabel.SafeText(TextData.GetText("PvpMenu", 181251));	// ランキング
			}
		}
		{
			// ランキング報酬ボタン
			if (m_RankRewardButton != null)
			{
				m_RankRewardButton.isEnabled = _flg;
			}
			if (m_RankRewardButtonLabel != null)
			{
				m_RankRewardButtonLabel.SafeText(TextData.GetText("PvpMenu", 181252));	// ランキング報酬
			}
		}
		{
			// 段位報酬ボタン
			if (m_GradeRewardButton != null)
			{
				m_GradeRewardButton.isEnabled = _flg;
			}
			if (m_GradeRewardButtonLabel != null)
			{
				m_GradeRewardButtonLabel.SafeText(TextData.GetText("PvpMenu", 181253));	// 段位報酬
			}
		}
	}

	// タイマー終了
	private void CountEnd()
	{
		// ボタン無効
		SetButton(false);

		// 参加するボタン
		if (m_JoinButton != null)
		{
			// Join is disabled here as well because SetButton never changes it.
			m_JoinButton.isEnabled = false;
		}
	}

	// ヘルプを開く
	private void OpenWebViewHelp()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		if (m_WebViewInfo == null)
		{
			GameObject obj = scene.CreateLinkPrefab("CmnWebInfo");
			m_WebViewInfo = obj.GetComponent<WebViewDialog>();
		}
		// The help address comes from GetResourceUrl applied to a relative path with its category
		// and title query.
		m_WebViewInfo.SetData(HttpMsgPackRequest.GetResourceUrl("resource/help/?category=battle&title=pvs"), 
								TextData.GetText("AppMenu", 19005), null); // 遊び方
		m_WebViewInfo.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), null);
		m_WebViewInfo.Open();
	}


	public void OnClickButton_Help()
	{
		// ヘルプ
		OpenWebViewHelp();
	}

	/// <summary>
	/// Opens nothing directly; it only asks the scene to fetch the ranking data.
	/// </summary>
	public void OnClickButton_Rank()
	{
		// シーン取得
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;
		// ランキング情報取得
		scene.RequestEventGetRanking();
	}

	public void OnClickButton_RankReward()
	{
		// シーン取得
		PvpMenuScene Self = SceneBase.Instance as PvpMenuScene;
		// ランキング報酬一覧
		Self.OpenMenu(PvpMenuScene.EMenu.eRankReward, true);
	}

	public void OnClickButton_GreadReward()
	{
		// シーン取得
		PvpMenuScene Self = SceneBase.Instance as PvpMenuScene;
		// 段位報酬確認
		Self.OpenMenu(PvpMenuScene.EMenu.eGreadReward, true);
	}

	public void OnClickButton_Join()
	{
		// シーン取得
		PvpMenuScene Self = SceneBase.Instance as PvpMenuScene;

		// 現在の小隊コスト取得
		PlatoonData platoon = AppUtil.SearchPlatoon(Self.m_ServerData.m_PlatoonList, Self.m_ServerData.m_FormationSetting.select_platoon_no);
		// A limit of 0 or below never counts as exceeded. For example, a limit of 100 with a
		// platoon cost of 120 is over, while a limit of 0 with any cost is not.
		int limitCost = Self.m_ServerData.m_PvSEventData.cost_limit;
		bool isCostOver = 0 < limitCost && limitCost < platoon.Cost;

		// コストオーバーならダイアログ表示して中断
		if (isCostOver)
		{
			// コストオーバーダイアログ
			OpenCostOverDialog(platoon.Cost, limitCost);
			// Returning here keeps the entry menu closed until the platoon fits the limit.
			return;
		}
		// 総枠オーバーチェック
		bool isNumOver = AppUtil.CheckNumOver(m_NumOverDialog, Self.m_ServerData.m_CardNum, Self.m_ServerData.m_PanzerNum, Self.m_ServerData.m_PartsNum,
										false, AppDialog.EDialogType.eYesNo);
		// When the count check reports an overflow, the entry menu isn't opened.
		if (isNumOver) { return; }

		// メニュー開く
		Self.OpenMenu(PvpMenuScene.EMenu.eEntry, true);
	}

	// コストチェック
	public AppDialog OpenCostOverDialog(int _now, int _limit)
	{
		if (m_CostOverDialog == null)
		{
			// Created once under the front camera's "Panel" child, unlike the other dialogs that
			// look up the UI camera.
			Camera cam = DrariLia.SceneBase.Instance.FrontCamera();
			m_CostOverDialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNoClose, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
		}

		string title = TextData.GetText("PvpMenu", 181400);			// コスト制限オーバー
		string mess = CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181401), _now.ToString(), _limit.ToString());	// 小隊のコストが制限コストを超過しています。\n小隊の内容を変更して下さい。
		string buttonText1 = TextData.GetText("PvpMenu", 181402);			// 制限コスト
		string buttonText2 = "小隊選択";		// 小隊選択
		string buttonText3 = "編成";		// 編成

		// The first button text goes in with the title and message, and the other two button texts
		// are set by SetButtonText.
		m_CostOverDialog.SetData(title, mess, buttonText1, null);
		m_CostOverDialog.SetButtonText(buttonText2, buttonText3);
		m_CostOverDialog.ButtonFunction = CostOverDialogFunc;
		m_CostOverDialog.Open();

		return m_CostOverDialog;
	}

	// コストオーバー戦ダイアログ処理
	public void CostOverDialogFunc(int _type)
	{
		// シーン取得
		PvpMenuScene Self = SceneBase.Instance as PvpMenuScene;

		// Button index 1 opens platoon selection, and index 0 changes to the Formation scene on
		// the BattleFormation tab. Any other index does nothing.
		if (_type == 1)
		{
			// 小隊選択ダイアログ
			OpenPlatoonSelectDialog();
		}
		else if (_type == 0)
		{
			// 編成へ
			AppScene.SceneParam param = new AppScene.SceneParam(AppDefine.TabIndex.BattleFormation, null);
			Self.ChangeScene("Formation", param, true);
		}
	}


	// 小隊選択ダイアログを開く
	public void OpenPlatoonSelectDialog()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		if (m_CtrlPlatoon == null)
		{
			GameObject obj = scene.CreateLinkPrefab("CmnWinPlatoonSelect");
			m_CtrlPlatoon = obj.GetComponent<CmnPlatoonSelectController>();
			// The callback is assigned only when the selector is first created.
			m_CtrlPlatoon.UpdateFunc = OnSelectPlatoon;	// 小隊選択コールバック設定
		}

		// The selector receives the event's cost_limit, the same value that the Join check
		// compares against.
		m_CtrlPlatoon.SetData(gameObject, scene.m_ServerData.m_PlatoonList, scene.m_ServerData.m_FormationSetting, 
								CmnPlatoonSelectController.EType.ePvS, null, scene.m_ServerData.m_PvSEventData.cost_limit);
		m_CtrlPlatoon.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), null);
		m_CtrlPlatoon.Open();
	}

	// 小隊選択
	public void OnSelectPlatoon()
	{
	}

	void OnApplicationPause(bool pause)
	{
		// While paused, the timer is only reset. On resume, SetData reloads everything from server
		// data and starts the countdown again.
		if (pause)
		{
			if (m_Timer != null)
			{
				m_Timer.Reset();
			}
		}
		else
		{
			SetData();
		}
	}
}
