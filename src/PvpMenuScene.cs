// ============================================================================
//
//  PvP画面のシーン
//
// ============================================================================
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;
using LantaTec.Walker;
using LantaTec.UI;
using LantaTec.Effect2D;

//----------------------------------------------------------------------------
//	クラス定義.
//----------------------------------------------------------------------------
/// <summary>
/// PvP画面のシーン
/// </summary>
public class PvpMenuScene : AppScene
{
    // 遷移フェーズ
    public enum Phase
    {
        /// <summary>
        /// Update sends polls only in WAIT_ENTRY and WAIT_START. Each _REQUESTING value is set just
        /// before a poll goes out, so Update sends no second poll until the response handler moves
        /// the phase back to a waiting value or out of polling.
        /// </summary>
        NONE = 0,   // 通常
        WAIT_ENTRY,     // ルームエントリー人数ポーリング待ち
        WAIT_ENTRY_REQUESTING,     // ルームエントリー人数ポーリング中
        WAIT_START,     // ゲーム開始ポーリング待ち
        WAIT_START_REQUESTING,     // ルームゲーム開始ポーリング中
    }

    /// <summary>
	/// メニュー定義
	/// </summary>
	public enum EMenu
    {
        /// <summary>
        /// Values are implicit from 0 and travel as plain int menu ids through OpenMenu and
        /// m_MenuId. For example, eTop is 0, eVS is 6 and ePvdVS is 14, so inserting a member
        /// shifts every later id.
        /// </summary>
        eTop = 0,               // ＰｖＰTOP
        eSelectType,            // ルーム選択方法の選択
        eSelectNational,        // 国家選択
        eSelectPersonal,        // 個人選択
        eSelectRival,           // 対戦相手選択
        eSelectRivalPassword,   // 対戦相手選択(パスワード限定)
        eVS,                    // VS
        eLog,                   // ログ
        ePvsEntrance,           // ＰｖＳエントランス
        ePvsRank,               // ＰｖＳランキング
        ePvsRankReward,         // ＰｖＳランク報酬
        ePvsGradeReward,        // ＰｖＳグレード報酬
        ePvsConsumeMunition,    // ＰｖＳ弾数消費
        ePvsVS,                 // PvsVS
        ePvdVS,                 // PvdVS
        /// <summary>
        /// Each alias shares its value with an earlier member, for example eEntry with
        /// ePvsConsumeMunition. A switch on EMenu therefore can list only one of the two names as a
        /// case, and OpenMenu uses the ePvs names.
        /// </summary>
        eRankReward = ePvsRankReward, eGreadReward = ePvsGradeReward, eEntry = ePvsConsumeMunition, eMission = ePvsVS, ePvpSingleMenu = ePvsEntrance, // 別名
    }

    /// <summary>
    /// 制御パラメータ.
    /// </summary>
    public class PvpMenuCtrlParam : AppScene.CtrlParam
    {
        /// <summary>
        /// Sent as rule_type by both RequestPvpCreateRoom and RequestPvdCreateRoom, and written
        /// into rule_type of the rooms that CreateRoomData builds.
        /// </summary>
        public int m_CreateRoleType = 1;    // ルールタイプ(ルーム作成時に指定)※今後追加になる予定
        /// <summary>
        /// Read only by RequestPvpGetRoomList. Its default (3) differs from the create-room default
        /// (1), so listing and creating can ask for different rule types.
        /// </summary>
        public int m_RoleType = 3;			// ルールタイプ(部屋一覧取得に指定)※今後追加になる予定
        /// <summary>
        /// Sent as recruit_type by both the PvP and the PvD create-room requests.
        /// </summary>
        public int m_CreateRecruitType = 1;	// 募集タイプ(ルーム作成時に指定)
        /// <summary>
        /// Set by the PvP, PvS and PvD create-room responses and by RequestPvpEntryRoom. Read by
        /// the cancel, ready and polling requests, and copied to RuntimeData.CurrentBattleId before
        /// the scene changes to Battle. A confirmed cancel resets it to 0.
        /// </summary>
        public int m_BattleId;				// バトルID
        /// <summary>
        /// Zeroed by the PvP and PvS create responses and set from the server by the PvD create
        /// response. Sent as enemy_id by RequestPvdCreateRoom and copied to
        /// RuntimeData.DummyEnemyId only by ChangeScenePVD.
        /// </summary>
        public int m_DummyEnemyId;			// ダミー敵ID
        /// <summary>
        /// Sent with the PvP and PvD create-room requests and with the password room-list request,
        /// and passed to the VS window by OpenVS.
        /// </summary>
        public string m_Password;			// 合言葉
        /// <summary>
        /// yieldOpenVS and OpenVS use this to choose between creating and entering a room.
        /// OpenPvdVS uses it to pick the host id, and OpenTimeOutDialog uses it to choose the
        /// dialog kind. yieldOpenPvsVS sets it to ePvs after a successful PvS room creation.
        /// </summary>
        public EMode m_Mode;				// モード
        /// <summary>
        /// Sent as recruit_type only by RequestPvpGetRoomList.
        /// </summary>
        public int m_RecruitType;			// 募集タイプ(部屋一覧取得に指定)
        /// <summary>
        /// Sent as event_stage_no when a PvS room is created.
        /// </summary>
        public int m_StageNo = 1;			// ステージNo
        /// <summary>
        /// Index into m_ServerData.m_RoomList. It must stay inside that array's current length,
        /// because the VS code and the entry-polling handler index the list with it directly.
        /// </summary>
        public int m_RoomIndex;				// ルームインデックス

        /// <summary>
        /// Built in Create only when the server sent a voice entry with a resource name and the
        /// voice list loaded. Otherwise it keeps its previous value.
        /// </summary>
        public VoiceDataGroup m_TopVoice;
        /// <summary>
        /// Create sets this to true once the voice loads, and the end of every OpenMenu call sets
        /// it to false. It is therefore true only during the first OpenMenu call after loading.
        /// </summary>
        public bool m_PlayTopVoice;
    }

    /// <summary>
    /// サーバー送受信データ.
    /// </summary>
    public class PvpMenuServerData
    {
        /// <summary>
        /// The last response stored by most handlers. The VS coroutines read its isSuccess after
        /// RequestWait to decide whether to go back.
        /// </summary>
        public HttpMsgPackRequest m_Response;       // レスポンス
        /// <summary>
        /// Replaced by the room-list and password room-list responses, and by the PvP create
        /// response as a one-element array. The history response also replaces it with converted
        /// entries, or sets it to null when the history is empty.
        /// </summary>
        public BattleRoomData[] m_RoomList;         // ルームリスト
        /// <summary>
        /// Replaced by the entry, entry-polling, PvS create and PvD create responses. The VS
        /// windows pick the rival from it.
        /// </summary>
        public UserProfileData[] m_EntryUserList;   // エントリーユーザーリスト
        /// <summary>
        /// Set from the init response's setting. ResponsePvpInit also uses that setting to choose
        /// the friendly platoon.
        /// </summary>
        public FormationServerSetting m_FormationSetting;   // 編成情報
        /// <summary>
        /// Built in ResponsePvpInit with one entry per platoon number.
        /// </summary>
        public PlatoonData[] m_PlatoonList;         // 小隊リスト
        public string m_StageIcon;					// ステージアイコン
        public PvSEventData m_PvSEventData;			// イベント情報
        public PvSUserData m_PvSUserData;			// ユーザー情報
        /// <summary>
        /// Filled by ResponseEventGetRanking together with the local list below.
        /// </summary>
        public PvSUserData[] m_PvSTotalRankList;    // PvS総合ランキング
        public PvSUserData[] m_PvSLocalRankList;    // PvS地域ランキング
        /// <summary>
        /// These three pairs hold the raw server array lengths against the server's maximums.
        /// </summary>
        public NumMax m_CardNum;					// カード
        public NumMax m_PanzerNum;					// パンツァー
        public NumMax m_PartsNum;					// パーツ
        /// <summary>
        /// Set by ResponseEventInit and passed to the ranking-reward window.
        /// </summary>
        public PvSRewardData[] m_RewardRankings;    // PvSランキング報酬
        /// <summary>
        /// Stored in the reverse of the order the server sent.
        /// </summary>
        public PvSRewardData[] m_RewardGrades;      // PvSグレード報酬
        /// <summary>
        /// Passed to the munition window along with the front menu's current stamina.
        /// </summary>
        public int[] m_Costs;                       // PvS弾数
        public int[] m_Stages;                      // PvSステージ
        /// <summary>
        /// When present with a list_resource, Create loads the voice list named by it.
        /// </summary>
        public SceneVoiceData topVoiceData;
        public int stamina_vmoney_value;
        /// <summary>
        /// A value of 0 or less makes REQUEST_INTERVAL_SEC fall back to 1 second.
        /// </summary>
        public float request_interval_sec;
    }

