/*
 * Drives the versus screen shown before a player-versus-player battle. SetData picks the buttons,
 * panels and timer length for a display mode, then fills both players' labels and textures and
 * arms the timeout check. A CountDownTimer added in Awake calls CountUpdate on each tick to
 * refresh the remaining-time label, and calls CountEnd when it runs out. CountEnd usually calls
 * SetData again, so the screen steps from waiting, to battle wait, to the end count, or to a scene
 * change. When no rival answers, a coroutine sets up a room against a dummy opponent; Disable and
 * Enable carry the timer's count across time the window is hidden.
 */
using UnityEngine;
using System.Collections;
using System;
using CallbackDefs;
using DrariLia;

/// <summary>
/// VS画面制御クラス
/// </summary>
public class PvpMenuVSController : AppWindowBase, IWindowController
{
	#region 公開列挙
	/// <summary>
	/// 表示モード
	/// </summary>
	public enum EDispMode
	{
		eRivalWait,			/// <ライバル待ち表示
		eBattleStart,		/// <戦闘開始
		eBattleWait,		/// <戦闘開始最終アニメーション再生中
		eBattleWaitCountEnd,/// <戦闘開始最終アニメーション再生中からのカウント終了
		ePVDCountEnd,		/// <通信対戦での一人プレイ用
		eBattlePVS,			/// /通信対戦PvS用
		eBattlePVD,			/// /通信対戦PvD用
	};
	#endregion

	#region 公開変数

	/// <開始ボタン
	[DisplayName("開始ボタン")]
	[SerializeField]
	UIButton m_uiButtonOK;
	/// <中断ボタン
	[DisplayName("中断ボタン")]
	[SerializeField]
	UIButton m_uiButtonStop;

	/// <プレイヤー側データ関連
	[DisplayName("プレイヤー側親オブジェクト")]
	[SerializeField, BeginGroup("プレイヤー側")]
	GameObject m_objPlayer;
	/// <プレイヤー名
	[DisplayName("プレイヤー名"), SerializeField]
	UILabel m_uiPlayerName;
	/// <プレイヤーレベルラベル
	[DisplayName("プレイヤーレベルラベル"), SerializeField]
	UILabel m_uiPlayerLevel;
	/// <プレイヤー総合ランク
	[DisplayName("プレイヤー総合ランク"), SerializeField]
	UILabel m_uiPlayerRank;
	/// <プレイヤーキャラテクスチャ
	[DisplayName("プレイヤーキャラテクスチャ"), SerializeField]
	UITexture m_uiPlayerCharaTexture;
	/// <プレイヤー戦車テクスチャ
	[DisplayName("プレイヤー戦車テクスチャ"), SerializeField, EndGroup]
	UITexture m_uiPlayerPanzerTexture;
	
	/// <ライバル側データ関連
	[DisplayName("ライバル側親オブジェクト"), SerializeField, BeginGroup("ライバル側")]
	GameObject m_objRival;
	/// <ライバル名
	[DisplayName("ライバル名"), SerializeField]
	UILabel m_uiRivalName;
	/// <ライバルレベルラベル
	[DisplayName("ライバルレベルラベル"), SerializeField]
	UILabel m_uiRivalLevel;
	/// <ライバル総合ランク
	[DisplayName("ライバル総合ランク"), SerializeField]
	UILabel m_uiRivalRank;
	/// <ライバルキャラテクスチャ
	[DisplayName("ライバルキャラテクスチャ"), SerializeField]
	UITexture m_uiRivalCharaTexture;
	/// <ライバル戦車テクスチャ
	[DisplayName("ライバル戦車テクスチャ"), SerializeField, EndGroup]
	UITexture m_uiRivalPanzerTexture;

	/// <オプション情報
			
	/// <パスワード親オブジェクト
	[DisplayName("パスワード親オブジェクト"), SerializeField, BeginGroup("設定情報")]
	GameObject m_objPassward;
	/// <パスワード
	[DisplayName("パスワード"), SerializeField]
	UILabel m_uiPassward;
	/// <試合ルール
	[DisplayName("試合ルール"), SerializeField]
	UILabel m_uiRole;
	/// <ステージ情報スプライト
	[DisplayName("ステージ情報スプライト"), SerializeField]
	UISprite m_uiStage;

