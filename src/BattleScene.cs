/*
 * Runs one battle scene as a phase machine driven from Update. Start fetches or restores the
 * battle init data, downloads the map and first-position files, and initializes BattleConst,
 * BattleData and BattleManager. WaitFadeIn then either resumes a saved battle or shows the start
 * menu, whose close sends "ready". In single play, commands and turn ends are handled locally
 * against an AI. In multiplay, each send moves to a REQUEST phase, a successful response moves to
 * a WAIT phase, and that phase polls the server until the opponent catches up or a timeout ends
 * the match. Every result path ends in WaitResultCutin, RequestBattleResult and
 * OnCloseResultWindow, which chooses the next scene.
 */
using UnityEngine;
using DrariLia;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using LantaTec;
using MEMap;

/// <summary>
/// バトルシーン.
/// </summary>
public class BattleScene : AppScene
{
	/// <summary>
	/// メニュー定義.
	/// </summary>
	public enum EMenu
	{
		/// <summary>
		/// Values are compared with LinkPrefab.SendParam.number in NotifyCreateLinfPrefabForScene.
		/// Only eStartMissionInfo is acted on there.
		/// </summary>
		dummy = 0,
		eCharaListLeft,
		eCharaListRight,
		eCountDownTime,
		eMinimap,
		eHandlingMenu,
		eStartMissionInfo,
		eCourceArrow,
		eHeaderMenu,
		ePanzerDetail,
		eMapDetail,
		eContinue,
		eContinueCancel,
		eOptionMenu,
	}

	// phase
	private enum Phase
	{
		/// <summary>
		/// No handler is registered for NONE, so Update does nothing in this phase.
		/// RequestBattleRequestCommand only sends while the phase is NONE.
		/// </summary>
		NONE,

		/// <summary>
		/// Set from sending the ready request until its response arrives.
		/// </summary>
		READY,
		/// <summary>
		/// Multiplay only. Polls until the server reports is_start, or the wait-ready timeout
		/// fires.
		/// </summary>
		WAIT_READY,
		/// <summary>
		/// Set from sending a command until the send response arrives. Its handler is empty.
		/// </summary>
		REQUEST_COMMAND,
		/// <summary>
		/// Polls for both sides' commands. A timeout here ends the match through
		/// NotifyOpponentExit.
		/// </summary>
		WAIT_COMMAND,
		/// <summary>
		/// Set from sending the turn-complete request until its response arrives.
		/// </summary>
		REQUEST_TURN_FINISH,
		/// <summary>
		/// Polls until the server reports turn_finished or that the opponent left.
		/// </summary>
		WAIT_TURN_FINISH,
		/// <summary>
		/// Entered once a result is decided. It has no update handler.
		/// OnCkickErrorDialogCloseButton checks for it to decide how to recover from an error.
		/// </summary>
		RESULT
	}

	// プレハブ指定
	[DisplayName("勝利カットインプレハブ"),DisallowNullOrEmpty]
	public GameObject battleWinPrefab;
	/// <summary>
	/// Chosen in WaitResultCutin for a Lose result. Retire has no prefab, so it gets no cutin.
	/// </summary>
	[DisplayName("敗北カットインプレハブ"),DisallowNullOrEmpty] 
	public GameObject battleLosePrefab;
	/// <summary>
	/// Chosen in WaitResultCutin for a Draw result.
	/// </summary>
	[DisplayName("引き分けカットインプレハブ"),DisallowNullOrEmpty] 
	public GameObject battleDrawPrefab;

	// 現在のバトルフェイズ
	private Phase m_CurrentPhase;
	// バトルフェイズの更新関数
	private Dictionary<Phase, System.Action> m_PhaseFunc;
	// バトルフェイズの開始時時刻
	private float m_PhaseStartTime;

	// 実行した処理
	private bool m_Requesting;
	// 最終リクエスト時刻
	private float m_LastRequestTime;

	// 処理中のコマンドリスト
	private BattleCommandData[] m_WorkCommandData = new BattleCommandData[2];

	// バトル結果
	private Battle.ResultType m_BattleResult;

	// ゲーム開始時メニュー
	private BattleStartMenuController m_StartMenu;

	// リザルトカットイン
	private CutinBattleFinish m_ResultCutin;

	// コンティニューダイアログ
	private BattleContinueDialogController m_ContinueDialog;

	// 待機ダイアログ
	private OperationWaitDialog m_WaitDialog;
	// 通信エラーダイアログ
	private AppDialog m_Dialog;

	// ゲーム開始SE
	private SoundObject m_StartSE;

	// 中断時のポーズ状態
	private bool m_AlreadyPause;

	// 中断開始時刻
	private float m_SuspendStartTime;

