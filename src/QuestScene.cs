/*
 * QuestScene runs the quest selection screens: area, stage, companion and final check. Start
 * reuses or creates the scene's QuestCtrlParam, and the Create coroutine sends the init request,
 * waits, loads music and voices, then opens the first menu. OpenMenu builds each screen's
 * controller the first time it is needed, reopens it, and switches the background music. The
 * Select* properties turn the IDs in m_SceneParam into entries from m_ServerData, which the
 * response handlers fill. Every request method raises m_requestCheck and its response handler
 * lowers it again, whether or not the call succeeded.
 */
using DrariLia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

public class QuestScene : AppScene
{
    /// <summary>
    /// Menu IDs, cast to and from the int m_MenuId; OpenMenu switches on them.
    /// </summary>
    public enum EMenu
    {
        eArea,
        eFriend,
        eStage,
        eStageCheck,
    }

    private QuestAreaSelectController m_CtrlAreaSelect = null;
    private QuestStageSelectController m_CtrlStageSelect = null;
    private QuestFriendSelectController m_CtrlFriendSelect = null;
    private QuestStageCheckController m_CtrlStageCheck = null;

    /// <summary>
    /// Selection state kept with the scene parameters, so it survives reopening the scene; -1 means
    /// nothing is selected.
    /// </summary>
    public class QuestCtrlParam : CtrlParam
    {
        public int selectAreaID = -1;
        public int selectStageID = -1;
        public int selectFriendID = -1;
        public bool limited = false;

        /// <summary>
        /// Result of the count-limit check in ResponseQuestInit, kept so one scene transition
        /// raises the limit dialog at most once.
        /// </summary>
        public bool IsNumOrver = false;

        /// <summary>
        /// Filled in Create only when the top voice's list loads; m_PlayTopVoice holds true only
        /// until the first OpenMenu call ends.
        /// </summary>
        public VoiceDataGroup m_TopVoice;
        public bool m_PlayTopVoice;
        /// <summary>
        /// Keyed by platoon number, with at most one leader voice group per platoon.
        /// </summary>
        public Dictionary<int, VoiceDataGroup> m_LeaderVoiceDict;
    }

    public QuestCtrlParam m_SceneParam = new QuestCtrlParam();

    // --------------------------------------------------
    public class QuestSeverData
    {
        public UserParamData userData;              // ユーザー情報

        public FormationServerSetting settingData;  // 編成設定
        public MapData mapData;                     // マップ情報
        public PlatoonData[] platoonData;           // 部隊情報
        public FriendTeamData[] friendData;         // カンパニオン情報

        public NumMax card_num;					//!< こうせき中のカード枚数	[ cur / max ]
        public NumMax tank_num;					//!< パートナーユニット編成数	[ cur / max ]
        public NumMax parts_num;                    //!< パーツ保有枚数		[ cur / max ]

        public int stamina_vmoney_value;            //!< スタミナ回復に必要な戦車の魂

        public SceneVoiceData topVoiceData;
    }
    /// <summary>
    /// Filled by the response handlers; fields stay null until their request succeeds.
    /// </summary>
    public QuestSeverData m_ServerData = new QuestSeverData();