    /// <summary>
    /// Implicit values: eHost 0, eGuest 1, ePvs 2, ePvd_Host 3, ePvd_Guest 4. OpenTimeOutDialog
    /// compares the mode as an int against eHost.
    /// </summary>
    public enum EMode
    {
        eHost = 0,  // ルーム作成のクライアント
        eGuest,     // 入室したクライアント
        ePvs,       // PvSのクライアント
        ePvd_Host,
        ePvd_Guest,
        /// <summary>
        /// eRivalSelect is the same value as eGuest, and eRivalDummy is the same value as
        /// ePvd_Guest.
        /// </summary>
        eRivalSelect = eGuest, eRivalDummy = ePvd_Guest, // 対戦相手選択からの入室(別名)
    }


    /// <summary>
    /// Written by the response handlers and by RequestPvpCancelRoomEntry, and read each frame by
    /// Update to drive polling.
    /// </summary>
    Phase m_CurrentPhase = Phase.NONE;            // 現在のフェーズ
    /// <summary>
    /// Each controller is created from its linked prefab on first open and then reused.
    /// m_CtrlSelectPerson serves both the national and the personal selection, m_CtrlSelectRival
    /// serves both rival selection and the log, and m_CtrlVS serves all three VS variants.
    /// </summary>
    PvpMenuTopController m_CtrlTop = null;										// PvPTOP
    PvpMenuSelectTypeController m_CtrlSelectType = null;								// ルーム選択方法の選択
    PvpMenuSelectPersonController m_CtrlSelectPerson = null;							// 国家・個人選択
    PvpMenuSelectRivalController m_CtrlSelectRival = null;							// 対戦相手選択
    PvpMenuVSController m_CtrlVS = null;											//ＶＳ
    PvpMenuEventEntranceController m_CtrlEventEntrance = null;						// PvSエントランス
    PvpMenuEventRankingController m_CtrlEventRanking = null;						// PvSランキング
    PvpMenuRankingRewardController m_CtrlRankingReward = null;						// PvSランキング報酬
    PvpMenuGradeRewardController m_CtrlGradeReward = null;							// PvSグレード報酬
    PvpMenuConsumeMunitionController m_CtrlConsumeMunition = null;						// PvS弾数
    PvpMenuSelectConditionController m_CtrlSelectCondition = null;						// 開催条件
    /// <summary>
    /// Holds the Time.time at which the current wait began or the last poll was sent. Update
    /// compares the time elapsed since then with REQUEST_INTERVAL_SEC.
    /// </summary>
    float m_RequestDeltaTime = 0;													// リクエストの待ち時間
    /// <summary>
    /// Poll interval in seconds. A server value of 2.5 means a poll every 2.5 seconds, while
    /// missing server data or a value of 0 gives 1 second.
    /// </summary>
    float REQUEST_INTERVAL_SEC {														// リクエストの全体時間
        get
        {
            // m_ServerData is checked for null because it is a public field that another caller
            // could replace.
            if( m_ServerData == null ||
                m_ServerData.request_interval_sec <= 0f )
            {
                return 1f;
            }
            return m_ServerData.request_interval_sec;
        }
    }

    //---- フィールド --------------------------------------------------------.
	/// <summary>
	/// ステータス制御パラメータ.
	/// </summary>
	[HideInInspector]
	public PvpMenuScene.PvpMenuCtrlParam m_SceneParam = new PvpMenuScene.PvpMenuCtrlParam();

    /// <summary>
	/// 送受信データ.
	/// </summary>
	[HideInInspector]
	public PvpMenuScene.PvpMenuServerData m_ServerData = new PvpMenuScene.PvpMenuServerData();
    /// <summary>
    /// Set after the password room list opens, and consumed by the next OpenSelectPersonal call,
    /// which then clears it.
    /// </summary>
    bool m_OpenPasswordEnable = false;			// パスワード入室画面を開くかどうか

    /// <summary>
    /// 初期化.
    /// </summary>
    protected override void Start()
    {
        // The base start runs first, because the scene parameters read below come from the base
        // class.
        base.Start();
        CMNDebug.Log("PvpMenu Start");

        // This menu id decides both which requests Create sends and which menu it finally opens.
        m_MenuId = GetSceneParamMenuId();

        // The as-cast yields null when no control parameter is stored or it has another type. A
        // fresh one is then stored back so that later reads get this same object.
        m_SceneParam = GetSceneParamCtrl() as PvpMenuScene.PvpMenuCtrlParam;

        if (m_SceneParam == null)
        {
            m_SceneParam = new PvpMenuScene.PvpMenuCtrlParam();
            SetSceneParamCtrl(m_SceneParam);
        }

        // History is recorded only when the scene was not reached by going back.
        StartCoroutine(Create(!GetSceneParamBackEnable()));
    }