	// リザルト送信済み
	private bool m_RequestResult;

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// Maps each polling phase to its per-frame handler. Update looks the current phase up
		// here, so any phase without an entry simply idles.
		m_PhaseFunc = new Dictionary<Phase, System.Action>();
		m_PhaseFunc[Phase.READY] = Update_PhaseReady;
		m_PhaseFunc[Phase.WAIT_READY] = Update_PhaseWaitReady;
		m_PhaseFunc[Phase.REQUEST_COMMAND] = Update_PhaseRequestCommand;
		m_PhaseFunc[Phase.WAIT_COMMAND] = Update_PhaseWaitCommand;
		m_PhaseFunc[Phase.REQUEST_TURN_FINISH] = Update_PhaseRequestTurnFinish;
		m_PhaseFunc[Phase.WAIT_TURN_FINISH] = Update_PhaseWaitTurnFinish;
		// Starts idle and stamps m_PhaseStartTime, which every timeout check measures from.
		ChangePhase (Phase.NONE);
	}

	/// <summary>
	/// 開始時の処理.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		CMNDebug.Log("Battle Start. battle_id="+RuntimeData.CurrentBattleId);
		FrontMenu.SwitchDisplayHeader(false, false);
		FrontMenu.SwitchDisplayFooter(false, false);

		// The init flow runs as a coroutine, so the scene keeps updating while data and files
		// load.
		StartCoroutine(RequestBattleInit(RuntimeData.CurrentBattleId, RuntimeData.DummyEnemyId));
	}

	/// <summary>
	/// リンクプレハブ作成時の処理.
	/// </summary>
	public void NotifyCreateLinfPrefabForScene(LinkPrefab.SendParam param)
	{
		int number = param.number;
		switch(number)
		{
		case (int)EMenu.eStartMissionInfo:
			// Takes the start menu from the children once its link prefab exists, and keeps it
			// disabled until WaitFadeIn enables it. Its close callback is what sends the ready
			// request. InitializeBattle calls m_StartMenu.SetData, so this must have run before
			// that point.
			m_StartMenu = GetComponentInChildren<BattleStartMenuController>();
			m_StartMenu.CloseFunction = OnCloseBattleStartMenu;
			m_StartMenu.Disable();
			break;
		}
	}

	/// <summary>
	/// 一時止-復帰時の処理.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		// Pause and resume are ignored while currentTurn is 0, and once a result request has been
		// sent.
		if( BattleData.currentTurn == 0 )
		{
			return;
		}
		if(m_RequestResult)
		{
			// 通信中は処理しない
			return;
		}
		if( pause )
		{
			// 一時停止に入った時
			m_AlreadyPause = BattleTime.isStop;
			if( ! m_AlreadyPause )
			{
				BattleTime.pause = true;
			}
		}
		else
		{
			if( ! m_AlreadyPause )
			{
				// 一時停止に入る前に止めていなかったら再開
				BattleTime.pause = false;
			}
		}

		if( BattleData.multiPlay )
		{
			if( pause )
			{
				// In multiplay, the gap between the suspend and resume timestamps is compared with
				// FATAL_INTERVAL_APP_SUSPEND_SEC. If the gap is longer, NotifyOpponentExit is
				// called with 1 as the opponent result.
				m_SuspendStartTime = Time.realtimeSinceStartup;
			}
			else
			{
				if( ( Time.realtimeSinceStartup - m_SuspendStartTime ) > BattleConst.FATAL_INTERVAL_APP_SUSPEND_SEC )
				{
					// 復帰に時間が掛かり過ぎていたら勝利した扱いにして終了
					NotifyOpponentExit(1);
				}
			}
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// フェーズに合わせて処理を分ける
		if( m_PhaseFunc.ContainsKey(m_CurrentPhase) )
		{
			// Runs the handler for the current phase. Phases without an entry, such as NONE and
			// RESULT, do nothing here.
			m_PhaseFunc[m_CurrentPhase]();
		}
	}

	//====   フェーズによる処理分け   ==========================================
	/// <summary>
	/// レディ送信前ポーリング.
	/// </summary>
	private void Update_PhaseReady()
	{
		// ひたすら待つ
	}
	/// <summary>
	/// 通信中.
	/// </summary>
	private void Update_PhaseWaitReady()
	{
		// Two clocks are kept. m_PhaseStartTime gives the overall timeout, and m_LastRequestTime
		// spaces out the polls. For example, with a 1-second polling interval and a request sent
		// at 10.0 s, the next poll goes out on the first frame at or after 11.0 s, until the total
		// wait passes FATAL_WAIT_READY_INTERVAL_SEC.
		if( ( Time.realtimeSinceStartup - m_PhaseStartTime ) > BattleConst.FATAL_WAIT_READY_INTERVAL_SEC )
		{
			// 応答なし
			m_Dialog.CloseFunction = delegate() { m_Dialog.CloseFunction = null; m_BattleResult = Battle.ResultType.Retire; OnCloseResultWindow(); };
			// The close callback clears itself first so it cannot fire twice. It then marks the
			// battle as Retire and leaves the scene through OnCloseResultWindow without sending a
			// result.
			m_Dialog.SetData(string.Empty, TextData.GetText("Battle", 50802));
			m_Dialog.Open();
			// Moving to NONE stops this check, so the no-response dialog opens only once.
			ChangePhase(Phase.NONE);
		}
		else if( ( Time.realtimeSinceStartup - m_LastRequestTime ) >= BattleConst.READY_POLLING_INTERVAL_SEC )
		{
			// 定期的にリクエストする
			RequestBattleWaitReadyPolling();
		}
	}

	/// <summary>
	/// コマンド送信前ポーリング.
	/// </summary>
	private void Update_PhaseRequestCommand()
	{
		// ひたすら待つ
	}
	/// <summary>
	/// コマンド受信待ち.
	/// </summary>
	private void Update_PhaseWaitCommand()
	{
		// Timed from when the command-send response moved the phase to WAIT_COMMAND.
		if( ( Time.realtimeSinceStartup - m_PhaseStartTime ) > BattleConst.FATAL_WAIT_COMMAND_INTERVAL_SEC )
		{
			// NotifyOpponentExit also sets NONE and pauses battle time. The ChangePhase that
			// follows only restamps the start time.
			NotifyOpponentExit(0);
			ChangePhase(Phase.NONE);
		}
		else if( ( Time.realtimeSinceStartup - m_LastRequestTime ) >= BattleConst.COMMAND_POLLING_INTERVAL_SEC )
		{
			// 定期的にリクエストする
			RequestBattleCommandPolling();
		}
	}

	/// <summary>
	/// ターン終了送信前ポーリング.
	/// </summary>
	private void Update_PhaseRequestTurnFinish()
	{
		// ひたすら待つ
	}
	/// <summary>
	/// ターン終了受信待ち.
	/// </summary>
	private void Update_PhaseWaitTurnFinish()
	{
		if( ( Time.realtimeSinceStartup - m_PhaseStartTime ) > BattleConst.FATAL_WAIT_TURN_FINISH_INTERVAL_SEC )
		{
			NotifyOpponentExit(0);
			ChangePhase(Phase.NONE);
		}
		else if( ( Time.realtimeSinceStartup - m_LastRequestTime ) >= BattleConst.TURN_FINISH_POLLING_INTERVAL_SEC )
		{
			// 定期的にリクエストする
			RequestBattleWaitFinishTurnPolling();
		}
	}

	//====　各通信処理 ================================

	/// <summary>
	/// バトル開始準備のリクエスト.
	/// </summary>
	private IEnumerator RequestBattleInit(int battleId, int enemyId)
	{
		// Defers the rest of the work by one frame.
		yield return 0;

		if(!SaveDataAccessor<SDBattleInitData>.IsLoaded)
		{
			SaveDataAccessor<SDBattleInitData>.Load();
		}
		
		// セーブデータがあった場合はパケットリクエストしない
		var btlInitData = SaveDataAccessor<SDBattleInitData>.Data;
		// Cached init data is reused only when it belongs to the same non-zero battle id, so a
		// saved battle can be resumed without a new BATTLE_INIT request.
		if( btlInitData.initData!=null && 
		    battleId == btlInitData.initData.battle_id && battleId !=0)
		{
			StartCoroutine(InitializeBattle(btlInitData.initData));
		}
		else
		{
			RequestData_BattleInit sendData = new RequestData_BattleInit();
			sendData.battle_id = battleId;
			sendData.enemy_id = enemyId;

			// For the first tutorial the request is sent as a demo with battle id 0, and the user
			// id is forced to 1 on both RuntimeData and HttpRequestManager.
			if (AppUtil.IsNeedTutorial(1000))
			{
				sendData.is_demo = true;
				sendData.battle_id = 0;
				RuntimeData.UserId = 1;
				HttpRequestManager.UserId = RuntimeData.UserId;
			}

			HttpRequestManager.Request(HttpRequestDefine.BATTLE_INIT, sendData, ResponseBattleInit);
		}
	}
	
	/// <summary>
	/// バトル開始準備のレスポンス.
	/// </summary>
	private void ResponseBattleInit(HttpMsgPackRequest response)
	{
		// On failure only a warning is logged. This method does not retry, and InitializeBattle is
		// not started.
		if( response.isSuccess )
		{
			ResponseData_BattleInit data = response.GetResponseData<ResponseData_BattleInit>();
			StartCoroutine(InitializeBattle(data));
		}
		else
		{
			CMNDebug.LogWarning("バトルの初期化に失敗しました。 battle_id=" + BattleData.battleID);
		}
	}
	
	/// <summary>
	/// バトル画面の初期化.
	/// </summary>
	private IEnumerator InitializeBattle(ResponseData_BattleInit data)
	{
		// Hides the loading display here, then shows it again around the resume step below.
		AppSystem.Instance.ShowLoading(false);

		BattleManager.mapControl.SetScrollEnable(false);
		BattleManager.mapControl.SetPinchEnable(false);

		// The init response is saved only if the battle can be resumed, no save exists yet for the
		// same battle id, and the id is non-zero. A restart with saved data therefore does not
		// rewrite it.
		if( BattleData.isReturnable == true )
		{
			// 中断機能ありの場合は初期化レスポンスを保存
			bool needSave = true;
			var btlInitData = (SDBattleInitData)null;
			if(SaveDataAccessor<SDBattleInitData>.IsLoaded)
			{
				btlInitData = SaveDataAccessor<SDBattleInitData>.Data;
				if( btlInitData.initData!=null && data.battle_id == btlInitData.initData.battle_id )
				{
					needSave = false;
				}
			}

			if( data.battle_id == 0 )
			{
				needSave = false;
			}
			
			if(needSave)
			{
				if(btlInitData==null){
					btlInitData = new SDBattleInitData();
				}
				// The app version is stored with the init data.
				btlInitData.appVersion = ApplicationSetting.Version;
				btlInitData.initData = data;
				SaveDataAccessor<SDBattleInitData>.Data = btlInitData;
				SaveDataAccessor.Save(typeof(SDBattleInitData));
			}
		}

		// 地形情報のダウンロード
		MEMapReader mapReader = new MEMapReader();
		MEMapData mapData = null;
		// Each download is awaited, and its bytes are read through FileAccessor.GetDataBytes. The
		// map has to be read before the position file, because both go through the same accessor.
		yield return StartCoroutine(FileAccessor.DownloadFile(this,"MapData/"+data.resource_map,"bytes"));
		byte[] mapBytes = FileAccessor.GetDataBytes();
		if(mapBytes != null)
		{
			mapData = mapReader.ReadMap(mapBytes);
			if(mapData == null)
			{
				//エラー処理
				CMNDebug.Log("マップファイルではありません");
			}
		}
		else
		{
			//エラー処理
			CMNDebug.Log("マップファイルがありません");
		}

		// 戦車初期位置情報のダウンロード
		MEMapFirstPositionData posData = null;
		yield return StartCoroutine(FileAccessor.DownloadFile(this,"MapData/"+data.resource_place,"bytes"));
		byte[] posBytes = FileAccessor.GetDataBytes();
		if(posBytes != null)
		{
			posData = mapReader.ReadFirstPosition(posBytes);
			if(posData == null)
			{
				//エラー処理
				CMNDebug.Log("初期配置ファイルではありません");
			}
		}
		else
		{
			//エラー処理
			CMNDebug.Log("初期配置ファイルがありません");
		}

		// 空マップ情報の設定
		var mapCtrl = GetComponentInChildren<MEMapControl>();
		// Map data and first positions are applied only if an MEMapControl exists under this
		// scene.
		if( mapCtrl != null )
		{
			mapCtrl.SetData(mapData, posData);
		}

		// 背景情報の読み込み＆適用
		yield return StartCoroutine(CMNResources.yieldLoad(this, "Textures/Map/"+mapData.textureName+"/"+mapData.textureName, typeof(Texture2D)));
		mapCtrl.ChangeBG(CMNResources.GetObject() as Texture2D, mapData.size);

		// 数値定数初期化
		mt19937.sgenrand((uint)data.random_seed);
		AppSystem.Instance.HideLoading(false);
		// Constants and battle data are set before BattleManager.Initialize, which is awaited
		// before the start menu receives the same data.
		BattleConst.Initialize(data.const_values);
		BattleData.Initialize(data);

		// バトルマネージャ初期化
		yield return StartCoroutine(BattleManager.Instance.Initialize(data));
		m_StartMenu.SetData(data);

		// 戦闘中断状態の復帰
		AppSystem.Instance.ShowLoading(false);
		// A saved SDBattleData for the same non-zero battle id is resumed through
		// BattleManager.BattleResume. WaitFadeIn makes the same check later to skip the start
		// menu.
		if( BattleData.isReturnable == true )
		{
			if( ! SaveDataAccessor<SDBattleData>.IsLoaded )
			{
				SaveDataAccessor<SDBattleData>.Load();
			}

			var btlData = SaveDataAccessor<SDBattleData>.Data;
			if( BattleData.battleID == btlData.battleId && BattleData.battleID!=0)
			{
				yield return StartCoroutine(BattleManager.Instance.BattleResume());
			}
		}

		// 待機ダイアログの初期化
		if ( null == m_WaitDialog && BattleData.multiPlay)
		{
			var go = CreateLinkPrefab("CmnOperationWait");
			m_WaitDialog = go.GetComponent<OperationWaitDialog>();
			m_WaitDialog.gameObject.SetActive(false);
			if( m_WaitDialog.BackGround != null )
			{
				m_WaitDialog.BackGround.SetActive(false);
			}
		}

		// 通信エラー用ダイアログの初期化
		if( null == m_Dialog )
		{
			Camera camera = SceneBase.Instance.FrontCamera();
			// The error dialog has a single OK button and is parented to the front camera's
			// "Panel" child when a front camera exists. It is created once and starts hidden,
			// together with its background.
			m_Dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eL,
				AppDialog.EDialogType.eOk,
				"DialogWindowYesNo",
				camera!=null ? camera.transform.Find("Panel") : null);
			m_Dialog.SetButtonText(TextData.GetText("System", 10100));
			m_Dialog.gameObject.SetActive(false);
			if( m_Dialog.BackGround != null )
			{
				m_Dialog.BackGround.SetActive(false);
			}
		}

		AppSystem.Instance.HideLoading(false);
		// The fade-in and start-menu flow starts only after all initialization above has finished.
		StartCoroutine(WaitFadeIn());
	}

	/// <summary>
	/// バトル準備完了送信.
	/// </summary>
	private void RequestBattleReady()
	{
		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		// Enters READY, whose handler idles until the response arrives.
		ChangePhase(Phase.READY);
		RequestData_BattleReady sendData = new RequestData_BattleReady();
		sendData.battle_id = BattleData.battleID;

		// A demo tutorial sends is_demo with battle id 0, matching how the init request was built.
		if( BattleData.IsDemoTutorial )
		{
			sendData.is_demo = true;
			sendData.battle_id = 0;
		}
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_READY, sendData, ResponseBattleReady);
	}
	/// <summary>
	/// バトル準備完了レスポンス.
	/// </summary>
	private void ResponseBattleReady(HttpMsgPackRequest response)
	{
		// In single play the battle starts right away. A failed response leaves the phase at
		// READY, which does nothing further.
		if( response.isSuccess )
		{
			// シングルなら即時開始
			if( BattleData.multiPlay )
			{
				// マルチなら待合に入る
				m_WaitDialog.Open();
				ChangePhase(Phase.WAIT_READY);
			}
			else
			{
				StartCoroutine(WaitStartSE());
			}
		}
	}

	/// <summary>
	/// レディポーリング.
	/// </summary>
	private void RequestBattleWaitReadyPolling()
	{
		// 処理中ならリクエストしない
		if(m_Requesting)
		{
			// Keeps polls from overlapping. The flag is cleared in the response handler whether or
			// not the response succeeded.
			return;
		}
		m_Requesting = true;

		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		RequestData_BattleWaitReadyPolling sendData = new RequestData_BattleWaitReadyPolling();
		sendData.battle_id = BattleData.battleID;

		HttpRequestManager.Request(HttpRequestDefine.BATTLE_WAIT_READY_POLLING, sendData, ResponseBattleWaitReadyPolling);
	}
	/// <summary>
	/// レディポーリングレスポンス.
	/// </summary>
	private void ResponseBattleWaitReadyPolling(HttpMsgPackRequest response)
	{
		if( response.isSuccess )
		{
			// 相手の状態も含めてOKならバトル開始
			ResponseData_BattleWaitReadyPolling data = response.GetResponseData<ResponseData_BattleWaitReadyPolling>();
			// Until is_start comes back true, the phase stays at WAIT_READY and polling continues.
			if( data.is_start )
			{
				m_WaitDialog.Close(false);
				ChangePhase(Phase.NONE);
				StartCoroutine(WaitStartSE());
			}
		}

		// 処理完了
		m_Requesting = false;
	}

	/// <summary>
	/// コマンド送信.
	/// </summary>
	private void RequestBattleRequestCommand(int turn, BattleCommandData data)
	{
		// Only one command send can be in flight. Any phase other than NONE means an earlier
		// request or poll has not finished.
		if(m_CurrentPhase != Phase.NONE)
		{
			CMNDebug.Log("any battle phase is proced.");
			return;
		}

		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		// Resets both m_PhaseStartTime and m_LastRequestTime before sending, so the command wait
		// is timed from this send.
		ChangePhase(Phase.REQUEST_COMMAND);
		RequestData_BattleSendCommand sendData = new RequestData_BattleSendCommand();
		sendData.battle_id = BattleData.battleID;
		sendData.current_turn = BattleData.currentTurn;
		sendData.command = data;
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_SEND_COMMAND, sendData, ResponseBattleRequestCommand);
	}
	/// <summary>
	/// コマンド送信レスポンス.
	/// </summary>
	private void ResponseBattleRequestCommand(HttpMsgPackRequest response)
	{
		// Only a successful send moves on to polling. The wait dialog stays open until both
		// commands arrive.
		if( response.isSuccess )
		{
			m_WaitDialog.Open();
			ChangePhase(Phase.WAIT_COMMAND);
		}
	}
	/// <summary>
	/// コマンドポーリング.
	/// </summary>
	private void RequestBattleCommandPolling()
	{
		// 処理中ならリクエストしない
		if(m_Requesting)
		{
			return;
		}
		// Claims the request slot before sending, so later frames skip sending until this response
		// clears it.
		m_Requesting = true;

		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		RequestData_BattleCommandPolling sendData = new RequestData_BattleCommandPolling();
		sendData.battle_id = BattleData.battleID;

		HttpRequestManager.Request(HttpRequestDefine.BATTLE_COMMAND_POLLING, sendData, ResponseBattleCommandPolling);
	}
	/// <summary>
	/// コマンドポーリングレスポンス.
	/// </summary>
	private void ResponseBattleCommandPolling(HttpMsgPackRequest response)
	{
		// An opponent exit takes priority over command data in the same response.
		if (response.isSuccess)
		{
			ResponseData_BattleCommandPolling data = response.GetResponseData<ResponseData_BattleCommandPolling>();
			// 中断チェック
			if (data.op_exited)
			{
				// The server's op_result is passed through, and OpponentRetireProc turns it into
				// this side's result.
				NotifyOpponentExit(data.op_result);
			}
			// ターン開始ポーリングのチェック
			else if (data.get_data)
			{
				// ポーリング開始の時点でターンが遷移している可能性がある
				if (BattleData.currentTurn != data.turn)
				{
					// ここでターン補正するかどうかの決定は保留
					CMNDebug.LogWarning("failed get command. data_turn=" + data.turn + ", cur_turn=" + BattleData.currentTurn);
				}
				else
				{
					// コマンド適用後に次の処理へ
					m_WaitDialog.Close(false);
					// Commands are applied only when the server's turn matches the local turn. On
					// a mismatch the phase stays at WAIT_COMMAND, so polling continues until a
					// matching turn arrives or the timeout fires.
					BattleManager.Instance.ApplyBattleCommand(data.commands);
					ChangePhase(Phase.NONE);
				}
			}
		}

		// 処理完了
		m_Requesting = false;
	}

	/// <summary>
	/// ターン終了.
	/// </summary>
	private void RequestBattleCompleteTurn()
	{
		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		// Sends the current turn so the server can confirm that both sides finished the same turn.
		ChangePhase(Phase.REQUEST_TURN_FINISH);
		RequestData_BattleCompleteTurn sendData = new RequestData_BattleCompleteTurn();
		sendData.battle_id = BattleData.battleID;
		sendData.current_turn = BattleData.currentTurn;
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_COMPLETE_TURN, sendData, ResponseBattleCompleteTurn);
	}
	/// <summary>
	/// ターン終了レスポンス.
	/// </summary>
	private void ResponseBattleCompleteTurn(HttpMsgPackRequest response)
	{
		// Like the command send, a successful response moves the phase to WAIT_TURN_FINISH, which
		// starts the polling and timeout.
		if( response.isSuccess )
		{
			m_WaitDialog.Open();
			ChangePhase(Phase.WAIT_TURN_FINISH);
		}
	}
	/// <summary>
	/// ターン終了ポーリング.
	/// </summary>
	private void RequestBattleWaitFinishTurnPolling()
	{
		// 処理中ならリクエストしない
		if( m_Requesting )
		{
			return;
		}
		// Uses the same single in-flight guard as the other polls.
		m_Requesting = true;

		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		RequestData_BattleWaitFinishTurnPolling sendData = new RequestData_BattleWaitFinishTurnPolling();
		sendData.battle_id = BattleData.battleID;
		sendData.current_turn = BattleData.currentTurn;

		HttpRequestManager.Request(HttpRequestDefine.BATTLE_WAIT_FINISH_TURN_POLLING, sendData, ResponseBattleWaitFinishTurnPolling);
	}
	/// <summary>
	/// ターン終了ポーリングレスポンス.
	/// </summary>
	private void ResponseBattleWaitFinishTurnPolling(HttpMsgPackRequest response)
	{
		// An opponent exit is checked before turn_finished.
		if (response.isSuccess)
		{
			ResponseData_BattleWaitFinishTurnPolling data = response.GetResponseData<ResponseData_BattleWaitFinishTurnPolling>();
			// 中断チェック
			if (data.op_exited)
			{
				NotifyOpponentExit(data.op_result);
			}
			// ターン開始ポーリングのチェック
			else if (data.turn_finished)
			{
				m_WaitDialog.Close(false);
				// Advances to the next turn and then returns the phase to NONE, ready for the next
				// command send.
				BattleManager.Instance.NextTurn();
				ChangePhase(Phase.NONE);
			}
		}

		// 処理完了
		m_Requesting = false;
	}

	/// <summary>
	/// バトル結果を送信.
	/// </summary>
	/// <param name="result">Result.</param>
	private void RequestBattleResult(Battle.ResultType result)
	{
		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		// The enemy group is whichever of Blue and Red is not the user's group. The alive list
		// comes from the user's side and the defeat list from the enemy's side.
		Battle.Group userGroup = BattleData.GetGroup(RuntimeData.UserId);
		Battle.Group enemyGroup = userGroup == Battle.Group.Blue ? Battle.Group.Red : Battle.Group.Blue;
		RequestData_BattleResult sendData = new RequestData_BattleResult();
		sendData.auto_send = false;
		sendData.battle_id = BattleData.battleID;
		sendData.enemy_id = RuntimeData.DummyEnemyId;
		sendData.finish_turn = BattleData.currentTurn;
		sendData.result = (int)result;
		sendData.alive_list = BattleManager.Instance.CreateAlivePanzerData(userGroup);
		sendData.defeat_list = BattleData.GetDefeatPanzerData(enemyGroup).ToArray();
		// Once this is set, OnApplicationPause stops handling pause, and
		// OnCkickErrorDialogCloseButton treats a later error as a retire.
		m_RequestResult = true;
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_RESULT, sendData, ResponseBattleResult);
	}
	/// <summary>
	/// バトル結果を受信.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseBattleResult(HttpMsgPackRequest response)
	{
		// If a cutin is still showing, leaving the scene is deferred until it closes. Otherwise
		// the scene changes right away.
		if( response.isSuccess )
		{
			if( null != m_ResultCutin )
			{
				m_ResultCutin.closeFunction = OnCloseResultWindow;
			}
			else
			{
				OnCloseResultWindow();
			}
		}
	}

	/// <summary>
	/// コンティニュー.
	/// </summary>
	private void RequestBattleContinue()
	{
		// 送信間隔初期化
		m_LastRequestTime = Time.realtimeSinceStartup;

		// Sent after the loss cutin is destroyed in NotifyContinue. The server response carries
		// the updated virtual money.
		RequestData_BattleContinue sendData = new RequestData_BattleContinue();
		sendData.battle_id = BattleData.battleID;
		HttpRequestManager.Request(HttpRequestDefine.BATTLE_CONTINUE, sendData, ResponseBattleContinue);
	}
	/// <summary>
	/// コンティニューリクエスト.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseBattleContinue(HttpMsgPackRequest response)
	{
		// On failure nothing further happens, and the result screen is not shown from here.
		if( response.isSuccess )
		{
			ResponseData_BattleContinue data = response.GetResponseData<ResponseData_BattleContinue>();

			// 結果により戦車ソウルを更新
			BattleData.virtualMoney = data.virtual_money;
			var userInfo = FrontMenu.GetUserParamController();
			if( null != userInfo )
			{
				userInfo.SetPanzerSoul(data.virtual_money);
			}

			// コンティニュー処理を開始
			StartCoroutine(BattleManager.Instance.BattleContinue(delegate(bool result){
				// コンティニュー失敗....
				if( !result )
				{
					// If the continue fails, the scene is left through the normal result exit,
					// using the stored m_BattleResult.
					OnCloseResultWindow();
				}
			}));
		}
	}
	//=====================================================

	/// <summary>
	/// フェードイン終了待ち.
	/// </summary>
	private IEnumerator WaitFadeIn()
	{
		// AfterStart is awaited before deciding between resuming and showing the start menu.
		yield return StartCoroutine(AfterStart());

		var btlData = SaveDataAccessor<SDBattleData>.Data;
		// Matches the resume condition used in InitializeBattle. In that case the start menu is
		// never enabled, so the ready request is not sent from here.
		if( BattleData.isReturnable == true && BattleData.battleID == btlData.battleId&& BattleData.battleID!=0)
		{
			//戦闘データがあればスタートメニューを表示しない
			BattleManager.mapControl.SetScrollEnable(true);
			BattleManager.mapControl.SetPinchEnable(true);

			//プロトコル通信が無い場合があるので事前に待機
			yield return null;

			//ショートモード開始時にエフェクトを発動しない為に次のターンに行く
			BattleManager.Instance.NextTurn();
		}
		else
		{
			//ゲーム開始メニューを強制表示
			if ( BattleData.IsDemoTutorial )
			{
				// A demo tutorial skips the start menu and sends ready immediately.
				RequestBattleReady();
				BattleData.NextTutorialStep();
			}
			else
			{
				// The start menu's close callback, OnCloseBattleStartMenu, is what sends ready for
				// normal battles.
				BGMPlayer.Play("battle_ready", true, 1f, 1f);
				m_StartMenu.Enable();
			}

			// 戦闘の始みチュートリアルで処理を挟む
			if((BattleData.IsFirstTutorial || BattleData.IsSecondTutorial || BattleData.IsEvent) && 
				(BattleData.IsTutorial(2000) || BattleData.IsTutorial(3000) || BattleData.IsEvent) )
			{
				// The close callback is removed while the tutorial runs, so closing the menu
				// during that time does not send ready.
				m_StartMenu.CloseFunction = null;
				//アニメーションが終わるまで操作不能
				LockInput();
				// Input stays locked until the start menu's opening animation stops playing.
				while( m_StartMenu.Animation.isPlaying )
				{
					yield return null;
				}
				UnLockInput();
				
				// 終える前提で出して次に進む
				string tutorial_name = string.Empty;
				// The first tutorial, the second tutorial and events each play a different
				// tutorial script. Events use BattleData.EventName.
				if (BattleData.IsFirstTutorial)
				{
					tutorial_name = "battle_first_start";
				}
				else if (BattleData.IsSecondTutorial)
				{
					tutorial_name = "battle_second_start";
				}
				else if (BattleData.IsEvent)
				{
					tutorial_name = BattleData.EventName;
				}

				// The tutorial is played to completion before the start button gets its tap arrow.
				TutorialManager mng = TutorialManager.Load();
				yield return StartCoroutine(mng.Play(tutorial_name));

				mng.DisplayClickArrow(m_StartMenu.startButton, TutorialTapArrow.EType.eLeft);

				// Events do not advance the tutorial step.
				if ( !BattleData.IsEvent)
				{
					BattleData.NextTutorialStep();
				}

				// Restores the close callback so that tapping start now sends ready.
				m_StartMenu.CloseFunction = OnCloseBattleStartMenu;
			}

			// During tutorials, map scrolling and pinching stay disabled here.
			if (!BattleData.isTutorial)
			{
				// ゲーム開始メニューの表示後
				BattleManager.mapControl.SetScrollEnable(true);
				BattleManager.mapControl.SetPinchEnable(true);
			}
		}
	}
	
	/// <summary>
	/// 開始音を後始末.
	/// </summary>
	private IEnumerator WaitStartSE()
	{
		// m_StartSE is set only when the start SE played in OnCloseBattleStartMenu. Otherwise the
		// battle starts without waiting.
		if(m_StartSE != null)
		{
			// Gives the start SE 0.85 seconds before the battle starts, then drops the reference.
			yield return new WaitForSeconds(0.85f);
			m_StartSE = null;
		}

		// バトル開始
		BattleManager.Instance.BattleStart(true);
	}

	/// <summary>
	/// バトルコマンド要求.
	/// </summary>
	public void NotifyRequestBattleCommand(int turn, BattleCommandData data)
	{
		// Multiplay goes through the server. Single play resolves the turn within the same call.
		if(BattleData.multiPlay)
		{
			RequestBattleRequestCommand(turn, data);
		}
		else
		{
			// AIと通信しているわけではないのでローカル内で処理
			Battle.Group enemyGroup = BattleData.GetGroup(RuntimeData.UserId) == Battle.Group.Blue ? Battle.Group.Red : Battle.Group.Blue;
			// The shared two-slot array holds the player's command at index 0 and the AI command
			// at index 1, built from the player's command. It is overwritten each turn.
			m_WorkCommandData[0] = data;
			m_WorkCommandData[1] = BattleManager.Instance.CreateAIBattleCommand(enemyGroup, data);
			BattleManager.Instance.ApplyBattleCommand(m_WorkCommandData);
		}
	}

	/// <summary>
	/// バトルターン終了.
	/// </summary>
	public void NotifyRequestTurnFinish()
	{
		// Single play has no opponent to wait for, so the next turn starts at once.
		if( BattleData.multiPlay )
		{
			RequestBattleCompleteTurn();
		}
		else
		{
			// AIと通信しているわけではないので次へ
			BattleManager.Instance.NextTurn();
		}
	}

	/// <summary>
	/// バトル結果を送信.
	/// </summary>
	public void NotifyBattleFinish(Battle.ResultType result)
	{
		// Pauses battle time as soon as the result is known.
		m_BattleResult = result;
		ChangePhase(Phase.RESULT);
		BattleTime.pause = true;

		// デモチュートリアルの場合は結果を送信しない
		if( BattleData.IsDemoTutorial )
		{
			// The demo tutorial sends no result. It marks tutorial 1000 finished and returns to
			// the Startup scene.
			AppUtil.TutorialFinish(1000, false);
			ChangeScene("Startup", null, true, true);
			return;
		}

		StartCoroutine(WaitResultCutin(result));
	}

	/// <summary>
	/// 相手退出を通知.
	/// </summary>
	public void NotifyOpponentExit(int opponentResult)
	{
		// Stops any polling phase before the retire dialog shows, so the timeout checks cannot
		// fire again.
		ChangePhase(Phase.NONE);
		BattleTime.pause = true;

		StartCoroutine(OpponentRetireProc(opponentResult));
	}

	/// <summary>
	/// 相手退出処理.
	/// </summary>
	private IEnumerator OpponentRetireProc(int opponentResult)
	{
		// Any integer that is not a defined Battle.ResultType value is treated as Lose.
		Battle.ResultType opResult = Battle.ResultType.Lose;
		if( Enum.IsDefined(typeof(Battle.ResultType), opponentResult) )
		{
			opResult = (Battle.ResultType)opponentResult;
		}
		
		string msg = string.Empty;
		// Draw has no case of its own, so it falls to the default and shows the same message as
		// Lose.
		switch(opResult)
		{
		case Battle.ResultType.Win:
			msg = TextData.GetText("Battle", 50803);
			break;
		case Battle.ResultType.Retire:
			msg = TextData.GetText("Battle", 50800);
			break;
		default:
		case Battle.ResultType.Lose:
			msg = TextData.GetText("Battle", 50801);
			break;
		}

		// タイムアウト、相手検知失敗
		m_Dialog.CloseFunction = null;
		m_Dialog.SetData(string.Empty, msg);
		m_Dialog.Open();
		
		// Waits until the dialog has fully finished closing before working out and sending a
		// result.
		while(m_Dialog.IsOpen || m_Dialog.IsClosing)
		{
			yield return null;
		}

		// Maps the opponent's result to this side's result. Lose or Retire gives Win, Draw gives
		// Draw, and Win or any other value gives Lose.
		Battle.ResultType myResult =  Battle.ResultType.Lose;
		switch(opResult)
		{
		case Battle.ResultType.Lose:
		case Battle.ResultType.Retire:
			myResult = Battle.ResultType.Win;
			break;
		case Battle.ResultType.Draw:
			myResult = Battle.ResultType.Draw;
			break;
		}
		
		// 待機を終えたので結果送信
		m_BattleResult = myResult;
		// Enters RESULT, then shows the cutin, which in turn sends the result.
		ChangePhase(Phase.RESULT);
		StartCoroutine(WaitResultCutin(m_BattleResult));
	}

	/// <summary>
	/// コンティニューを通知.
	/// </summary>
	public void NotifyContinue()
	{
		// Destroys the loss cutin before the continue request, so its close callback cannot later
		// leave the scene.
		if(null != m_ResultCutin)
		{
			Destroy(m_ResultCutin.gameObject);
			m_ResultCutin = null;
		}

		// コンティニュー処理
		RequestBattleContinue();
	}
	/// <summary>
	/// コンティニューキャンセルを通知.
	/// </summary>
	public void NotifyContinueCancel()
	{
		// Drops the cutin reference without destroying it, so ResponseBattleResult calls
		// OnCloseResultWindow directly.
		m_ResultCutin = null;

		// 結果送信
		RequestBattleResult(m_BattleResult);
	}

	/// <summary>
	/// リザルトカットインの更新待ち.
	/// </summary>
	private IEnumerator WaitResultCutin(Battle.ResultType result)
	{
		// Input is locked for the time-up sound and the cutin animation, and unlocked before the
		// continue dialog.
		LockInput();

		// When a turn limit exists and this ended the final turn's action phase, the time_up SE
		// plays through, followed by one more second. A limitTurn of 0 means there is no limit.
		if(0<BattleData.limitTurn && 
		   BattleData.currentTurn>=BattleData.limitTurn &&
		   BattleTime.currentBattleFrame>=BattleManager.actionPhaseEndFrame )
		{
			var data = SoundManager.GetSoundData("time_up", SoundType.SE);
			if(data!=null){
				var seobj = SoundPlayer.PlaySe(data.clip, data.volume, false, 128);
				while(seobj.IsPlaying){
					yield return null;
				}
				yield return new WaitForSeconds(1.0f);
			}
		}

		GameObject usePrefab = null;
		// Retire has no case, so it gets no cutin. The result is still sent below.
		switch(result)
		{
		case Battle.ResultType.Win:
			usePrefab = battleWinPrefab;
			break;
		case Battle.ResultType.Draw:
			usePrefab = battleDrawPrefab;
			break;
		case Battle.ResultType.Lose:
			usePrefab = battleLosePrefab;
			break;
		}

		// プレハブがないときは通信して終了
		GameObject go = null;
		if (null != usePrefab)
		{
			// After parenting to the UI panel, the prefab's local scale and position are copied,
			// so the cutin keeps its prefab layout.
			go = CMNUtil.InstantiatePrefub(usePrefab, usePrefab.name);
			go.transform.parent = UIPanel().transform;
			go.transform.localScale = usePrefab.transform.localScale;
			go.transform.localPosition = usePrefab.transform.localPosition;
			m_ResultCutin = go.GetComponent<CutinBattleFinish>();
		}
		else
		{
			m_ResultCutin = null;
		}

		// 負けのときはコンティニュー画面に行くので先でリクエストする
		bool continueEnable = (result == Battle.ResultType.Lose) && BattleData.enableContinue;
		// A continue is offered only for a Lose with continue enabled, and not once the turn limit
		// is reached. For example, with limitTurn 10 and currentTurn 10, the result is sent
		// immediately instead.
		if(0<BattleData.limitTurn && BattleData.limitTurn <= BattleData.currentTurn)
		{
			continueEnable = false;
		}
		// Results that offer no continue are sent now, while the cutin plays. A continuable loss
		// waits for NotifyContinue or NotifyContinueCancel.
		if (!continueEnable)
		{
			// 結果送信
			RequestBattleResult(result);
		}

		if( null != go )
		{
			SoundPlayer.StopBgm(1.5f);
			// Draw shares the lose SE and voice.
			if (result == Battle.ResultType.Win)
			{
				SEPlayer.PlayOneShot("win", 1f, 1f);
				BattleManager.Instance.PlayVoice(10316,BattleCharaVoiceList.EVoicePriority.ePhase);
			}
			else
			{
				SEPlayer.PlayOneShot("lose", 1f, 1f);
				BattleManager.Instance.PlayVoice(10318, BattleCharaVoiceList.EVoicePriority.ePhase);
			}
			// 勝敗メッセージを見せる
			BoxCollider col = go.GetComponent<BoxCollider>();
			// The collider is disabled during the animation and enabled again afterwards.
			if( null != col )
			{
				col.enabled = false;
			}
			// アニメーションさせる
			Animation anim = go.GetComponent<Animation>();
			if( null != anim )
			{
				// Blends in every state that is not yet playing, then waits on the default clip
				// only.
				foreach(AnimationState state in anim)
				{
					if( ! anim.IsPlaying(state.name) )
					{
						anim.Blend(state.name);
					}
				}
				while(anim.IsPlaying(anim.clip.name))
				{
					yield return 0;
				}
			}
			
			if( null != col )
			{
				col.enabled = true;
			}
		}

		// Input is unlocked even when there is no cutin.
		UnLockInput();

		// コンティニュー式の敗北の場合はコンティニューダイアログを表示
		if (continueEnable)
		{
			// The continue dialog is created once and reused.
			if (null == m_ContinueDialog)
			{
				go = CreateLinkPrefab("BattleContinue");
				m_ContinueDialog = go.GetComponent<BattleContinueDialogController>();
			}
			// A new background, black at 70% alpha, is created each time the dialog opens.
			m_ContinueDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f,0.0f,0.0f,0.7f));
			m_ContinueDialog.Open();
		}

		yield break;
	}

	/// <summary>
	/// ゲーム開始メニューを閉じるときの処理.
	/// </summary>
	private void OnCloseBattleStartMenu()
	{
		// Sends ready, then clears the callback so a second close cannot send it again.
		RequestBattleReady();
		m_StartMenu.CloseFunction = null;
		var data = SoundManager.GetSoundData("pve_start", SoundType.SE);
		if(data!=null){
			// The SE object is kept so WaitStartSE can wait for it before starting the battle.
			m_StartSE = SoundPlayer.PlaySe(data.clip, data.volume, false, 128);
		}
	}

	/// <summary>
	/// 勝敗結果フェード時の処理.
	/// </summary>
	private void OnCloseResultWindow()
	{
		// マルチじゃなかったら中断情報削除
		if( BattleData.multiPlay == false )
		{
			// In single play the saved resume data is deleted, so a finished battle is not resumed
			// again.
			SaveDataAccessor<SDBattleInitData>.Delete();
			SaveDataAccessor<SDBattleData>.Delete();
		}

		// Result is the default destination. Retire goes to PvpMenu or Mypage, and the first
		// tutorial goes to Title.
		string nextScene = "Result";
		var param = new AppScene.SceneParam();

		
		// Only the PvP shadow retire and the first tutorial pass a scene parameter, and only those
		// reset the cache. All other exits pass null.
		bool reset_cache = false;
		if(m_BattleResult == Battle.ResultType.Retire)
		{
			// 途中経過でリタイアの結果に飛ぶ
			if ( BattleData.currentRoom == Battle.RoomType.PvP_Shadow )
			{
				// The PvP shadow room sends a retire back to the PvP menu with the Pvp transition
				// parameter.
				nextScene = "PvpMenu";
				param = new AppScene.SceneParam(TitleScene.TransitionScene.Pvp, null);
				reset_cache = true;
			}
			else
			{
				nextScene = "Mypage";
			}
		}
		else if( BattleData.IsFirstTutorial )
		{
			// Finishing the first tutorial marks step 1020 and returns to the title in its
			// game-start mode.
			nextScene = "Title";
			param.param = new TitleScene.TitleCtrlParam() { m_TitleType = TitleTopController.EType.eGameStart };
			reset_cache = true;
			AppUtil.TutorialFinish(1020, true);
		}
		else if( BattleData.IsSecondTutorial )
		{
			// The second tutorial marks both steps 1070 and 1080 finished and still goes to
			// Result.
			AppUtil.TutorialFinish(1070, true);
			AppUtil.TutorialFinish(1080, true);
		}

		// Clears the scene history and the header's user data, and stops the tank drive SEs before
		// the scene changes.
		ClearHistory();
		var userInfo = FrontMenu.GetUserParamController();
		userInfo.SetData(null);

		BattleManager.Instance.StopAllPanzerDriveSE();
		ChangeScene(nextScene, reset_cache ? param : null, true, false);
	}

	/// <summary>
	/// エラーダイアログのクローズボタン押し時の処理（オーバライド）.
	/// </summary>
	protected override void OnCkickErrorDialogCloseButton()
	{
		// Outside the RESULT phase, only the base handling runs.
		base.OnCkickErrorDialogCloseButton();

		// リザルトを待っている場合は識別して処理を自分で決める
		if( m_CurrentPhase == Phase.RESULT )
		{
			// リザルトを送っていなかったら再送
			if(m_RequestResult == false)
			{
				// If no result has been sent yet, it is sent again with the stored result.
				RequestBattleResult(m_BattleResult);
			}
			// リザルトリクエスト済みで、戻されていたらリタイア扱いで終了
			else
			{
				// If a result was already requested, the battle is recorded as Retire and the
				// scene is left, after the cutin closes if one is showing.
				m_BattleResult = Battle.ResultType.Retire;
				if( null != m_ResultCutin )
				{
					m_ResultCutin.closeFunction = OnCloseResultWindow;
				}
				else
				{
					OnCloseResultWindow();
				}
			}
		}
	}

	/// <summary>
	/// バトルフェイズの変更.
	/// </summary>
	private void ChangePhase(Phase phase)
	{
		// Each phase change restamps the start time. This restarts the timeout, even when the
		// phase is set to the value it already has.
		m_CurrentPhase = phase;
		m_PhaseStartTime = Time.realtimeSinceStartup;
	}
}