    // --------------------------------------------------
    /// <summary>選択中のエリア情報</summary>
    public AreaData SelectArea
    {
        // Linear scan that returns the first area whose area_id matches, or null when none
        // matches, including when selectAreaID is still -1.
        get
        {
            foreach (var area in m_ServerData.mapData.areaArray)
            {
                if (area.area_id == m_SceneParam.selectAreaID)
                {
                    return area;
                }
            }
            return null;
        }
    }
    /// <summary>選択中のステージ情報</summary>
    public StageData SelectStage
    {
        get
        {
            // The area lookup runs again on every read of SelectStage.
            if (SelectArea == null) return null;

            foreach (var stage in SelectArea.stageArray)
            {
                if (stage.stage_id == m_SceneParam.selectStageID)
                {
                    return stage;
                }
            }
            return null;
        }
    }
    /// <summary>選択中のカンパニオン情報</summary>
    public FriendTeamData SelectFriend
    {
        get
        {
            // friendData stays null until GetCampanionListResponse succeeds, so no companion can
            // be found before then.
            if (m_ServerData.friendData == null) return null;

            foreach (var friend in m_ServerData.friendData)
            {
                if (friend.user_id == m_SceneParam.selectFriendID)
                {
                    return friend;
                }
            }
            return null;
        }
    }
    /// <summary>選択中の部隊情報</summary>
    public PlatoonData SelectPlatoon
    {
        get
        {
            // A platoon number of zero or less gives an empty PlatoonData rather than null, so
            // CreateRoomRequest can still read platoon_no.
            if (m_ServerData.settingData.select_platoon_no <= 0) return new PlatoonData();

            return AppUtil.SearchPlatoon(m_ServerData.platoonData, m_ServerData.settingData.select_platoon_no);
        }
    }

    /// <summary>
    /// Passed to AppUtil.CheckNumOver in ResponseQuestInit.
    /// </summary>
    private AppDialog m_NumOverDialog = null;

    // Start
    protected override void Start()
    {
        base.Start();

        CMNDebug.Log("Quest Start");

        // The menu ID and control parameters come from the scene transition; the param is created
        // and stored back when the transition brought none.
        m_MenuId = this.GetSceneParamMenuId();
        m_SceneParam = this.GetSceneParamCtrl() as QuestCtrlParam;
        if (m_SceneParam == null)
        {
            m_SceneParam = new QuestCtrlParam();
            this.SetSceneParamCtrl(m_SceneParam);
        }

        // History is recorded only when the scene was not entered by going back.
        this.StartCoroutine(this.Create(!GetSceneParamBackEnable()));
    }

    // シーンクリエイト
    protected IEnumerator Create(bool historyEnable = true)
    {
        var menu = (EMenu)m_MenuId;

        // クエストデータのリクエスト送信
        this.RequestQuestInit();

        // 各種リクエスト、レスポンス監視
        yield return this.StartCoroutine(this.RequestWait());

        // Reached only after RequestWait, so the map and platoon data below come from the init
        // response if it succeeded.
        AppSystem.Instance.ShowLoading(false);

        // サウンドのロード
        yield return this.StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, this.FinishLoadBGM));
        // Both menu tracks are fetched ahead of time so OpenMenu can switch between them with
        // SoundManager.Instance.GetData; only the first starts playing, via FinishLoadBGM.
        yield return this.StartCoroutine(SoundManager.yieldGetSoundData("battle_ready", SoundType.BGM, null));

//! 天城ボイス
if ( m_ServerData.topVoiceData != null && !string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource) )
{
    // The loaded list is read back with GetLoadVoiceList just after, so the two calls must stay in
    // this order.
    yield return this.StartCoroutine(this.LoadVoiceList<CommonCharaVoiceList>(m_ServerData.topVoiceData.list_resource, ECharaVoiceType.eCommon, gameObject, false));
    var list = this.GetLoadVoiceList<CommonCharaVoiceList>();
    if (list != null)
    {
        m_SceneParam.m_TopVoice = new VoiceDataGroup();
        m_SceneParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
        m_SceneParam.m_TopVoice.voice_list = list;
        m_SceneParam.m_PlayTopVoice = true;
    }
}
// Recomputed here so a top voice kept in a reused scene param is played again, even when none was
// loaded this time.
m_SceneParam.m_PlayTopVoice = (m_SceneParam.m_TopVoice != null);

//! リーダーボイス
m_SceneParam.m_LeaderVoiceDict = new Dictionary<int, VoiceDataGroup>();