	/// <残り時間情報
	[DisplayName("時間親"), SerializeField]
	GameObject m_objParentRemainTime;
	/// テキスト
	[DisplayName("時間テキスト"), SerializeField]
	UILabel m_uiRemainTimeLabel;
	/// <残り時間
	[DisplayName("残り時間"), SerializeField, EndGroup]
	UILabel m_uiRemainTime;

	/// <対戦相手待ち中表示
	[DisplayName("対戦相手待ちオブジェクト"), SerializeField]
	GameObject m_objRivalWait;

	/// <PVS情報制御
	[DisplayName("プレイヤー側PVS情報親"), SerializeField, BeginGroup("PVS用")]
	GameObject m_objPlayerPVS;
	[DisplayName("現在の段位テキスト"), SerializeField]
	UILabel m_uiPlayerPVSRankText;
	[DisplayName("プレイヤー段位情報"), SerializeField]
	UILabel m_uiPlayerPVSRank;
	[DisplayName("プレイヤー戦績テキスト"), SerializeField]
	UILabel m_uiPlayerPVSWarRecordText;
	[DisplayName("プレイヤー戦績情報"), SerializeField]
	UILabel m_uiPlayerPVSWarRecord;
	[DisplayName("ライバル側PVS情報親"), SerializeField]
	GameObject m_objRivalPVS;
	[DisplayName("ライバル現在の段位テキスト"), SerializeField]
	UILabel m_uiRivalPVSRankText;
	[DisplayName("ライバル段位情報"), SerializeField]
	UILabel m_uiRivalPVSRank;
	[DisplayName("ライバル戦績テキスト"), SerializeField]
	UILabel m_uiRivalPVSWarRecordText;
	[DisplayName("ライバル戦績情報"), SerializeField, EndGroup]
	UILabel m_uiRivalPVSWarRecord;

	#endregion

	#region 非公開変数
	/// <summary>
	/// Kept so that CountEnd and the button handlers can call SetData again with the same room,
	/// rival and password.
	/// </summary>
	BattleRoomData m_RoomData;
	LantaTec.UserProfileData m_GuestUserData;
	string m_Password;
	EDispMode m_Mode;

	/// <summary>
	/// Set by ReceiveLinkPrefab, which must run before SetData because SetData uses this dialog in
	/// every mode; it is opened only in eBattleWait and eBattleWaitCountEnd.
	/// </summary>
	OperationWaitDialog	m_dlgRaivalOperation;

	/// <summary>
	/// Set true in eBattlePVD and false in eRivalWait; other modes leave it unchanged. So after PvD
	/// falls through to eBattleStart it stays true, OK goes straight to ChangeScenePVD, and Stop
	/// skips cancelling the room entry.
	/// </summary>
	bool m_IsDummyUser = false;

	CountDownTimer m_Timer;
	
	int m_LeftTime;
	/// <summary>
	/// Whole second of realtimeSinceStartup when Disable ran, or -1 when not hidden; m_DesableCount
	/// holds the timer's count at that moment. Enable clears both.
	/// </summary>
	int m_DesableTime = -1;
	int m_DesableCount = 0;

	/// <summary>
	/// Timer lengths in seconds: 60 for the normal battle count, 10 for the count after battle
	/// preparation, 5 before the PvS scene change.
	/// </summary>
	static int VS_CONTROL_TIMER = 60;
	static int VS_CONTROL_END_TIMER = 10;
	static int VS_CONTROL_PVS_TIMER = 5;

	/// <summary>
	/// SetData always ends in eCheck. eTimeOut is set when a wait times out, and OK and Stop then
	/// return at once; eNon is set after a button is handled or a ready request is sent.
	/// </summary>
	public enum ETimeOutMode
	{
		eNon,
		eCheck,
		eTimeOut,
	};
	ETimeOutMode m_TimeOutMode;

	#endregion
	
	#region 公開関数
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Awake()
	{
		// The base setup runs first; the timer is then added to this object and hooked, and
		// OnDestroy unhooks both events.
		base.Awake();

		m_Timer = gameObject.AddComponent<CountDownTimer>();
		m_Timer.m_CountEvent += CountUpdate;
		m_Timer.m_EndEvent += CountEnd;		
	}
	