    /// <summary>
    /// Sends the initial requests and waits for them, plays the menu BGM and loads the optional top
    /// voice. It then opens the menu and hides loading, so menus never open before the server data
    /// arrives.
    /// </summary>
    protected IEnumerator Create(bool historyEnable = true)
    {
        // The PvS entrance needs the event data as well. It waits for the PvP init response before
        // it sends the event init, so the two requests run one after the other.
        switch ((EMenu)m_MenuId)
        {
            default:
                // シーンが変わったのでリクエストしてデータを受け取る
                RequestPvpInit();
                break;
            case PvpMenuScene.EMenu.ePvsEntrance:
                RequestPvpInit();
              	// This inner wait makes RequestEventInit start only after the PvP init response
              	// has been handled.
              	yield return StartCoroutine(RequestWait());
                RequestEventInit();
                break;
        }

        // データを受け取るまで待つ
        yield return StartCoroutine(RequestWait());

        // ページ開放
        CMNBehaviour<AppSystem>.Instance.ShowLoading(false);

        // everyday_theme starts through FinishLoadBGM as soon as it loads. battle_ready is only
        // loaded, so that OpenMenu can later fetch it from SoundManager when a VS menu opens.
        yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));
        yield return StartCoroutine(SoundManager.yieldGetSoundData("battle_ready"   , SoundType.BGM, null));

        // The top voice is optional. With no voice data or an empty resource name, the menu opens
        // without it.
        if (m_ServerData.topVoiceData != null &&
            string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource) == false)
        {
            // The load runs on this scene's gameObject. GetLoadVoiceList then returns the loaded
            // list, or null if loading failed.
            yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(m_ServerData.topVoiceData.list_resource,
                                                                            ECharaVoiceType.eCommon,
                                                                            gameObject));
            CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();

            if (voice_list != null)
            {
                m_SceneParam.m_TopVoice = new VoiceDataGroup();

                m_SceneParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
                m_SceneParam.m_TopVoice.voice_list = voice_list;

                m_SceneParam.m_PlayTopVoice = true;
            }
        }

        // The menu opens only after the server data, the sounds and the voice are ready, and it
        // uses the history flag computed in Start.
        OpenMenu(m_MenuId, m_SceneParam, historyEnable);
        CMNBehaviour<AppSystem>.Instance.HideLoading(false);

        // AfterStart runs as its own coroutine and Create does not wait for it.
        StartCoroutine(AfterStart());
    }

    /// <summary>
    /// Callback for the everyday_theme load; the BGM plays looped at volume and pitch 1.
    /// </summary>
    void FinishLoadBGM(SoundData data)
    {
        BGMPlayer.Play(data, true, 1f, 1f);
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    public override void OpenMenu(int menuId, AppScene.CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        // The base class opens the menu first. Retry on error is then enabled, and the VS
        // coroutines switch it off again once their window has loaded.
        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
        CMNBehaviour<AppSystem>.Instance.IsErrorRetry = true;

        // Every menu uses everyday_theme except the three VS menus, which switch to battle_ready.
        var nextBgm = "everyday_theme";

        switch ((EMenu)menuId)
        {
            case PvpMenuScene.EMenu.eTop:
                AddMenu(OpenTop());
                break;
            case PvpMenuScene.EMenu.eSelectType:
                AddMenu(OpenSelectType());
                break;
            case PvpMenuScene.EMenu.eSelectNational:
                AddMenu(OpenSelectNational());
                break;
            case PvpMenuScene.EMenu.eSelectPersonal:
                AddMenu(OpenSelectPersonal());
                break;
            case PvpMenuScene.EMenu.eSelectRival:
                // Menus that need a server round trip open through coroutines. Their AddMenu runs
                // after this method has returned, so the BGM check and the flag reset below happen
                // before their window exists.
                StartCoroutine(yieldOpenSelectRival());
                break;
            case PvpMenuScene.EMenu.eSelectRivalPassword:
                StartCoroutine(yieldOpenSelectRivalPassword());
                break;
            case PvpMenuScene.EMenu.eVS:
                nextBgm = "battle_ready";
                StartCoroutine(yieldOpenVS(closeEnable));
                break;
            case PvpMenuScene.EMenu.eLog:
                StartCoroutine(yieldOpenLog());
                break;
            case PvpMenuScene.EMenu.ePvsEntrance:
                AddMenu(OpenEventEntrance());
                break;
            case PvpMenuScene.EMenu.ePvsRank:
                AddMenu(OpenEventRanking());
                break;
            case PvpMenuScene.EMenu.ePvsRankReward:
                AddMenu(OpenRankingReward());
                break;
            case PvpMenuScene.EMenu.ePvsGradeReward:
                AddMenu(OpenGradeReward());
                break;
            case PvpMenuScene.EMenu.ePvsConsumeMunition:
                AddMenu(OpeneConsumeMunition());
                break;
            case PvpMenuScene.EMenu.ePvsVS:
                nextBgm = "battle_ready";
                StartCoroutine(yieldOpenPvsVS(closeEnable));
                break;
            case PvpMenuScene.EMenu.ePvdVS:
                nextBgm = "battle_ready";
                StartCoroutine(yieldOpenPvdVS(closeEnable));
                break;
        }

        // The BGM is left alone when the wanted track is already playing. If the sound was never
        // loaded, GetData yields null and the current BGM keeps playing.
        if(!BGMPlayer.IsPlayingName(nextBgm))
        {
            SoundData soundData = SoundManager.Instance.GetData(nextBgm);
			
			if(soundData != null)
			{
				BGMPlayer.Play( soundData, true, 1.0f ,1.0f);
			}
        }
        // Cleared on every open, so the top voice flag holds only for the first menu opened after
        // loading.
        m_SceneParam.m_PlayTopVoice = false;
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    public override void OpenMenu( int menuId, bool historyEnable = true, bool closeEnable = true )
    {
        // This overload reuses the scene's own control parameters.
        OpenMenu( menuId, m_SceneParam, historyEnable, closeEnable );
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    public override void CloseMenu(AppScene.SceneParam prm)
    {
        // Adds nothing to the base behaviour; kept as an override point.
        base.CloseMenu(prm);
    }

    /// <summary>
    /// トップ開く
    /// </summary>
    WindowBase OpenTop()
    {
        // Lazy creation: if the prefab link is missing, the controller stays null, nothing opens
        // and null is returned to AddMenu.
        if (m_CtrlTop == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuTop");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlTop = obj.GetComponent<PvpMenuTopController>();
            }
        }

        if (m_CtrlTop != null)
        {
            m_CtrlTop.Open();
            // Open and SetData run on every call, so a reused window is refreshed each time it
            // opens.
            m_CtrlTop.SetData();
        }

        return m_CtrlTop;
    }

    /// <summary>
    /// ルーム選択方法の選択開く
    /// </summary>
    WindowBase OpenSelectType()
    {
        if (m_CtrlSelectType == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuSelectType");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlSelectType = obj.GetComponent<PvpMenuSelectTypeController>();
            }
        }

        if (m_CtrlSelectType != null)
        {
            m_CtrlSelectType.Open();
            m_CtrlSelectType.SetData();
        }

        return m_CtrlSelectType;
    }
    /// <summary>
    /// 国家選択開く
    /// </summary>
    WindowBase OpenSelectNational()
    {
        // Shares one controller with OpenSelectPersonal; only the two text ids passed to SetData
        // differ.
        if (m_CtrlSelectPerson == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuSelectPerson");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlSelectPerson = obj.GetComponent<PvpMenuSelectPersonController>();
            }
        }

        if (m_CtrlSelectPerson != null)
        {
            m_CtrlSelectPerson.Open();
            // Title and body text come from the PvpMenu text table.
            m_CtrlSelectPerson.SetData( TextData.GetText("PvpMenu", 180120), TextData.GetText("PvpMenu", 180130) );
        }

        return m_CtrlSelectPerson;
    }

    /// <summary>
    /// 個人選択開く
    /// </summary>
    WindowBase OpenSelectPersonal()
    {
        if (m_CtrlSelectPerson == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuSelectPerson");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlSelectPerson = obj.GetComponent<PvpMenuSelectPersonController>();
            }
        }

        if (m_CtrlSelectPerson != null)
        {
            m_CtrlSelectPerson.Open();
            m_CtrlSelectPerson.SetData( TextData.GetText("PvpMenu", 180150), TextData.GetText("PvpMenu", 180160) );
        }

        // When the password room list was opened earlier, this reopen acts as though the left
        // button had been pressed and then clears the flag, so it happens once.
        if( m_OpenPasswordEnable )
        {
            m_CtrlSelectPerson.OnClickButton_Left();    // 押してないが
            m_OpenPasswordEnable = false;
        }

        return m_CtrlSelectPerson;
    }

    /// <summary>
    /// 対戦相手選択開く
    /// </summary>
    IEnumerator yieldOpenSelectRival()
    {
        // ルームリストを友好国/友好国以外で要求
        RequestPvpGetRoomList();

        // レスポンスが帰ってくるまで待つ
        yield return StartCoroutine(RequestWait());

        // The rooms are shown in eRivalCondition mode, using whatever m_RoomList holds once the
        // wait ends.
        AddMenu(OpenSelectRival(PvpMenuUserListItem.EDispMode.eRivalCondition));
    }

    /// <summary>
    /// 対戦相手選択開く(本体)
    /// </summary>
    WindowBase OpenSelectRival(PvpMenuUserListItem.EDispMode mode)
    {
        if (m_CtrlSelectRival == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuSelectRival");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlSelectRival = obj.GetComponent<PvpMenuSelectRivalController>();
            }
        }

        if (m_CtrlSelectRival != null)
        {
            m_CtrlSelectRival.Open();
            // The controller receives the shared room list, which the caller's request has just
            // replaced.
            m_CtrlSelectRival.SetData(mode, m_ServerData.m_RoomList);
        }

        return m_CtrlSelectRival;
    }
    /// <summary>
    /// 対戦相手選択開く
    /// </summary>
    IEnumerator yieldOpenSelectRivalPassword()
    {
        // ルームリストを友好国/友好国以外で要求
        RequestPvpGetPasswordRoomList();

        // レスポンスが帰ってくるまで待つ
        yield return StartCoroutine(RequestWait());

        // The password list reuses the rival window in eRival mode. The flag set next is left for
        // the following OpenSelectPersonal call.
        AddMenu( OpenSelectRival(PvpMenuUserListItem.EDispMode.eRival) );
        m_OpenPasswordEnable = true;
    }

    /// <summary>
    /// ＶＳ開く
    /// </summary>
    IEnumerator yieldOpenVS(bool closeEnable)
    {
        // Only eHost creates a room. eGuest and every other mode fall to the default and enter the
        // room at m_RoomIndex.
        switch (m_SceneParam.m_Mode)
        {
            case PvpMenuScene.EMode.eHost:      // ルーム作成
                RequestPvpCreateRoom();
                break;
            case PvpMenuScene.EMode.eGuest:     // ルーム入室
            default:
                // The battle id comes from the selected entry, so m_RoomList and m_RoomIndex must
                // be set before this runs.
                RequestPvpEntryRoom(m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex].battle_id);
                break;
        }

        // レスポンスが帰ってくるまで待つ
        yield return StartCoroutine(RequestWait());

        // 失敗した場合
        if (m_ServerData.m_Response.isSuccess == false)
        {
            // On failure the menu goes back, and the VS window is neither built nor added.
            BackMenu(true);
            yield break;
        }

        // The window is built and filled now, but while closeEnable is true it stays inactive
        // until the textures finish.
        WindowBase vsWindow = OpenVS(closeEnable);
        // Only when closeEnable is true is the window registered as a menu. When it is false, the
        // window is filled but neither added nor hidden.
        if (closeEnable)
        {
            AddMenu(vsWindow);
        }

        yield return StartCoroutine(WaitChangeTexture());

        if (closeEnable)
        {
            // モデル読み込みが成功した場合
            CMNBehaviour<AppSystem>.Instance.IsErrorRetry = false;
            // Open runs last, once WaitChangeTexture has finished, so the window appears with its
            // textures ready.
            m_CtrlVS.Open();
        }
    }

    /// <summary>
    /// ＶＳ開く
    /// </summary>
    WindowBase OpenVS(bool closeEnable)
    {
        // m_CtrlVS is shared with the PvS and PvD windows and is created the first time any of
        // them opens.
        if (m_CtrlVS == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuVs");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlVS = obj.GetComponent<PvpMenuVSController>();
            }
        }

        if (m_CtrlVS != null)
        {
            switch (m_SceneParam.m_Mode)
            {
                case PvpMenuScene.EMode.eHost:      // ルーム作成
                    // A host has no rival yet, so the rival profile is null and the window waits
                    // in eRivalWait mode.
                    m_CtrlVS.SetData(PvpMenuVSController.EDispMode.eRivalWait, m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex], null, m_SceneParam.m_Password);
                    break;
                case PvpMenuScene.EMode.eGuest:
                default:

                    // The rival is the first entry user unless that user is the room owner. With
                    // entries [10, 20] and owner 10, index becomes 1 and picks 20; with [20, 10],
                    // index stays 0 and picks 20.
                    int index = 0;
                    if (m_ServerData.m_EntryUserList[0].user_id == m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex].owner_profile.user_id)
                    {
                        index++;
                    }

                    m_CtrlVS.SetData(PvpMenuVSController.EDispMode.eBattleStart, m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex], m_ServerData.m_EntryUserList[index], m_SceneParam.m_Password);
                    break;
            }

            if (closeEnable)
            {
                // Hidden until the caller's texture wait finishes and it calls Open.
                m_CtrlVS.gameObject.SetActive(false);
            }
        }

        return m_CtrlVS;
    }

    /// <summary>
    /// ＶＳ開く
    /// </summary>
    IEnumerator yieldOpenPvsVS(bool closeEnable)
    {
        // The PvS room is created for m_StageNo, and the response stores the battle id and entry
        // users.
        RequestPvpEventCreateRoom();
        yield return StartCoroutine(RequestWait());

        // もし失敗してたら前にもどる
        if (!m_ServerData.m_Response.isSuccess)
        {
            BackMenu(true);
            yield break;
        }

        // The mode is set to ePvs only after the room was created.
        m_SceneParam.m_Mode = PvpMenuScene.EMode.ePvs;
        WindowBase vsWindow = OpenPvsVS(closeEnable);

        if (closeEnable)
        {
            AddMenu(vsWindow);
        }

        yield return StartCoroutine(WaitChangeTexture());

        if (closeEnable)
        {
            // モデル読み込みが成功した場合
            CMNBehaviour<AppSystem>.Instance.IsErrorRetry = false;
            m_CtrlVS.Open();
        }
    }

    /// <summary>
    /// ＶＳ開く
    /// </summary>
    WindowBase OpenPvsVS(bool closeEnable)
    {
        if (m_CtrlVS == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuVs");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlVS = obj.GetComponent<PvpMenuVSController>();
            }
        }

        if (m_CtrlVS != null)
        {
            // The room is built with the current user as owner. The rival is the first entry user
            // whose id differs from the current user, and Array.Find gives null when there is
            // none.
            m_CtrlVS.SetData(PvpMenuVSController.EDispMode.eBattlePVS, CreateRoomData((int)RuntimeData.UserId), Array.Find<UserProfileData>(m_ServerData.m_EntryUserList, x => (x.user_id != RuntimeData.UserId)), string.Empty);

            if (closeEnable)
            {
                m_CtrlVS.gameObject.SetActive(false);
            }
        }

        return m_CtrlVS;
    }

    /// <summary>
    /// ＰｖＤＶＳを開く
    /// </summary>
    /// <param name="closeEnable"></param>
    /// <returns></returns>
    IEnumerator yieldOpenPvdVS(bool closeEnable)
    {
        // The request carries m_DummyEnemyId, and the response replaces it with the server's enemy
        // id.
        RequestPvdCreateRoom();
        yield return StartCoroutine(RequestWait());

        // もし失敗してたら前にもどる
        if (!m_ServerData.m_Response.isSuccess)
        {
            BackMenu(true);
            yield break;
        }
        
        WindowBase vsWindow = OpenPvdVS(closeEnable);

        if (closeEnable)
        {
            AddMenu(vsWindow);
        }

        yield return StartCoroutine(WaitChangeTexture());

        if (closeEnable)
        {
            // モデル読み込みが成功した場合
            CMNBehaviour<AppSystem>.Instance.IsErrorRetry = false;
            m_CtrlVS.Open();
        }
    }

    /// <summary>
    /// PvD開いて
    /// </summary>
    /// <param name="closeEnable"></param>
    /// <returns></returns>
    WindowBase OpenPvdVS(bool closeEnable)
    {
        if (m_CtrlVS == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuVs");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlVS = obj.GetComponent<PvpMenuVSController>();
            }
        }

        if (m_CtrlVS != null)
        {
            // A PvD host owns the room with its own id, and any other mode uses owner id 0. For a
            // guest, the owner profile is looked up for id 0 and the rival is the first entry
            // whose id is not 0.
            var host_user_id = m_SceneParam.m_Mode == PvpMenuScene.EMode.ePvd_Host ? (int)RuntimeData.UserId : 0;
            m_CtrlVS.SetData(PvpMenuVSController.EDispMode.eBattlePVD, CreateRoomData(host_user_id), Array.Find<UserProfileData>(m_ServerData.m_EntryUserList, x => (x.user_id != host_user_id)), string.Empty);

            if (closeEnable)
            {
                m_CtrlVS.gameObject.SetActive(false);
            }
        }

        return m_CtrlVS;
    }

    /// <summary>
    /// 戦歴開く
    /// </summary>
    IEnumerator yieldOpenLog()
    {
        // ルームリストを要求
        RequestPvpGetHistory();

        // レスポンス待ち
        yield return StartCoroutine(RequestWait());

        // The history request has replaced m_RoomList by the time the log window opens.
        AddMenu(OpenLog());
    }

    /// <summary>
    /// 戦歴対象者一覧開く(本体)
    /// </summary>
    WindowBase OpenLog()
    {
        // The log reuses the rival-selection controller in eLog mode, and the room list may be
        // null when the history is empty.
        if (m_CtrlSelectRival == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuSelectRival");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlSelectRival = obj.GetComponent<PvpMenuSelectRivalController>();
            }
        }

        if (m_CtrlSelectRival != null)
        {
            m_CtrlSelectRival.Open();
            m_CtrlSelectRival.SetData(PvpMenuUserListItem.EDispMode.eLog, m_ServerData.m_RoomList);
        }

        return m_CtrlSelectRival;
    }

    /// <summary>
    /// Builds a room record with room_type 4 for the PvS and PvD VS windows. owner_profile is the
    /// entry user with the given id, or null when no entry matches.
    /// </summary>
    public BattleRoomData CreateRoomData( int owner_user_id )
    {
        return new BattleRoomData()
        {
            room_type = 4,
            rule_type = m_SceneParam.m_CreateRoleType,
            owner_profile = Array.Find(m_ServerData.m_EntryUserList, x => x.user_id == owner_user_id),
            owner_user_id = owner_user_id
        };
    }

    /// <summary>
    /// 開催条件を開く
    /// </summary>
    public WindowBase OpenSelectCondition(string text, PvpMenuSelectConditionController.EType type, System.Action clickFunc)
    {
        // Callers pass a click callback, which SetData hands to the window.
        if (m_CtrlSelectCondition == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuWindowSelectCondition");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlSelectCondition = obj.GetComponent<PvpMenuSelectConditionController>();
            }
        }

        if (m_CtrlSelectCondition != null)
        {
            // A half-transparent black background is created under the window's parent each time
            // the window opens.
            m_CtrlSelectCondition.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), m_CtrlSelectCondition.transform.parent.gameObject);
            m_CtrlSelectCondition.Open();
            m_CtrlSelectCondition.SetData(text, type, clickFunc);
        }

        return m_CtrlSelectCondition;
    }

    /// <summary>
    /// PvSエントランスを開く
    /// </summary>
    WindowBase OpenEventEntrance()
    {
        if (m_CtrlEventEntrance == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuEventEntrance");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlEventEntrance = obj.GetComponent<PvpMenuEventEntranceController>();
            }
        }

        if (m_CtrlEventEntrance != null)
        {
            m_CtrlEventEntrance.Open();
            m_CtrlEventEntrance.SetData();
        }

        return m_CtrlEventEntrance;
    }

    /// <summary>
    /// PvSランキングを開く
    /// </summary>
    WindowBase OpenEventRanking()
    {
        if (m_CtrlEventRanking == null)
        {
            // The ranking controller is made from the PvpMenuRankingAround prefab.
            LinkPrefab prefab = GetLinkPrefab("PvpMenuRankingAround");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlEventRanking = obj.GetComponent<PvpMenuEventRankingController>();
            }
        }

        if (m_CtrlEventRanking != null)
        {
            m_CtrlEventRanking.Open();
            m_CtrlEventRanking.SetData();
        }

        return m_CtrlEventRanking;
    }

    /// <summary>
    /// PvSランキング報酬を開く
    /// </summary>
    WindowBase OpenRankingReward()
    {
        if (m_CtrlRankingReward == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuRankingReward");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlRankingReward = obj.GetComponent<PvpMenuRankingRewardController>();
            }
        }

        if (m_CtrlRankingReward != null)
        {
            // Reached only through OpenMenu with ePvsRankReward; rewards and position come from
            // the event init data.
            m_CtrlRankingReward.Open();
            // Both reward windows read the user's standing from the event data, so RequestEventInit
            // must have succeeded before they open.
            m_CtrlRankingReward.SetData(m_ServerData.m_RewardRankings, m_ServerData.m_PvSUserData.ranking_position);
        }

        return m_CtrlRankingReward;
    }

    /// <summary>
    /// PvSグレード報酬を開く
    /// </summary>
    WindowBase OpenGradeReward()
    {
        if (m_CtrlGradeReward == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuGradeReward");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlGradeReward = obj.GetComponent<PvpMenuGradeRewardController>();
            }
        }

        if (m_CtrlGradeReward != null)
        {
            m_CtrlGradeReward.Open();
            // The grade window gets the reversed grade list and the user's point total.
            m_CtrlGradeReward.SetData(m_ServerData.m_RewardGrades, m_ServerData.m_PvSUserData.point);
        }

        return m_CtrlGradeReward;
    }

    /// <summary>
    /// PvS弾数を開く
    /// </summary>
    WindowBase OpeneConsumeMunition()
    {
        if (m_CtrlConsumeMunition == null)
        {
            LinkPrefab prefab = GetLinkPrefab("PvpMenuConsumeMunition");
            if (prefab != null)
            {
                GameObject obj = prefab.Create();
                m_CtrlConsumeMunition = obj.GetComponent<PvpMenuConsumeMunitionController>();
            }
        }

        if (m_CtrlConsumeMunition != null)
        {
            m_CtrlConsumeMunition.Open();
            // フロントのスタミナを持ってくる
            UserParamData paramData = FrontMenu.GetUserParam();
            // The current and maximum stamina are read from the front menu at open time, not from
            // server data.
            m_CtrlConsumeMunition.SetData(m_ServerData.m_Costs, paramData.stamina, paramData.stamina_max, m_ServerData.stamina_vmoney_value);
        }

        return m_CtrlConsumeMunition;
    }

    /// <summary>
    /// Every button on the waiting dialog cancels the room entry, because the button index is
    /// ignored.
    /// </summary>
    void OnClickDialogButton_WaitEntry(int button)
    {
        RequestPvpCancelRoomEntry();
    }

    /// <summary>
    /// The base update runs first. Polling then runs only in the two waiting phases.
    /// </summary>
    public override void Update()
    {
        base.Update();

        switch (m_CurrentPhase)
        {
            case Phase.WAIT_ENTRY:
                // With an interval of 1 s and a wait that began at Time.time 10.0, the first frame
                // at or after 11.0 sends the poll and records 11.0.
                if ((Time.time - m_RequestDeltaTime) >= REQUEST_INTERVAL_SEC)
                {
                    m_RequestDeltaTime = Time.time;
                    // The phase changes before the request is sent, so later frames skip polling
                    // until the response resets it.
                    m_CurrentPhase = Phase.WAIT_ENTRY_REQUESTING;
                    RequestPvpWaitRoomEntryPolling();
                }
                break;
            case Phase.WAIT_START:
                if ((Time.time - m_RequestDeltaTime) >= REQUEST_INTERVAL_SEC)
                {
                    m_RequestDeltaTime = Time.time;
                    m_CurrentPhase = Phase.WAIT_START_REQUESTING;
                    RequestPvpWaitRoomReadyPolling();
                }
                break;
        }
    }

    /// <summary>
    /// A PvS battle has no dummy enemy, so DummyEnemyId is zeroed before the scene changes.
    /// </summary>
    public void ChangeScenePVS()
    {
        UnLockAllVoiceInfo();

        RuntimeData.CurrentBattleId = m_SceneParam.m_BattleId;
        RuntimeData.DummyEnemyId = 0;
        ChangeScene("Battle");
    }
    /// <summary>
    /// A PvD battle carries the enemy id returned by the PvD create response.
    /// </summary>
    public void ChangeScenePVD()
    {
        UnLockAllVoiceInfo();

        RuntimeData.CurrentBattleId = m_SceneParam.m_BattleId;
        RuntimeData.DummyEnemyId = m_SceneParam.m_DummyEnemyId;
        ChangeScene("Battle");
    }

    /// <summary>
    /// The message id is chosen from the current phase. Either entry phase gives 180600, and NONE
    /// or either start phase gives 180601.
    /// </summary>
    public void OpenTimeOutDialog()
    {
        int addMessageId = (m_CurrentPhase == Phase.WAIT_ENTRY || m_CurrentPhase == Phase.WAIT_ENTRY_REQUESTING) ? 180600 : 180601;

        // A host gets a yes/no choice. Any other mode gets an OK dialog, and both dialogs use the
        // same callback.
        if ((int)m_SceneParam.m_Mode == (int)EMode.eHost)
        {
            m_DialogYesNo = OpenDialogYesNo(m_DialogYesNo, TextData.GetText("PvpMenu", addMessageId), TextData.GetText("PvpMenu", 180610), OnClickButtonTimeOunt);
        }
        else
        {
            m_DialogOk = OpenDialogOk(m_DialogOk, TextData.GetText("PvpMenu", addMessageId), TextData.GetText("PvpMenu", 180611), OnClickButtonTimeOunt);
        }

    }

    /// <summary>
    /// A result of 1 opens room-type selection with back and history enabled. Any other value
    /// reopens the VS menu with both history and close disabled.
    /// </summary>
    void OnClickButtonTimeOunt(int result)
    {
        if (result == 1)
        {
            OpenMenuAnimWait((int)EMenu.eSelectType, isBackEnable: true, isHistoryEnable: true);
        }
        else
        {
            OpenMenuAnimWait((int)EMenu.eVS, false, false);
        }
    }

    /// <summary>
    /// Closes the current menu and clears the history before going back, so the step back does not
    /// return into the cleared entries.
    /// </summary>
    public void Back2Menu()
    {
        CloseMenu(GetMenuSceneParam());
        DeleteHistory();
        BackMenu(false);
    }

    /// <summary>
    /// A dialog that was passed in is reused. Otherwise a new large yes/no dialog is created under
    /// the UI camera's Panel child, or with no parent when there is no camera.
    /// </summary>
    public AppDialog OpenDialogYesNo(AppDialog dialog, string title, string mess, Action<int> func)
    {
        if (dialog == null)
        {
            Camera cam = SceneBase.Instance.UICamera();
            dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
        }

        dialog.SetData(title, mess, null);
        dialog.ButtonFunction = func;
        dialog.Open();

        return dialog;
    }

    public AppDialog OpenDialogOk(AppDialog dialog, string title, string mess, Action<int> func)
    {
        // Same creation path as OpenDialogYesNo but with an OK-type dialog. The caller stores the
        // returned instance so it can be reused.
        if (dialog == null)
        {
            Camera cam = SceneBase.Instance.UICamera();
            dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
        }

        dialog.SetData(title, mess, null);
        // The OK button label comes from the System text table.
        dialog.SetButtonText(TextData.GetText("System", 10100));
        dialog.ButtonFunction = func;
        dialog.Open();

        return dialog;
    }


    /// <summary>
    /// Dialogs are cached here after their first creation and passed back in to be reused.
    /// </summary>
    AppDialog m_DialogYesNo = null;		// ルーム作成待ちダイアログ
    AppDialog m_DialogOk = null;		// ルーム入室待ちダイアログ
    AppDialog m_RankingDisable = null;	// ランキング集計中ダイアログ

    /// <summary>
    /// ルーム作成
    /// </summary>
    void RequestPvpCreateRoom()
    {
        // Each Request method in this scene raises m_requestCheck before sending. The matching
        // Response handler lowers it at its end, whether or not the call succeeded. The coroutines
        // yield RequestWait right after these calls, so the increment and decrement must stay
        // paired one for one.
        m_requestCheck++;

        var reqData = new RequestData_PvPCreateRoom();
        reqData.rule_type = m_SceneParam.m_CreateRoleType;
        reqData.recruit_type = m_SceneParam.m_CreateRecruitType;
        reqData.password = m_SceneParam.m_Password;

        HttpRequestManager.Request(HttpRequestDefine.PVP_CREATE_ROOM, reqData, ResponsePvpCreateRoom);
    }

    /// <summary>
    /// ルーム作成応答.
    /// </summary>
    void ResponsePvpCreateRoom(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPCreateRoom _data = response.GetResponseData<ResponseData_PvPCreateRoom>();

            // The room list is replaced by the one new room and the index set to 0, so OpenVS and
            // entry polling find it.
            m_ServerData.m_RoomList = new BattleRoomData[] { _data.room_data };
            m_SceneParam.m_RoomIndex = 0;
            m_SceneParam.m_BattleId = _data.room_data.battle_id;
            m_SceneParam.m_DummyEnemyId = 0;

            CMNDebug.Log("create room. battle_id=" + m_SceneParam.m_BattleId);

            // Entry polling starts here, with its timer set to now so the first poll waits one
            // full interval.
            m_CurrentPhase = Phase.WAIT_ENTRY;
            m_RequestDeltaTime = Time.time;
        }

        // The response is stored whether it failed or not, because yieldOpenVS checks it.
        m_ServerData.m_Response = response;

        m_requestCheck--;
    }

    /// <summary>
    /// ルーム作成キャンセル
    /// </summary>
    public void RequestPvpCancelRoomEntry()
    {
        m_requestCheck++;

        // Polling stops as soon as the cancel request is sent, before any answer arrives.
        m_CurrentPhase = Phase.NONE;

        var reqData = new RequestData_PvPCancelRoomEntry();
        reqData.battle_id = m_SceneParam.m_BattleId;

        HttpRequestManager.Request(HttpRequestDefine.PVP_CANCEL_ROOM_ENTRY, reqData, ResponsePvpCancelRoomEntry);
    }

    /// <summary>
    /// ルーム作成キャンセル応答.
    /// </summary>
    void ResponsePvpCancelRoomEntry(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPCancelRoomEntry _data = response.GetResponseData<ResponseData_PvPCancelRoomEntry>();

            CMNDebug.Log("cancel room entry. battle_id=" + m_SceneParam.m_BattleId);

            // The battle id is cleared only when the server confirms the cancel, and is kept
            // otherwise.
            if (_data.is_canceled)
            {
                m_SceneParam.m_BattleId = 0;
                m_CurrentPhase = Phase.NONE;
            }
        }

        m_ServerData.m_Response = response;

        m_requestCheck--;
    }

    /// <summary>
    /// ルーム入室
    /// </summary>
    void RequestPvpEntryRoom(int battleId)
    {
        m_requestCheck++;


        // The battle id is stored before the request, so it is set even when entry fails.
        m_SceneParam.m_BattleId = battleId;

        var reqData = new RequestData_PvPEntryRoom();
        reqData.battle_id = battleId;

        HttpRequestManager.Request(HttpRequestDefine.PVP_ENTRY_ROOM, reqData, ResponsePvpEntryRoom);
    }

    /// <summary>
    /// ルーム入室応答.
    /// </summary>
    void ResponsePvpEntryRoom(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPEntryRoom _data = response.GetResponseData<ResponseData_PvPEntryRoom>();

            // The entry list returned here is what OpenVS uses to pick the rival.
            m_ServerData.m_EntryUserList = _data.entry_users;

            CMNDebug.Log("entry room. battle_id=" + m_SceneParam.m_BattleId);

        }

        m_ServerData.m_Response = response;

        m_requestCheck--;
    }

    /// <summary>
    /// ルーム準備完了
    /// </summary>
    public void RequestPvpReadyRoom()
    {
        m_requestCheck++;

        var reqData = new RequestData_PvPReadyRoom();
        reqData.battle_id = m_SceneParam.m_BattleId;

        HttpRequestManager.Request(HttpRequestDefine.PVP_READY_ROOM, reqData, ResponsePvpReadyRoom);
    }

    /// <summary>
    /// ルーム準備完了応答.
    /// </summary>
    void ResponsePvpReadyRoom(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            CMNDebug.Log("ready room. battle_id=" + m_SceneParam.m_BattleId);

            // Only a successful ready starts the start polling, timed from this moment.
            m_CurrentPhase = Phase.WAIT_START;
            m_RequestDeltaTime = Time.time;
        }

        m_ServerData.m_Response = response;

        m_requestCheck--;
    }

    /// <summary>
    /// ルーム入室待ち通信ポーリング
    /// </summary>
    void RequestPvpWaitRoomEntryPolling()
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;

        var reqData = new RequestData_PvPWaitRoomEntryPolling();
        reqData.battle_id = m_SceneParam.m_BattleId;

        HttpRequestManager.Request(HttpRequestDefine.PVP_WAIT_ROOM_ENTRY_POLLING, reqData, ResponsePvpWaitRoomEntryPolling);
    }


    /// <summary>
    /// ルーム入室待ち通信ポーリング応答.
    /// </summary>
    void ResponsePvpWaitRoomEntryPolling(HttpMsgPackRequest response)
    {
        // On failure the phase stays at WAIT_ENTRY_REQUESTING, so Update sends no more entry
        // polls.
        if (response.isSuccess)
        {
            ResponseData_PvPWaitRoomEntryPolling _data = response.GetResponseData<ResponseData_PvPWaitRoomEntryPolling>();

            m_ServerData.m_EntryUserList = _data.entry_users;

            // ゲーム開始の同期が取れた場合
            if (_data.is_gather_member)
            {
                // vsならば
                if (m_MenuId == (int)PvpMenuScene.EMenu.eVS)
                {
                    // Same rival choice as in OpenVS: skip the first entry when it is the room
                    // owner. After a gathered result the phase stays at requesting, which ends
                    // entry polling.
                    int index = 0;
                    if (m_ServerData.m_EntryUserList[0].user_id == m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex].owner_profile.user_id)
                    {
                        index++;
                    }
                    m_CtrlVS.SetData(PvpMenuVSController.EDispMode.eBattleStart, m_ServerData.m_RoomList[m_SceneParam.m_RoomIndex], m_ServerData.m_EntryUserList[index], m_SceneParam.m_Password);
                }

            }
            else
            {
                // 続行
                m_CurrentPhase = Phase.WAIT_ENTRY;
            }
        }

        m_requestCheck--;
    }

    /// <summary>
    /// ルームゲーム開始待ち　通信ポーリング
    /// </summary>
    void RequestPvpWaitRoomReadyPolling()
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;

        var reqData = new RequestData_PvPWaitRoomReadyPolling();
        reqData.battle_id = m_SceneParam.m_BattleId;

        HttpRequestManager.Request(HttpRequestDefine.PVP_WAIT_ROOM_READY_POLLING, reqData, ResponsePvpWaitRoomReadyPolling);
    }


    /// <summary>
    /// ルームゲーム開始待ち 通信ポーリング応答.
    /// </summary>
    void ResponsePvpWaitRoomReadyPolling(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPWaitRoomReadyPolling _data = response.GetResponseData<ResponseData_PvPWaitRoomReadyPolling>();

            // is_start is checked before is_breakup, so a response with both set starts the
            // battle.
            if (_data.is_start)
            {
                CMNDebug.Log("start battle!! battle_id=" + m_SceneParam.m_BattleId);
                UnLockAllVoiceInfo();

                RuntimeData.CurrentBattleId = m_SceneParam.m_BattleId;
                RuntimeData.DummyEnemyId = 0;
                ChangeScene("Battle");
            }
            else if (_data.is_breakup)
            {
                CMNDebug.Log("is_breakup");

                // The phase is set to NONE before the dialog opens, so OpenTimeOutDialog sees NONE
                // here and picks message 180601.
                m_CurrentPhase = Phase.NONE;

                OpenTimeOutDialog();
            }
            else
            {
                // Not started and not broken up, so start polling goes on.
                m_CurrentPhase = Phase.WAIT_START;
            }
        }

        m_requestCheck--;
    }

    /// <summary>
    /// ルームリスト取得
    /// </summary>
    void RequestPvpGetRoomList()
    {
        m_requestCheck++;

        var reqData = new RequestData_PvPGetRoomList();
        // Listing uses the list-side types m_RecruitType and m_RoleType, not the create-side ones.
        reqData.recruit_type = m_SceneParam.m_RecruitType;
        reqData.rule_type = m_SceneParam.m_RoleType;

        HttpRequestManager.Request(HttpRequestDefine.PVP_GET_ROOM_LIST, reqData, ResponsePvpGetRoomList);
    }

    /// <summary>
    /// ルームリスト取得応答.
    /// </summary>
    void ResponsePvpGetRoomList(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPGetRoomList _data = response.GetResponseData<ResponseData_PvPGetRoomList>();

            m_ServerData.m_RoomList = _data.room_list;
        }

        m_ServerData.m_Response = response;

        m_requestCheck--;
    }

    /// <summary>
    /// パスワードルームリスト取得
    /// </summary>
    void RequestPvpGetPasswordRoomList()
    {
        m_requestCheck++;

        var reqData = new RequestData_PvPGetPasswordRoomList();
        // This request sends only the password; recruit and rule types are not part of it.
        reqData.password = m_SceneParam.m_Password;	// パスワード渡す

        HttpRequestManager.Request(HttpRequestDefine.PVP_GET_PASSWORD_ROOM_LIST, reqData, ResponsePvpGetPasswordRoomList);
    }

    /// <summary>
    /// パスワードルームリスト取得応答.
    /// </summary>
    void ResponsePvpGetPasswordRoomList(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPGetRoomList _data = response.GetResponseData<ResponseData_PvPGetRoomList>();

            m_ServerData.m_RoomList = _data.room_list;
        }

        m_ServerData.m_Response = response;

        m_requestCheck--;
    }


    /// <summary>
    /// PvP戦歴取得要求.
    /// </summary>
    void RequestPvpGetHistory()
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;

        // This request carries no body.
        HttpRequestManager.Request(HttpRequestDefine.PVP_GET_HISTORY, null, ResponsePvpGetHistory);
    }

    /// <summary>
    /// PvP戦歴取得の応答.
    /// </summary>
    void ResponsePvpGetHistory(HttpMsgPackRequest response)
    {
        if(response.isSuccess)
        {
            ResponseData_PvPGetHistory _data = response.GetResponseData<ResponseData_PvPGetHistory>();

            // An empty history sets the room list to null rather than to an empty array. Each
            // entry is copied into a new BattleRoomData so the log window can take it like a room
            // list.
            if( _data.history_list.Length > 0 )
            {
                m_ServerData.m_RoomList = new BattleRoomData[ _data.history_list.Length ];

                for(int i = 0; i < _data.history_list.Length; i++ )
                {
                    m_ServerData.m_RoomList[ i ] = new BattleRoomData();
                    m_ServerData.m_RoomList[ i ].CopyData( _data.history_list[ i ] );
                }
            }
            else
            {
                m_ServerData.m_RoomList = null;
            }
        }

        m_ServerData.m_Response = response;

        // 通信終了したのでエラーになっても戻れるようチェック
        m_requestCheck--;
    }

    /// <summary>
    /// PVPの初期情報取得
    /// </summary>
    void RequestPvpInit()
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;

        HttpRequestManager.Request(HttpRequestDefine.PVP_INIT, null, ResponsePvpInit);
    }

    /// <summary>
    /// PVPの初期情報取得応答.
    /// </summary>
    void ResponsePvpInit(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPInit _data = response.GetResponseData<ResponseData_PvPInit>();

            m_ServerData.m_FormationSetting = _data.setting;

            // Each dictionary is keyed by id, and the first record with a given id is kept while
            // later duplicates are skipped.
            Dictionary<int, PlatoonData> platoonDatas = new Dictionary<int, PlatoonData>();
            Dictionary<int, PanzerPartsData> partsDatas = new Dictionary<int, PanzerPartsData>();
            Dictionary<int, PanzerData> panzerDatas = new Dictionary<int, PanzerData>();
            Dictionary<int, CharaData> charaDatas = new Dictionary<int, CharaData>();

            foreach (PanzerPartsData i in _data.partsData)
            {
                if (!partsDatas.ContainsKey(i.parts_id))
                {
                    partsDatas.Add(i.parts_id, i);
                }
            }
            foreach (PanzerData i in _data.panzerData)
            {
                if (!panzerDatas.ContainsKey(i.tank_id))
                {
                    // Init runs before the parts are attached. Each part found by its weapon,
                    // armor or drive id is linked to the tank and marked as equipped by that
                    // tank's id.
                    i.Init();
                    if (partsDatas.ContainsKey(i.parts_id_weapon))
                    {
                        i.parts_weapon = partsDatas[i.parts_id_weapon];
                        partsDatas[i.parts_id_weapon].Equip(i.tank_id);
                    }
                    if (partsDatas.ContainsKey(i.parts_id_armor))
                    {
                        i.parts_armor = partsDatas[i.parts_id_armor];
                        partsDatas[i.parts_id_armor].Equip(i.tank_id);
                    }
                    if (partsDatas.ContainsKey(i.parts_id_drive))
                    {
                        i.parts_drive = partsDatas[i.parts_id_drive];
                        partsDatas[i.parts_id_drive].Equip(i.tank_id);
                    }

                    // A tank is added after its parts are linked, so the arrays below hold fully
                    // linked tanks.
                    panzerDatas.Add(i.tank_id, i);
                }
            }
            foreach (CharaData i in _data.charaData)
            {
                if (!charaDatas.ContainsKey(i.card_id))
                {
                    charaDatas.Add(i.card_id, i);
                }
            }

            // Only the deduplicated tanks and characters are passed to each platoon's Convert.
            PanzerData[] panzers = new PanzerData[panzerDatas.Count];
            panzerDatas.Values.CopyTo(panzers, 0);

            CharaData[] charas = new CharaData[charaDatas.Count];
            charaDatas.Values.CopyTo(charas, 0);

            foreach (PlatoonServerData i in _data.platoonData)
            {
                if (!platoonDatas.ContainsKey(i.platoon_no))
                {
                    PlatoonData item = new PlatoonData(i.platoon_no);
                    item.Convert(i, panzers, charas);
                    // With a server setting, only the platoon numbered friend_platoon_no is
                    // friendly. Without one, platoon 1 is friendly by default.
                    if (_data.setting != null)
                    {
                        item.FriendlyForces = item.No == _data.setting.friend_platoon_no;
                    }
                    else
                    {
                        if (item.No == 1)
                        {
                            item.FriendlyForces = true;
                        }
                    }

                    platoonDatas.Add(item.No, item);
                }
            }

            // The platoon list holds one platoon per platoon number, in dictionary value order.
            m_ServerData.m_PlatoonList = new PlatoonData[platoonDatas.Count];

            platoonDatas.Values.CopyTo(m_ServerData.m_PlatoonList, 0);

            m_ServerData.m_StageIcon = _data.topographical_icon;

            // The counts come from the raw server arrays, before duplicates are removed. The
            // panzer count is taken from the panzer data length.
            m_ServerData.m_CardNum = new NumMax(_data.charaData.Length, _data.card_num_max);

            m_ServerData.m_PanzerNum = new NumMax(_data.panzerData.Length, _data.tank_num_max);

            m_ServerData.m_PartsNum = new NumMax(_data.partsData.Length, _data.parts_num_max);

            m_ServerData.m_PvSEventData = _data.eventData;
            // Each schedule entry is initialised here, and a null event or schedule is skipped.
            if (_data.eventData != null && _data.eventData.schedule != null)
            {
                foreach(var item in _data.eventData.schedule)
                {
                    item.Init();
                }
            }

            m_ServerData.stamina_vmoney_value = _data.stamina_vmoney_value;
            // This value feeds REQUEST_INTERVAL_SEC for all polling that follows.
            m_ServerData.request_interval_sec = _data.request_interval_sec;

            // Create reads this voice entry to load the top voice.
            m_ServerData.topVoiceData = _data.voice;
        }

        m_ServerData.m_Response = response;

        // 通信終了したのでエラーになっても戻れるようチェック
        m_requestCheck--;
    }

    /// <summary>
    /// フレンドリクエスト送信.
    /// </summary>
    public void RequestFriendSendRequest(int userId, string friendName)
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;

        RequestData_FriendSendRequest reqData = new RequestData_FriendSendRequest();
        // Only the target user id is sent.
        reqData.target_user_id = userId;

        // 完了ダイアログに相手の名前だけ差し込みたい
        AppSystemDialog dialog = CMNBehaviour<AppSystem>.Instance.SystemDialog;
        // The friend's name is set as the text argument for the system dialog before the request
        // is sent.
        if (dialog != null)
        {
            dialog.SetTextArgs(new string[]{friendName});
        }

        HttpRequestManager.Request(HttpRequestDefine.FRIEND_SEND_REQUEST, reqData, ResponseFriendSendRequest);
    }

    /// <summary>
    /// フレンドリクエスト送信の応答.
    /// </summary>
    private void ResponseFriendSendRequest(HttpMsgPackRequest response)
    {
        // Success needs no extra handling here; only the response is stored.
        if (response.isSuccess)
        {
        }

        m_ServerData.m_Response = response;

        // 通信終了したのでエラーになっても戻れるようチェック
        m_requestCheck--;
    }

    #region PVS
    /// <summary>
    /// イベントの初期取得
    /// </summary>
    public void RequestEventInit()
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;

        HttpRequestManager.Request(HttpRequestDefine.PVP_EVENT_INIT, null, ResponseEventInit);
    }

    /// <summary>
    /// イベントの初期化の結果
    /// </summary>
    void ResponseEventInit(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPEventInit _data = response.GetResponseData<ResponseData_PvPEventInit>();

            // The user data fills both reward windows: position for the ranking rewards, points
            // for the grade rewards.
            m_ServerData.m_PvSUserData = _data.userData;
            m_ServerData.m_RewardRankings = _data.rewardRankings;
            // The server's grade array is reversed in place before it is stored.
            Array.Reverse(_data.rewardGrades);
            m_ServerData.m_RewardGrades = _data.rewardGrades;
            m_ServerData.m_Costs = _data.costs;
            m_ServerData.m_Stages = _data.stage_no;
        }

        // 通信終了したのでエラーになっても戻れるようチェック
        m_requestCheck--;
    }

    /// <summary>
    /// ランキングをリクエスト
    /// </summary>
    public void RequestEventGetRanking()
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;

        HttpRequestManager.Request(HttpRequestDefine.PVP_EVENT_GET_RANKING, null, ResponseEventGetRanking);
    }

    /// <summary>
    /// ランキングの結果
    /// </summary>
    void ResponseEventGetRanking(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPEventGetRankingList _data = response.GetResponseData<ResponseData_PvPEventGetRankingList>();
            m_ServerData.m_PvSTotalRankList = _data.tatalRankingList;
            m_ServerData.m_PvSLocalRankList = _data.localRankingList;

            // When ranking is not being counted, the ranking menu opens straight from this
            // response. Otherwise a notice dialog opens instead.
            if (!_data.under_calculation)
            {
                OpenMenu((int)EMenu.ePvsRank, closeEnable: true);
            }
            else
            {
                String title = TextData.GetText("PvPMenu", 181330);
                String mess = TextData.GetText("PvPMenu", 181331);
                String button = TextData.GetText("PvPMenu", 18132);

                // This dialog uses the front camera's Panel, not the UI camera that the other
                // dialogs use.
                Camera cam = SceneBase.Instance.FrontCamera();
                // Created once and reused for later notices.
                if (m_RankingDisable == null)
                {
                    m_RankingDisable = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
                }

                m_RankingDisable.SetData(title, mess, null);
                m_RankingDisable.SetButtonText(button);
                m_RankingDisable.Open();
            }
        }

        // 通信終了したのでエラーになっても戻れるようチェック
        m_requestCheck--;
    }

    /// <summary>
    /// PvSルーム作成
    /// </summary>
    void RequestPvpEventCreateRoom()
    {
        m_requestCheck++;

        var reqData = new RequestData_PvPEventCreateRoom();  
        // The stage number is the only request field.
        reqData.event_stage_no = m_SceneParam.m_StageNo;

        HttpRequestManager.Request(HttpRequestDefine.PVP_EVENT_CREATE_ROOM, reqData, ResponsePvpEventCreateRoom);
    }

    /// <summary>
    /// PvSルーム作成応答.
    /// </summary>
    void ResponsePvpEventCreateRoom(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvPEventCreateRoom _data = response.GetResponseData<ResponseData_PvPEventCreateRoom>();

            // The PvS create response gives both the battle id and the entry users, which
            // OpenPvsVS uses to find the rival.
            m_SceneParam.m_BattleId = _data.battle_id;
            m_SceneParam.m_DummyEnemyId = 0;
            m_ServerData.m_EntryUserList = _data.entry_users;

            CMNDebug.Log("create room. battle_id=" + m_SceneParam.m_BattleId);
        }

        m_ServerData.m_Response = response;

        m_requestCheck--;
    }

    /// <summary>
    /// PvS弾薬を使用したのでフロントのスタミナ回復
    /// </summary>
    public void RecoverStaminaRequest()
    {
        // 通信開始したのでエラーになるまで戻れないようチェック
        m_requestCheck++;
        // The request carries no body, and the response updates the front menu's values.
        HttpRequestManager.Request(HttpRequestDefine.QUEST_RECOVER_STAMINA, null, RecoverStaminaResponse);
    }

    /// <summary>
    /// PvS弾薬を使用したのでフロントのスタミナ回復
    /// </summary>
    void RecoverStaminaResponse(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_QuestRecoverStamina _data = response.GetResponseData<ResponseData_QuestRecoverStamina>();
            // The front menu's stamina and currency displays are updated with the post-recovery
            // values.
            UserInfoController ctrl = FrontMenu.GetUserParamController();
            ctrl.SetStamina(_data.stamina_after);
            ctrl.SetPanzerSoul(_data.vmoney_after);
        }

        // 通信終了したのでエラーになっても戻れるようチェック
        m_requestCheck--;
    }

    #endregion

    #region PVd
    /// <summary>
    /// PvDルーム作成
    /// </summary>
    public void RequestPvdCreateRoom()
    {
        m_requestCheck++;

        var reqData = new RequestData_PvDCreateRoom();
        reqData.rule_type = m_SceneParam.m_CreateRoleType;
        reqData.recruit_type = m_SceneParam.m_CreateRecruitType;
        reqData.password = m_SceneParam.m_Password;
        // The current dummy enemy id is sent as enemy_id, and the response overwrites it with the
        // server's value.
        reqData.enemy_id = m_SceneParam.m_DummyEnemyId;

        HttpRequestManager.Request(HttpRequestDefine.PVD_CREATE_ROOM, reqData, ResponsePvdCreateRoom);
    }

    /// <summary>
    /// PvDルーム作成の返答.
    /// </summary>
    void ResponsePvdCreateRoom(HttpMsgPackRequest response)
    {
        if (response.isSuccess)
        {
            ResponseData_PvDCreateRoom _data = response.GetResponseData<ResponseData_PvDCreateRoom>();
            m_SceneParam.m_BattleId = _data.battle_id;
            // Stored for ChangeScenePVD, which copies it to RuntimeData.DummyEnemyId.
            m_SceneParam.m_DummyEnemyId = _data.enemy_id;
            m_ServerData.m_EntryUserList = _data.entry_users;
            CMNDebug.Log("create room. battle_id=" + m_SceneParam.m_BattleId);
        }

        m_ServerData.m_Response = response;
        m_requestCheck--;
    }
    #endregion

}