// platoonData is set only by a successful init response; if that request failed it is still null
// here, so an empty array is iterated instead.
foreach (var platoon in m_ServerData.platoonData ?? new PlatoonData[0])
{
    if ( platoon == null) continue;

    // Only the first leader team of each platoon is examined, because the break at the end of this
    // loop runs after it whether or not a voice was found.
    foreach (var team in platoon.teamArray)
    {
        if (team == null) continue;
        if (!team.IsLeader) continue;

        foreach (var chara in team.charaArray)
        {
            if (chara == null) continue;
            // Only a crew member with seat_type 1 and a voice resource supplies the voice; the
            // first such member is used.
            if (chara.seat_type != 1) continue;
            if (string.IsNullOrEmpty(chara.data.voice_resource)) continue;
     
            yield return this.StartCoroutine(this.LoadVoiceList<CommonCharaVoiceList>(chara.data.voice_resource, ECharaVoiceType.eCommon, gameObject, false));
            var list = this.GetLoadVoiceList<CommonCharaVoiceList>();

            VoiceDataGroup voiceGroup = new VoiceDataGroup();
            voiceGroup.voice_data = null;
            voiceGroup.voice_list = list;
            // クエストの処理が覗くにて、リーダーボイスは全戦車分必要なので、まだ存在しなくてもDictを生成しておく
            m_SceneParam.m_LeaderVoiceDict.Add(platoon.No, voiceGroup);
            // One voice group per platoon, so Add never sees the same platoon twice from this
            // loop.
            break;
        }

        // Ends the team loop after the first leader team.
        break;
    }
}

        // 初期メニュー展開
        this.OpenMenu(m_MenuId, m_SceneParam, historyEnable, true);

        // ローディング非表示
        AppSystem.Instance.HideLoading(false);

        // 出現演出開始
        this.StartCoroutine(this.AfterStart());
    }
    /// <summary>
    /// Callback for the everyday_theme load in Create; plays the track looping at full volume.
    /// </summary>
    private void FinishLoadBGM(SoundData data)
    {
        BGMPlayer.Play(data, true, 1f, 1f);
    }

    /// <summary>指定したメニュー番号の画面を開く</summary>
    public override void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
    {
        // The base call runs first; afterwards the matching controller is opened and registered
        // with AddMenu.
        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

        var bgm = string.Empty;
        var menu = (EMenu)menuId;
        switch (menu)
        {
            case EMenu.eArea:
                bgm = "everyday_theme";
                this.AddMenu(this.OpenArea());
                break;
            case EMenu.eFriend:
                bgm = "battle_ready";
                this.AddMenu(this.OpenFriend());
                break;
            case EMenu.eStage:
                bgm = "everyday_theme";
                this.AddMenu(this.OpenStage());
                break;
            case EMenu.eStageCheck:
                bgm = "battle_ready";
                this.AddMenu(this.OpenStageCheck());
                break;
        }

        // 念のためこっちもBGM切り替え
        if (!BGMPlayer.IsPlayingName(bgm))
        {
            // Switches music only when the track is not already playing and its data is already
            // loaded; otherwise the current music continues.
            var data = SoundManager.Instance.GetData(bgm);
            if (data != null)
            {
                BGMPlayer.Play(data, true, 1f, 1f);
            }
        }

        // Cleared after the menu's SetData has run, so the top voice flag is true only for the
        // menu opened first by Create.
        m_SceneParam.m_PlayTopVoice = false;
    }
    /// <summary>指定したメニュー番号の画面を閉じる</summary>
    public override void CloseMenu(SceneParam prm)
    {
        base.CloseMenu(prm);
    }

    /// <summary>エリア選択メニューを開く</summary>
    private WindowBase OpenArea()
    {
        // Going back to area or stage selection drops any companion chosen earlier.
        m_SceneParam.selectFriendID = -1;
        // Each controller is made from its prefab once and reused on later openings.
        if (m_CtrlAreaSelect == null)
        {
            var go = this.CreateLinkPrefab("QuestTop");
            m_CtrlAreaSelect = go.GetComponent<QuestAreaSelectController>();
        }

        // Open comes before SetData on every controller here; the data is refreshed each time the
        // menu is shown.
        m_CtrlAreaSelect.Open();
        m_CtrlAreaSelect.SetData();

        return m_CtrlAreaSelect;
    }
    /// <summary>ステージ選択メニューを開く</summary>
    private WindowBase OpenStage()
    {
        m_SceneParam.selectFriendID = -1;
        if (m_CtrlStageSelect == null)
        {
            var go = this.CreateLinkPrefab("QuestSelectStage");
            m_CtrlStageSelect = go.GetComponent<QuestStageSelectController>();
        }

        m_CtrlStageSelect.Open();
        m_CtrlStageSelect.SetData();

        return m_CtrlStageSelect;
    }
    /// <summary>カンパニオン選択メニューを開く</summary>
    private WindowBase OpenFriend()
    {
        // Keeps selectFriendID, so the choice carries forward into the stage check.
        if (m_CtrlFriendSelect == null)
        {
            var go = this.CreateLinkPrefab("QuestSelectFriend");
            m_CtrlFriendSelect = go.GetComponent<QuestFriendSelectController>();
        }

        m_CtrlFriendSelect.Open();
        m_CtrlFriendSelect.SetData();

        return m_CtrlFriendSelect;
    }
    /// <summary>最終確認メニュー開く</summary>
    private WindowBase OpenStageCheck()
    {
        if (m_CtrlStageCheck == null)
        {
            var go = this.CreateLinkPrefab("QuestStageCheck");
            m_CtrlStageCheck = go.GetComponent<QuestStageCheckController>();
        }

        m_CtrlStageCheck.Open();
        m_CtrlStageCheck.SetData();

        return m_CtrlStageCheck;
    }

    //--------------
    /// <summary>クエスト初期化リクエスト</summary>
    private void RequestQuestInit()
    {
        // Pending-request counter, lowered in ResponseQuestInit on both success and failure.
        ++m_requestCheck;

        var request = new RequestData_QuestInit();
        // The limited flag from the scene param is sent with the init request.
        request.limited = m_SceneParam.limited;

        HttpRequestManager.Request(HttpRequestDefine.QUEST_INIT, request, this.ResponseQuestInit);
    }
    /// <summary>クエスト初期化レスポンス受信</summary>
    private void ResponseQuestInit(HttpMsgPackRequest response)
    {
        if (response.isSuccess)             // サーバー応答あり
        {
            var data = response.GetResponseData<ResponseData_QuestInit> ();

            // Init runs on the user data before FrontMenu is given it.
            data.userData.Init();
            m_ServerData.userData = data.userData;
            FrontMenu.SetUserParam(m_ServerData.userData);              // フロントメニュー更新

            m_ServerData.mapData = data.mapData;
            foreach (var area in m_ServerData.mapData.areaArray)
            {
                area.Init();
                // Sorts stages in descending order_no: for orders 1 and 3 the comparer returns 3 -
                // 1 = 2, so the stage with order 3 comes first.
                System.Array.Sort(area.stageArray, (a, b) =>
                {
                    return (b.order_no - a.order_no);
                });
            }
            // Areas are sorted the same way, by descending order_no.
            System.Array.Sort(m_ServerData.mapData.areaArray, (a, b) =>
            {
                return (b.order_no - a.order_no);
            });

            m_ServerData.settingData = data.setting;

            // Parts, tanks and cards are keyed by ID; when an ID repeats, only its first entry is
            // kept.
            var partsDic = new Dictionary<int, PanzerPartsData>();
            var panzerDic = new Dictionary<int, PanzerData>();
            var charaDic = new Dictionary<int, CharaData>();
            foreach (var parts in data.partsData)
            {
                if (!partsDic.ContainsKey(parts.parts_id))
                {
                    partsDic.Add(parts.parts_id, parts);
                }
            }
            foreach(var tank in data.panzerData)
            {
                if(!panzerDic.ContainsKey(tank.tank_id))
                {
                    tank.Init();
                    // Each equipped part found by its ID is linked to the tank and told which tank
                    // equips it; IDs with no matching part leave that slot unset.
                    if (partsDic.ContainsKey(tank.parts_id_weapon))
                    {
                        tank.parts_weapon = partsDic[tank.parts_id_weapon];
                        partsDic[tank.parts_id_weapon].Equip(tank.tank_id);
                    }
                    if (partsDic.ContainsKey(tank.parts_id_armor))
                    {
                        tank.parts_armor = partsDic[tank.parts_id_armor];
                        partsDic[tank.parts_id_armor].Equip(tank.tank_id);
                    }
                    if (partsDic.ContainsKey(tank.parts_id_drive))
                    {
                        tank.parts_drive = partsDic[tank.parts_id_drive];
                        partsDic[tank.parts_id_drive].Equip(tank.tank_id);
                    }
                    panzerDic.Add(tank.tank_id, tank);
                }
            }
            foreach(var card in data.charaData)
            {
                if (!charaDic.ContainsKey(card.card_id))
                {
                    charaDic.Add(card.card_id, card);
                }
            }

            // Flattened to arrays for PlatoonData.Convert; Dictionary value order is not
            // guaranteed to follow the response order.
            var panzerArray = new PanzerData[panzerDic.Count];
            panzerDic.Values.CopyTo(panzerArray, 0);
            var charaArray = new CharaData[charaDic.Count];
            charaDic.Values.CopyTo(charaArray, 0);

            var platoonDic = new Dictionary<int, PlatoonData>();
            foreach (var psData in data.platoonData)
            {
                if (!platoonDic.ContainsKey(psData.platoon_no))
                {
                    var platoon = new PlatoonData(psData.platoon_no);
                    platoon.Convert(psData, panzerArray, charaArray);
                    // The friendly platoon is the setting's friend_platoon_no; without settings,
                    // platoon 1 takes that role.
                    if (data.setting != null)
                    {
                        platoon.FriendlyForces = platoon.No == data.setting.friend_platoon_no;
                    }
                    else
                    {
                        if (platoon.No == 1)
                            platoon.FriendlyForces = true;
                    }
                    platoonDic.Add(platoon.No, platoon);
                }
            }
            // Replaces any earlier platoon array in full.
            m_ServerData.platoonData = new PlatoonData[platoonDic.Count];
            platoonDic.Values.CopyTo(m_ServerData.platoonData, 0);

            m_ServerData.stamina_vmoney_value = data.stamina_vmoney_value;
            // The card and parts counts also use the raw response array lengths.
            m_ServerData.card_num = new NumMax(data.charaData.Length, data.card_num_max);
            // The current tank count uses the raw panzerData length, duplicates included.
            m_ServerData.tank_num = new NumMax(data.panzerData.Length , data.tank_num_max);
            m_ServerData.parts_num = new NumMax(data.partsData.Length , data.parts_num_max);

            // 天城ボイス情報
            m_ServerData.topVoiceData = data.voice;


            //! 1つのシーン遷移で複数の数制限ダイアログを回避
            m_SceneParam.IsNumOrver = AppUtil.CheckNumOver(m_NumOverDialog, m_ServerData.card_num, m_ServerData.tank_num, m_ServerData.parts_num, false, AppDialog.EDialogType.eYesNo);
        }

        // Lowered whether or not the response succeeded, so a waiting caller is never left hanging
        // on a failed request.
        --m_requestCheck;
    }

    //--------------
    /// <summary>対戦部屋作成リクエスト</summary>
    public void CreateRoomRequest()
    {
        ++m_requestCheck;

        var request = new RequestData_QuestCreateRoom();
        // SelectStage, SelectPlatoon and SelectFriend are read at send time; a missing stage or
        // platoon makes this line or the next throw.
        request.select_stage_id = this.SelectStage.stage_id;
        request.select_platoon_no = this.SelectPlatoon.platoon_no;
        // 0 is sent when no companion is selected.
        request.friend_user_id = this.SelectFriend != null ? this.SelectFriend.user_id : 0;

        CMNDebug.Log("friend_user_id: " + request.friend_user_id);

        HttpRequestManager.Request(HttpRequestDefine.QUEST_CREATE_ROOM, request, this.CreateRoomResponse);
    }
    /// <summary>対戦部屋作成レスポンス受信</summary>
    private void CreateRoomResponse(HttpMsgPackRequest response)
    {
        if (response.isSuccess)             // サーバー応答あり
        {
            var data = response.GetResponseData<ResponseData_QuestCreateRoom>();

            // The battle ID is stored in RuntimeData for use outside this scene; nothing changes
            // on failure.
            RuntimeData.CurrentBattleId = data.battle_id;
        }
        else                                // サーバー応答なし
        {
        }

        // Lowered on both success and failure.
        --m_requestCheck;
    }

    //--------------
    /// <summary>スタミナ回復リクエスト</summary>
    public void RecoverStaminaRequest()
    {
        ++m_requestCheck;

        // No request body; the server returns the stamina and soul values after the recovery.
        HttpRequestManager.Request(HttpRequestDefine.QUEST_RECOVER_STAMINA, null, this.RecoverStaminaResponse);
    }
    /// <summary>スタミナ回復レスポンス受信</summary>
    private void RecoverStaminaResponse(HttpMsgPackRequest response)
    {
        if (response.isSuccess)             // サーバー応答あり
        {
            var data = response.GetResponseData<ResponseData_QuestRecoverStamina>();

            // 戦車の魂を消費し、スタミナを全快させる
            var uctrl = FrontMenu.GetUserParamController();
            // The front menu shows the server's values after the recovery instead of computing
            // them on the client.
            uctrl.SetStamina(data.stamina_after);
            uctrl.SetPanzerSoul(data.vmoney_after, string.Empty);
        }
        else                                // サーバー応答なし
        {
        }

        --m_requestCheck;
    }

    //--------------
    /// <summary>カンパニオン一覧取得リクエスト</summary>
    public void GetCampanionListRequest()
    {
        ++m_requestCheck;

        var request = new RequestData_QuestGetCampanionList();
        // The list is requested for the currently selected stage ID.
        request.stage_id =m_SceneParam.selectStageID;

        HttpRequestManager.Request(HttpRequestDefine.QUEST_GET_CAMPANION_LIST, request, this.GetCampanionListResponse);
    }
    /// <summary>カンパニオン一覧取得レスポンス受信</summary>
    private void GetCampanionListResponse(HttpMsgPackRequest response)
    {
        if (response.isSuccess)             // サーバー応答あり
        {
            var data = response.GetResponseData<ResponseData_QuestGetCampanionList>();

            var friendArray = data.campanion_list;
            foreach (var friend in friendArray)
            {
                if (friend == null || friend.platoon_data == null)
                    continue;

                // Display fields are copied from each companion's first platoon so the list can
                // show them directly.
                var pData = friend.platoon_data[0];
                friend.name_model = pData.name_model;
                friend.short_name_model = pData.short_name_model;
                friend.model_resource = pData.resource;
                foreach (var crew in pData.crew_data)
                {
                    // The crew member at position 1 is taken as the leader; the first match ends
                    // the search.
                    if (crew.position_no == 1)
                    {
                        friend.leader_resource = crew.resource;
                        friend.leader_resource_type = crew.resource_type;
                        break;
                    }
                }
            }
            // Replaces the previous list, which changes what SelectFriend can match.
            m_ServerData.friendData = friendArray;
        }
        else                                // サーバー応答なし
        {
        }

        // Lowered on both success and failure.
        --m_requestCheck;
    }
}