	public void OnDestroy()
	{
		m_Timer.m_CountEvent -= CountUpdate;
		m_Timer.m_EndEvent -= CountEnd;		
	}
	
	/// <summary>
	/// 有効化
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
		
		// Seconds the window spent hidden, whole seconds from realtimeSinceStartup. Example:
		// hidden at 100 with 40 left on the timer, shown at 112 gives 40 - 12 = 28.
		int DesableTime = (int)Time.realtimeSinceStartup - m_DesableTime;
		// Resets the timer and restarts it from the count saved in Disable, less the seconds spent
		// hidden.
		m_Timer.Reset();
		m_Timer.SetCount(m_DesableCount - DesableTime, string.Empty );
		// Marks the window as no longer hidden, so a later Disable records fresh values.
		m_DesableTime = -1;
		m_DesableCount = 0;
	}

	/// <summary>
	/// 無効化
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
		
		m_DesableTime = (int)Time.realtimeSinceStartup;
		// The count is taken only when a timer exists; otherwise the 0 left by Enable stays.
		if( m_Timer != null)
		{
			m_DesableCount = m_Timer.GetCount();
		}
	}
	
	/// <summary>
	/// 情報反映
	/// </summary>
	public void SetData(EDispMode mode, BattleRoomData roomData, LantaTec.UserProfileData guestUserData, string password)
	{
		SettingMenu();

		m_Mode = mode;
		m_RoomData = roomData;
		
		m_GuestUserData = guestUserData;
		m_Password = password;
		
		// Rival wait shows only the player's side and the Stop button, and runs the timer from the
		// room's own left_time instead of a fixed length.
		if( mode == EDispMode.eRivalWait )
		{
			m_IsDummyUser = false;
			
			m_uiButtonOK.gameObject.SetActive(false);
			m_uiButtonStop.gameObject.SetActive(true);

			m_objRivalWait.SetActive(true);
			m_objPlayer.SetActive(true);
			m_objRival.SetActive(false);

			m_objParentRemainTime.SetActive(true);
			m_uiRemainTimeLabel.SafeText(TextData.GetText("PvpMenu", 180620));
			
			m_LeftTime = (int)roomData.left_time;
			
			m_Timer.Reset();
			m_Timer.SetCount(m_LeftTime, string.Empty );

			// Writes the starting time so the label has a value before the first CountUpdate tick.
			m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(roomData.left_time));
			m_uiRemainTime.gameObject.SetActive(true);

			m_objPlayerPVS.SetActive(false);
			m_objRivalPVS.SetActive(false);
		}
		else if( mode == EDispMode.eBattlePVS)
		{
			
			// PvS shows no buttons and no time panel and runs a 5-second timer; when it ends,
			// CountEnd calls ChangeScenePVS.
			m_uiButtonOK.gameObject.SetActive(false);
			m_uiButtonStop.gameObject.SetActive(false);

			m_objRivalWait.SetActive(false);
			m_objPlayer.SetActive(true);
			m_objRival.SetActive(true);

			m_objParentRemainTime.SetActive(false);
			
			m_LeftTime = VS_CONTROL_PVS_TIMER;
			
			m_Timer.Reset();
			m_Timer.SetCount(VS_CONTROL_PVS_TIMER, string.Empty );
			
			m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(VS_CONTROL_TIMER));
			m_uiRemainTime.gameObject.SetActive(false);
			
			m_objPlayerPVS.SetActive(true);
			m_objRivalPVS.SetActive(true);

			// Both profiles must be PvSUserData in this mode; each as cast yields null otherwise,
			// and the lines after it read the cast result's fields.
			LantaTec.PvSUserData PlayerData = roomData.owner_profile as LantaTec.PvSUserData;
			m_uiPlayerPVSRankText.SafeText(TextData.GetText("PvpMenu", 181540));
			m_uiPlayerPVSRank.SafeText(PlayerData.rank_name);
			m_uiPlayerPVSWarRecordText.SafeText(TextData.GetText("PvpMenu", 181550));
			// Text 181560 is formatted with the battle count first and the win count second.
			m_uiPlayerPVSWarRecord.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181560), PlayerData.battle_count.ToString(), PlayerData.battle_count_win.ToString()));

			LantaTec.PvSUserData GuestUserData = guestUserData as LantaTec.PvSUserData;

			m_uiRivalPVSRankText.SafeText(TextData.GetText("PvpMenu", 181540));
			m_uiRivalPVSRank.SafeText(GuestUserData.rank_name);
			m_uiRivalPVSWarRecordText.SafeText(TextData.GetText("PvpMenu", 181550));
			m_uiRivalPVSWarRecord.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181560), GuestUserData.battle_count.ToString(), GuestUserData.battle_count_win.ToString()));
		}
		else if( mode == EDispMode.eBattlePVD)
		{
			m_IsDummyUser = true;
			m_uiButtonOK.gameObject.SetActive(false);
			m_uiButtonStop.gameObject.SetActive(false);
			
			m_objRivalWait.SetActive(false);
			m_objPlayer.SetActive(true);
			m_objRival.SetActive(true);
			
			m_objParentRemainTime.SetActive(false);
			
			// The timer is reset without a count, and CountEnd is called at once instead of
			// waiting for it.
			m_Timer.Reset();
			m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(VS_CONTROL_TIMER));
			m_uiRemainTime.gameObject.SetActive(false);

			m_objPlayerPVS.SetActive(false);
			m_objRivalPVS.SetActive(false);

			// CountEnd sees eBattlePVD and calls SetData with eBattleStart, which sets m_Mode to
			// eBattleStart and starts a 60-second timer. This call then runs the shared steps
			// below with its own arguments.
			CountEnd();
		}
		else
		{
			// Reached by eBattleStart, eBattleWait, eBattleWaitCountEnd and ePVDCountEnd; only
			// eBattleStart shows the OK button.
			if( mode == EDispMode.eBattleStart )
			{
				// 戦闘準備へボタン表示
				m_uiButtonOK.gameObject.SetActive(true);
			}
			else
			{
				// 戦闘準備へのボタン非表示
				m_uiButtonOK.gameObject.SetActive(false);
			}
			
			// 中断ボタン表示
			m_uiButtonStop.gameObject.SetActive(true);		
			
			m_objRivalWait.SetActive(false);
			m_objPlayer.SetActive(true);
			m_objRival.SetActive(true);

			m_objParentRemainTime.SetActive(true);
			m_uiRemainTimeLabel.SafeText(TextData.GetText("PvpMenu", 180630));

			if( mode == EDispMode.eBattleWaitCountEnd )
			{
				// 戦闘準備完了したら代わる周りカウント
				m_LeftTime = VS_CONTROL_END_TIMER;
				
				// The 10-second count shows 0; because CountUpdate skips this mode, the label
				// stays at 0 while the timer runs.
				m_Timer.Reset();
				m_Timer.SetCount(VS_CONTROL_END_TIMER, string.Empty );
				
				m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(0));
			}
			else
			{
				// 通常カウント
				m_LeftTime = VS_CONTROL_TIMER;
				
				m_Timer.Reset();
				m_Timer.SetCount(VS_CONTROL_TIMER, string.Empty );
				
				m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(VS_CONTROL_TIMER));
			}
			m_uiRemainTime.gameObject.SetActive(true);
			
			m_objPlayerPVS.SetActive(false);
			m_objRivalPVS.SetActive(false);

		}

		// The dialog text is set in every mode before the dialog is either opened or hidden.
		m_dlgRaivalOperation.SetData(TextData.GetText("PvpMenu", 180570));
		
		if( mode == EDispMode.eBattleWait || mode == EDispMode.eBattleWaitCountEnd )
		{
			m_dlgRaivalOperation.gameObject.SetActive(true);
			m_dlgRaivalOperation.Open();
		}
		else
		{
			m_dlgRaivalOperation.gameObject.SetActive(false);
		}

		// The player's side is filled only when both the room and its owner profile exist;
		// otherwise the previous contents stay.
		if( roomData != null && roomData.owner_profile != null)
		{
			// 自分情報
			LantaTec.UserProfileData ownerProfile = roomData.owner_profile;
			m_uiPlayerName.SafeText(ownerProfile.name);
			m_uiPlayerLevel.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 180640), ownerProfile.level.ToString()));
			m_uiPlayerRank.SafeText(ownerProfile.TeamRank);
			
			AppUtil.ChangeCharaTexture(m_uiPlayerCharaTexture,
				ownerProfile.leader_resource, LantaTec.ECharaTextureType.eFull, ownerProfile.leader_resource_type);
			
			AppUtil.ChangePanzerTexture(m_uiPlayerPanzerTexture, 
				ownerProfile.model_resource, LantaTec.EPanzerTextureType.eFullRD);
		}
		
		// With no rival, the name, level and rank labels are blanked, but the textures keep
		// whatever they showed before.
		if( guestUserData != null)
		{
			m_uiRivalName.SafeText(guestUserData.name);
			m_uiRivalLevel.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 180640), guestUserData.level.ToString()));
			m_uiRivalRank.SafeText(guestUserData.TeamRank);

			AppUtil.ChangeCharaTexture(m_uiRivalCharaTexture,
				guestUserData.leader_resource, LantaTec.ECharaTextureType.eFull, guestUserData.leader_resource_type);
			
			AppUtil.ChangePanzerTexture(m_uiRivalPanzerTexture, 
				guestUserData.model_resource, LantaTec.EPanzerTextureType.eFullLD);
		}
		else
		{
			// 自分一人しかいない
			m_uiRivalName.SafeText(string.Empty);
			m_uiRivalLevel.SafeText(string.Empty);
			m_uiRivalRank.SafeText(string.Empty);
		}
		
		if( string.IsNullOrEmpty(password) == true)
		{
			m_objPassward.gameObject.SetActive(false);
		}
		else
		{
			m_uiPassward.SafeText(password);
			m_objPassward.gameObject.SetActive(true);
		}
		
		if( roomData != null )
		{
			// A rule_type of 1 selects text 180310, and any other value selects 180300.
			m_uiRole.SafeText(TextData.GetText("PvpMenu",
				roomData.rule_type==1?180310:180300));
		}

		PvpMenuScene scene = SceneController.Instance as PvpMenuScene;
		// Assumes SceneController.Instance is a PvpMenuScene, because the stage icon name comes
		// from its server data.
		m_uiStage.spriteName = scene.m_ServerData.m_StageIcon;
		
		m_TimeOutMode = ETimeOutMode.eCheck;
	}

	/// <summary>
	/// カウントアップ中更新
	/// </summary>
	void CountUpdate()
	{
		// Skipped in eBattleWaitCountEnd so the 0 written by SetData is not overwritten.
		if( m_Mode != EDispMode.eBattleWaitCountEnd )
		{
			m_uiRemainTime.SafeText(CMNUtil.StrDateTimeMS(m_Timer.GetCount()));
		}
	}
	
	/// <summary>
	/// カウント終了時
	/// </summary>
	void CountEnd()
	{
		// Chooses what happens at timeout from the mode last stored by SetData.
		PvpMenuScene scene = SceneController.Instance as PvpMenuScene;
		if( m_Mode == EDispMode.eBattlePVS )
		{
			scene.ChangeScenePVS();
		}
		else if( m_Mode == EDispMode.eBattlePVD )
		{
			// PvDでカウントが行われている
			SetData(EDispMode.eBattleStart, m_RoomData, m_GuestUserData, m_Password);
		}
		else if( m_Mode == EDispMode.eRivalWait )
		{
			// 入った部屋の人全員から有効応答がない状況
			if( m_TimeOutMode == ETimeOutMode.eCheck)
			{
				// The eCheck test makes only the first expiry act. With no password the player
				// joins a dummy-opponent room; with a password, the scene's timeout dialog opens.
				if( string.IsNullOrEmpty(m_Password ) == true)
				{
					// パスワードがかかっていない場合は、当事者が独りぼっちなため
					// 自分でゲストで潜り込む。
					StartCoroutine( yieldPvdCreateRoom() );
				}
				else
				{
					// パスワードがかかっている場合は、
					scene.OpenTimeOutDialog();
				}
				m_TimeOutMode = ETimeOutMode.eTimeOut;
			}
		}
		else if( m_Mode == EDispMode.eBattleWait )
		{
			// When the battle-wait count ends, the 10-second end count starts.
			SetData(EDispMode.eBattleWaitCountEnd, m_RoomData, m_GuestUserData, m_Password);
		}
		else if( m_Mode == EDispMode.eBattleWaitCountEnd )
		{
			if( string.IsNullOrEmpty(m_Password ) == true)
			{
				// パスワードがかかっていない場合は、当事者が独りぼっちなため
				// 自分でゲストで潜り込む。
				StartCoroutine( yieldPvdCreateRoom() );
			}
			else
			{
				// パスワードがかかっている場合は、
				scene.OpenTimeOutDialog();
			}
		}
		else if( m_RoomData.room_type == 4 )
		{
			// ダミー待ち
			scene.ChangeScenePVD();
		}
		else
		{
			// Reached by eBattleStart and ePVDCountEnd when room_type is not 4, since room_type 4
			// changes straight to the PvD scene. It acts like OK: it moves to battle wait and
			// sends the ready request.
			SetData(EDispMode.eBattleWait, m_RoomData, m_GuestUserData, m_Password);

			scene = SceneController.Instance as PvpMenuScene;
			scene.RequestPvpReadyRoom();
			m_TimeOutMode = ETimeOutMode.eNon;
		}
	}
	#endregion

	#region コールバック登録用
	public void OnClickButton_OK()
	{
		// After a timeout has been handled, button presses are ignored.
		if( m_TimeOutMode == ETimeOutMode.eTimeOut )
		{
			return;
		}
		
		PvpMenuScene scene = SceneController.Instance as PvpMenuScene;
		if( m_IsDummyUser == false)
		{
			SetData(EDispMode.eBattleWait, m_RoomData, m_GuestUserData, m_Password);

			scene.RequestPvpReadyRoom();
		}
		else
		{
			scene.ChangeScenePVD();
		}
		m_TimeOutMode = ETimeOutMode.eNon;
	}	

	public void OnClickButton_Stop()
	{
		if( m_TimeOutMode == ETimeOutMode.eTimeOut )
		{
			return;
		}

		PvpMenuScene scene = SceneController.Instance as PvpMenuScene;
		if( m_IsDummyUser == false)
		{
			scene.RequestPvpCancelRoomEntry();
		}
		
		// A player who does not own the room goes back through Back2Menu; the owner goes back
		// through BackMenu(true).
		if( m_RoomData.owner_profile.user_id != LantaTec.RuntimeData.UserId )
		{
			scene.Back2Menu();
		}
		else
		{
			scene.BackMenu(true);
		}
		m_TimeOutMode = ETimeOutMode.eNon;
	}
	#endregion
	
	#region 非公開関数
	/// <summary>
	/// プレハブからロード
	/// </summary>
	/// <param name="param">Parameter.</param>
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		m_dlgRaivalOperation = param.gmo.GetComponent<OperationWaitDialog>();
	}
	
	// 戦闘準備完了後に相方が戻ってこなきかった場合の処理
	IEnumerator yieldPvdCreateRoom()
	{
		PvpMenuScene scene = SceneController.Instance as PvpMenuScene;
		// Leaves the current room before asking for a new room with dummy enemy id 0.
		scene.RequestPvpCancelRoomEntry();

		scene.m_SceneParam.m_DummyEnemyId = 0;
		scene.RequestPvdCreateRoom();

		// Waits for the scene's requests to finish, so the server data read below is up to date.
		yield return StartCoroutine(scene.RequestWait());
		
		scene.m_SceneParam.m_Mode = PvpMenuScene.EMode.ePvd_Host;
		
		// The room is built from the player's own id, and the rival is the first entry in
		// m_EntryUserList with a different user id. If there is none, Array.Find gives null and
		// SetData blanks the rival labels.
		SetData(EDispMode.eBattlePVD, scene.CreateRoomData((int)LantaTec.RuntimeData.UserId), Array.Find(scene.m_ServerData.m_EntryUserList, x => (x.user_id != LantaTec.RuntimeData.UserId)), string.Empty);		
	}

	#endregion

}
