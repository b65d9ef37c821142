/*
 * Runs the battle result screen. Start reads the scene parameters and launches Create, which sends
 * the result-init request and waits for the reply before reading anything from m_ServerData. It
 * then preloads the BGM, large icons and expert voice lists, and calls OpenNextMenu. OpenNextMenu
 * opens one result window at a time, chosen by resultType and the current menu id, and changes
 * scene once nothing is left to show. Each request method raises m_requestCheck before sending,
 * and its response handler lowers it. The voice dictionary filled in Create is later read by
 * OnNoticeExpertShow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// リザルトシーンクラス.
/// </summary>
public class ResultScene : AppScene {
	/// <summary>
	/// シーンで使用するデータ.
	/// </summary>
	public ResultCtrlParam m_SceneParam = new ResultCtrlParam();
	/// <summary>
	/// サーバーから受け取ったデータ.
	/// </summary>
	public ResultSeverData m_ServerData = new ResultSeverData();
	
	//リザルトで使用するデータ
	public class ResultSeverData{
		/// <summary>
		/// リザルトタイプ.
		/// </summary>
		public int resultType;
		/// <summary>
		/// 共有データ一覧.
		/// </summary>
		public LantaTec.ResultCMNData commonData;
		/// <summary>
		/// シングルクエスト時のみ使用.
		/// </summary>
		public LantaTec.ResultSingleData singleData;
		/// <summary>
		/// シャドウ時のみ使用.
		/// </summary>
		public LantaTec.ResultShadowData shadowData;
		/// <summary>
		/// 連撃時のみ使用.
		/// </summary>
		public LantaTec.ResultSyncData syncData;
		/// <summary>
		/// These are filled from the result-init response. Create compares them index by index to
		/// find characters whose level rose.
		/// </summary>
		public LantaTec.CharaData[] before_chara_data;
		public LantaTec.CharaData[] after_chara_data;
	};
	
	/// <summary>
	/// シーンで使用するデータ.
	/// </summary>
	public class ResultCtrlParam : CtrlParam {
		/// <summary>
		/// バトルで受け取ったレスポンス.
		/// </summary>
		public HttpMsgPackRequest m_Response;

		/// <summary> エキスパート音声データ </summary>
		public System.Collections.Generic.Dictionary<string, CommonCharaVoiceList> m_VoiceDict = null;

		///<summary>
		///リザルトタイプ.
		///</summary>
		public Battle.RoomType	resultType	= Battle.RoomType.Quest_Single;
	};

	/// <summary>
	/// シーン内で使用する子メニューの定数.
	/// </summary>
	public enum EMenu {
		/// <summary>
		/// なし.
		/// </summary>
		eTop,
		/// <summary>
		/// PVSの結果（シャドウバトル）.
		/// </summary>
		ePvS,
		/// <summary>
		/// 勝利の報酬（フレンド申請）.
		/// </summary>
		eFriend,
		/// <summary>
		/// クリア報酬.
		/// </summary>
		eMission,
		/// <summary>
		/// アイテム報酬.
		/// </summary>
		eItem,
		/// <summary>
		/// 隊長経験値報酬.
		/// </summary>
		eUser,
		/// <summary>
		/// 部隊貢献値報酬.
		/// </summary>
		ePlatoon,
	};

	
	/// <summary>
	/// Each controller is created from its prefab the first time its window opens, then reused on
	/// later opens.
	/// </summary>
	private ResultPvsController					m_CtrlPvS			= null;
	private ResultWinFriendController			m_CtrlFriend		= null;
	private ResultMissionRewardController 		m_CtrlMission		= null;
	private ResultQuestRewardController 		m_CtrlItem			= null;
	private ResultUserLevelUpController			m_CtrlUser			= null;
	private ResultPlatoonInfoController			m_CtrlPlatoon		= null;
	private CmnNoticeExpertUpController			m_CtrlNotice		= null;

	//各データのプロパティ
	public LantaTec.ResultCMNData CommonData		{ get {return m_ServerData.commonData;}}
	/// <summary>
	/// These read straight through m_ServerData, so they return null until ResponseResultInit has
	/// succeeded.
	/// </summary>
	public LantaTec.ResultSingleData SingleData	{ get {return m_ServerData.singleData;}}
	public LantaTec.ResultShadowData ShadowData	{ get {return m_ServerData.shadowData;}}
	public LantaTec.ResultSyncData SyncData		{ get {return m_ServerData.syncData;}}
	
	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void Start() {
		base.Start();

		CMNDebug.Log("Result Start");
		//自身のメニューIDを取得
		m_MenuId = GetSceneParamMenuId();
		//シーンで使用するデータを取得
		m_SceneParam = GetSceneParamCtrl() as ResultCtrlParam;

		//設定されていなかったら生成
		if (m_SceneParam == null){
			// When no control parameter was passed in, a default one is stored back. Its
			// resultType then starts as Quest_Single until the server reply overwrites it.
			m_SceneParam = new ResultCtrlParam();
			SetSceneParamCtrl( m_SceneParam );
		}

		// Creation runs as a coroutine so the frame keeps running while the server call is
		// pending.
		StartCoroutine( Create( !GetSceneParamBackEnable() ) );
	}
	
	/// <summary>
	/// リザルトシーン生成、終了待ち.
	/// </summary>
	protected IEnumerator Create( bool historyEnable = true ) {
		//自身のメニューを取得.
		EMenu menu = (EMenu)m_MenuId;
		
		//リザルトの初期化
		RequestResultInit();
		
		//戦闘情報が返ってくるまで待つ
		yield return StartCoroutine( RequestWait() );
		
		//初期化に失敗した場合はマイページへ戻る
		if( m_ServerData.commonData == null ){
			// ResponseResultInit only assigns commonData on success, so a null here means the init
			// call failed. History is cleared and the player is sent to Mypage instead.
			ClearHistory();
			DrariLia.SceneBase.Instance.ChangeScene( "Mypage", null, true, false );
			yield break;
		}
		
		//ここでローディングを表示して各制御へ
		AppSystem.Instance.ShowLoading( false );

		// BGM
		yield return StartCoroutine(DrariLia.SoundManager.yieldGetSoundData("everyday_theme", DrariLia.SoundType.BGM, FinishLoadBGM));

		// 経験値変化のあるキャラの、大きいテクスチャをロード
		for(int index = 0; index < m_ServerData.commonData.afterPlatoonData.teamArray.Length; index++){
			// The before and after team arrays are read at the same team and character index, so
			// both platoons must share one layout. Only characters whose level rose get their
			// large icon loaded, and each load is awaited in turn.
			LantaTec.TeamData before = m_ServerData.commonData.beforePlatoonData.teamArray[index];
			LantaTec.TeamData after = m_ServerData.commonData.afterPlatoonData.teamArray[index];
			for(int charaIndex = 0; charaIndex < after.charaArray.Length; charaIndex++){
				if(after.charaArray[charaIndex].data == null || before.charaArray[charaIndex].data == null){ continue;}
				if(after.charaArray[charaIndex].data.level > before.charaArray[charaIndex].data.level){
					string pathIconL = AppUtil.GetPathCharaTexture(after.charaArray[charaIndex].data.resource,
									LantaTec.ECharaTextureType.eFIconL, 
									after.charaArray[charaIndex].data.resource_type);
					yield return StartCoroutine(CMNResources.yieldLoad(this, pathIconL, typeof(Texture2D)));
				}
			}
		}

		// エキスパート音声のロード
		if(m_SceneParam.resultType == Battle.RoomType.Quest_Single)
		{
			// A new dictionary is built for every Quest_Single result, keyed by voice_resource.
			// The ContainsKey checks below keep a voice list shared by several characters from
			// being loaded twice.
			m_SceneParam.m_VoiceDict  = new System.Collections.Generic.Dictionary<string, CommonCharaVoiceList>();

			// キャラクター全体のエキスパート
			if(m_ServerData.after_chara_data != null && m_ServerData.before_chara_data != null)
			{
				// The loop is bounded by the after array and reads the before array at the same
				// index.
				int max = m_ServerData.after_chara_data.Length;
				for(int index = 0; index < max; index++)
				{
					LantaTec.CharaData before_chara = m_ServerData.before_chara_data[index];
					LantaTec.CharaData after_chara  = m_ServerData.after_chara_data[index];
					
					// エキスパートレベルアップチェック
					if( before_chara.Level < after_chara.Level)
					{
						// 音声リスト
						if(!string.IsNullOrEmpty(after_chara.voice_resource))
						{
							if(!m_SceneParam.m_VoiceDict.ContainsKey(after_chara.voice_resource))
							{
								// The load is awaited first, then GetLoadVoiceList fetches its
								// result. A null result is not recorded, so that character's voice
								// is simply not played later.
								yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(after_chara.voice_resource, LantaTec.ECharaVoiceType.eCommon, gameObject));
								
								// 読み込んだVoiceListを取得し、辞書に記録
								CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
								if(voice_list != null)
								{
									m_SceneParam.m_VoiceDict.Add(after_chara.voice_resource, voice_list);
								}
							}
						}
					}
				}
			}

			// エキスパート 各キャラクター
			if (m_ServerData.commonData.diff_expert_data != null)
			{
				foreach(LantaTec.CharaData expert_chara in m_ServerData.commonData.diff_expert_data)
				{
					if(expert_chara != null )
					{
						// 音声リスト
						if(!string.IsNullOrEmpty(expert_chara.voice_resource))
						{
							if (!m_SceneParam.m_VoiceDict.ContainsKey(expert_chara.voice_resource))
							{
								// エキスパートレベルアップチェック
								if(expert_chara.expert_level  > expert_chara.expert_level_before	// レベルアップ
									&& expert_chara.expert_level > 1
									&& expert_chara.expert_level_before > 0)
								{
									yield return StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(expert_chara.voice_resource, LantaTec.ECharaVoiceType.eCommon, gameObject));
									
									// 読み込んだVoiceListを取得し、辞書に記録
									CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
									if(voice_list != null)
									{
										m_SceneParam.m_VoiceDict.Add(expert_chara.voice_resource, voice_list);
									}
								}
							}
						}
					}
				}
			}
		}
		
		//Open次のメニュー
		OpenNextMenu();
		
		//ローディングを消す必要あり.
		AppSystem.Instance.HideLoading( false );
		
		//メニュー開始後のハンドジェスチャセットアップ.
		StartCoroutine( AfterStart() );
    }

	/// <summary>
	/// Used as the callback of the BGM load above, and hands the loaded data to BGMPlayer.
	/// </summary>
	private void FinishLoadBGM(SoundData data)
	{
		DrariLia.SoundData iBGM = data;
		BGMPlayer.Play(iBGM, true, 1f, 1f);
	}

	/// <summary>
	/// MENUを開く（派生クラス用）処理
	/// </summary>
	public override void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true) {
		//親クラスの処理
		base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

		// After the base handling, the id picks which window is built and added. eTop and any
		// other value add no window.
		switch( (EMenu)menuId ){
		//PVSの結果（シャドウ）
		case EMenu.ePvS:
			AddMenu( OpenPvS() );
			break;
		//フレンド申請
		case EMenu.eFriend:
			AddMenu( OpenFriend() );
			break;
		//クリア報酬（クエスト・バトル後）.
		case EMenu.eMission:
			AddMenu( OpenMission() );
			break;
		//プレイヤーレベル.
		case EMenu.eUser:
			AddMenu( OpenUser() );
			break;
		//部隊経験値.
		case EMenu.ePlatoon:
			AddMenu( OpenPlatoon() );
			break;
		//アイテム.
		case EMenu.eItem:
			AddMenu( OpenItem() );
			break;
		}
	}


	/// <summary>
	/// MENUを閉じる（派生クラス用）処理
	/// 入力引数： prm ：外部から指定された遷移先のシーンIDなどのパラメータ
	/// ※通常は、スタックから出したものになる
	/// </summary>
	public override void CloseMenu(SceneParam prm) {
		//親クラスのCloseMenuを呼び出し。
		//後でもいいが、ボタン押下時に下の画面のControllerが一瞬みえるので、基本は先頭でよびだす
		base.CloseMenu(prm);

	}

	/// <summary>
	/// PvSメニュー.
	/// </summary>
	private WindowBase OpenPvS() {
		if(m_CtrlPvS == null){
			// Every Open method follows this pattern: build once, then Open, then SetData, and
			// return the controller so OpenMenu can pass it to AddMenu.
			GameObject window = CreateLinkPrefab( "ResultPvs" );
			m_CtrlPvS = window.GetComponent<ResultPvsController>();
		}
		m_CtrlPvS.Open();
		m_CtrlPvS.SetData();
		
		return m_CtrlPvS;		
	}
	
	/// <summary>
	/// フレンド申請メニュー.
	/// </summary>
	private WindowBase OpenFriend() {
		if(m_CtrlFriend == null){
			GameObject window = CreateLinkPrefab( "ResultWinFriend" );
			m_CtrlFriend = window.GetComponent<ResultWinFriendController>();
		}
		m_CtrlFriend.Open();
		m_CtrlFriend.SetData();
		
		return m_CtrlFriend;		
	}

	/// <summary>
	/// ミッション報酬メニュー.
	/// </summary>
	private WindowBase OpenMission() {
		if(m_CtrlMission == null){
			GameObject window = CreateLinkPrefab( "ResultClearReward" );
			m_CtrlMission = window.GetComponent< ResultMissionRewardController >();
		}
		m_CtrlMission.Open();
		m_CtrlMission.SetData();
		
		return m_CtrlMission;		
	}

	/// <summary>
	/// アイテム報酬メニュー.
	/// </summary>
	private WindowBase OpenItem() {
		if(m_CtrlItem == null){
			GameObject window = CreateLinkPrefab( "ResultTrainingReward" );
			m_CtrlItem = window.GetComponent< ResultQuestRewardController >();
		}
		m_CtrlItem.Open();
		m_CtrlItem.SetData();
		
		return m_CtrlItem;		
	}
	
	/// <summary>
	///プレイヤーレベルメニュー.
	/// </summary>
	private WindowBase OpenUser() {
		if(m_CtrlUser == null){
			GameObject window = CreateLinkPrefab( "ResultLevelUp" );
			m_CtrlUser = window.GetComponent<ResultUserLevelUpController>();
		}
		m_CtrlUser.Open();
		m_CtrlUser.SetData();
		
		return m_CtrlUser;		
	}

	/// <summary>
	///部隊貢献値メニュー.
	/// </summary>
	private WindowBase OpenPlatoon() {
		if(m_CtrlPlatoon == null){
			GameObject window = CreateLinkPrefab( "ResultPlatoonInfo" );
			m_CtrlPlatoon = window.GetComponent<ResultPlatoonInfoController>();
		}
		m_CtrlPlatoon.Open();
		m_CtrlPlatoon.SetData();
		
		return m_CtrlPlatoon;		
	}

	/// <summary>
	/// 次のメニューを開く. 全て開き終えたら次のシーンへ遷移する.
	/// </summary>
	public void OpenNextMenu(){
		//シーンパラメータがなければ何もしない
		if( m_SceneParam == null ){
			return;
		}
		
		// EMenu values rise in display order, and each check requires MenuId to be below the
		// candidate. This makes every call move forward past the current window. Example: in
		// Quest_Single with MenuId at eFriend (2), the friend check fails, so the mission window
		// opens if the mission was cleared; otherwise the item window (4) opens.
		switch( m_SceneParam.resultType ){
		//ストーリー・クエスト
		case Battle.RoomType.Quest_Single:
			//フレンド申請はシングルバトルとPvsのみ
			if( MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend && !CommonData.friend_data.is_friend && CommonData.friend_data.user_id != 0 ){
				OpenMenu( (int)EMenu.eFriend , true, true );
				return;
			}
	
			//ミッション報酬
			if( MenuId < (int)EMenu.eMission && SingleData.IsMissionClear ) {
				OpenMenu( (int)EMenu.eMission, true, true );
				return;
			}

			// アイテム報酬はデフォルト開く
			if( MenuId < (int)EMenu.eItem ) {
				// The item window has no condition, so a Quest_Single result reaches it unless
				// MenuId is already at or past eItem.
				OpenMenu( (int)EMenu.eItem , true, true );
				return;
			}

			//プレイヤーレベル
			if( MenuId < (int)EMenu.eUser && CommonData.IsUserLevelUp ){
				OpenMenu( (int)EMenu.eUser , true, true );
				return;
			}

			// 部隊貢献値
			if( MenuId < (int)EMenu.ePlatoon && CommonData.IsEnablePlatoon ) {
				OpenMenu( (int)EMenu.ePlatoon, true, true );
				return;
			}
			break;
			
		case Battle.RoomType.PvP_Shadow:
			// A shadow result shows the PvS window first, and only when shadow data was returned.
			if( MenuId < (int)EMenu.ePvS && ShadowData != null ){
				OpenMenu( (int)EMenu.ePvS , true, true );
				return;
			}
			
			//フレンド申請
			if( MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend ){
				OpenMenu( (int)EMenu.eFriend , true, true );
				return;
			}
			break;
			
		case Battle.RoomType.PvP_Rating:
			//フレンド申請
			if( MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend ){
				OpenMenu( (int)EMenu.eFriend , true, true );
				return;
			}
			break;
			
		case Battle.RoomType.PvP_Dummy:
			//フレンド申請
			if( MenuId < (int)EMenu.eFriend && CommonData.IsEnableFriend ){
				OpenMenu( (int)EMenu.eFriend , true, true );
				return;
			}
			break;
		}
		
		//シーンで履歴をクリア
		ClearHistory();
		
		// チュートリアルの場合の戦闘終了後処理
		if(AppUtil.IsNeedTutorial(1090))
		{
			AppUtil.TutorialFinish(1090, true);
			
			TitleScene.TitleCtrlParam startparam = new TitleScene.TitleCtrlParam ();
			startparam.m_TitleType = TitleTopController.EType.eGameStart;
			DrariLia.SceneBase.Instance.ChangeScene( "Title", new AppScene.SceneParam(0, startparam), true, true );
		}
		else if(m_SceneParam.resultType == Battle.RoomType.PvP_Shadow)
		{
			//シャドウバトル後はシャドウバトルMenuへ戻る.
			PvpMenuScene.PvpMenuCtrlParam shadowMenu = new PvpMenuScene.PvpMenuCtrlParam();
			DrariLia.SceneBase.Instance.ChangeScene( "PvpMenu", new AppScene.SceneParam(
				(int)PvpMenuScene.EMenu.ePvpSingleMenu, shadowMenu ), true, false );
		} else {
			//全て開き終えたらマイページへ戻る.
			DrariLia.SceneBase.Instance.ChangeScene( "Mypage", null, true, false );
		}
	}

	
	/// <summary>
	/// Returns null when the array is null or empty, or when no entry passes the level-up test used
	/// in Create. Otherwise it builds the notice window once through its link prefab and fills it
	/// again on each call.
	/// </summary>
	public WindowBase OpenNoticeExpertUp(LantaTec.CharaData[] array) {
		// エキスパートのレベルアップがいなければ開かない
		if(array == null || array.Length <= 0)
		{
			return null;
		}
		bool isExpertUp = false;
		foreach(LantaTec.CharaData chara in array)
		{
			if(chara.expert_level > chara.expert_level_before	// レベルアップ
				&& chara.expert_level > 1
				&& chara.expert_level_before > 0)
			{
				isExpertUp = true;
				break;
			}
		}
		if(isExpertUp == false)
		{
			return null;
		}
		
		
		if(m_CtrlNotice == null) {
			// リソース解放対象になるリンクを取得
			LinkPrefab link = GetLinkPrefab("CmnNoticeExpertUp");
			if(link != null) {
				// 生成
				GameObject window = link.Create();
				m_CtrlNotice = window.GetComponent<CmnNoticeExpertUpController>();
			}
		}
		if(m_CtrlNotice != null)
		{
			// A new half-transparent black background is created on every call. SetData receives
			// OnNoticeExpertShow, which is called back for each character shown.
			m_CtrlNotice.BackGround = AppUtil.CreateBackGround( new Color(0f,0f,0f,0.5f) );
			m_CtrlNotice.SetData(array, OnNoticeExpertShow);
		}
		
		return m_CtrlNotice;		
	}
	
	/// <summary>
	/// エキスパートアップ通知表示開始時にボイスを再生
	/// </summary>
	public void OnNoticeExpertShow(LantaTec.CharaData chara)
	{
		// ボイスを再生
		if(chara != null )
		{
			// A voice plays only when Create preloaded a list for this voice_resource. Characters
			// without one are shown silently.
			if(!string.IsNullOrEmpty(chara.voice_resource))
			{
				if(m_SceneParam.m_VoiceDict != null)
				{
					if(m_SceneParam.m_VoiceDict.ContainsKey(chara.voice_resource))
					{
						CommonCharaVoiceList voice_list = m_SceneParam.m_VoiceDict[chara.voice_resource];
						if(voice_list != null)
						{
							voice_list.Play( CommonCharaVoiceList.EVoiceType.eExpertUp );
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Exposes the base ClearHistory through a public method.
	/// </summary>
	public void ResultClearHistory() {
		ClearHistory();
	}
	
	//=================リザルト初期化======================

	private void RequestResultInit()
	{
		//リクエストチェックをインクリメント
		m_requestCheck++;
		
		// データ送信部 ------------------------------------------------------
		RequestData_ResultInit iRequest = new RequestData_ResultInit();
		//バトルIDを送信
		iRequest.battle_id	= LantaTec.RuntimeData.CurrentBattleId;
		// ダミー相手ID
		iRequest.enemy_id   = LantaTec.RuntimeData.DummyEnemyId;
		/// バトルが終わったのでリセット
		LantaTec.RuntimeData.CurrentBattleId = 0;
		// Both ids are copied into the request before being reset to 0, so a later result init
		// does not send this battle's ids again.
		LantaTec.RuntimeData.DummyEnemyId    = 0;
		HttpRequestManager.Request( HttpRequestDefine.RESULT_INIT, iRequest,
		                           ResponseResultInit );
	}

	/// <summary>
	/// リザルト初期化レスポンス.
	/// </summary>
	private void ResponseResultInit( HttpMsgPackRequest response ){
		//成功時は共有データに保存
		if( response.isSuccess ){
			ResponseData_ResultInit iResponse = response.GetResponseData<ResponseData_ResultInit>();
			m_ServerData.commonData	= iResponse.common_data;
			m_ServerData.singleData	= iResponse.single_data;
			m_ServerData.shadowData	= iResponse.shadow_data;
			m_ServerData.syncData	= iResponse.sync_data;
			// The server's result type replaces the default set in Start, and OpenNextMenu
			// branches on it.
			m_SceneParam.resultType	= (Battle.RoomType)iResponse.common_data.result_type;
			
			int platoonNo = iResponse.common_data.select_platoon_no;
			// A selected platoon number of zero or below falls back to 1. For example, 0 becomes
			// 1.
			if(platoonNo <= 0)
			{
				platoonNo = 1;
			}
			
			LantaTec.PlatoonData beforePlatoonData = new LantaTec.PlatoonData();
			// Each panzer entry is initialised before Convert consumes it together with the
			// platoon and character arrays.
			foreach(LantaTec.PanzerData pd in iResponse.before_panzer_data)
			{
				pd.Init();
			}
			beforePlatoonData = new LantaTec.PlatoonData(platoonNo);
			beforePlatoonData.Convert(iResponse.before_platoon_data, iResponse.before_panzer_data, iResponse.before_chara_data);
			m_ServerData.commonData.beforePlatoonData = beforePlatoonData;
			
			LantaTec.PlatoonData afterPlatoonData = new LantaTec.PlatoonData();
			foreach(LantaTec.PanzerData pd in iResponse.after_panzer_data)
			{
				pd.Init();
			}
			afterPlatoonData = new LantaTec.PlatoonData(platoonNo);
			afterPlatoonData.Convert(iResponse.after_platoon_data, iResponse.after_panzer_data, iResponse.after_chara_data);
			m_ServerData.commonData.afterPlatoonData = afterPlatoonData;
			// The raw character arrays are kept as well, because Create compares them for expert
			// voice loading.
			m_ServerData.after_chara_data	= iResponse.after_chara_data;
			m_ServerData.before_chara_data	= iResponse.before_chara_data;

		}
		else{
		}
		
		//リクエストチェックをデクリメント
		m_requestCheck--;
	}

	//=================フレンド申請======================

	/// <summary>
	/// フレンド申請をリクエスト.
	/// </summary>
	public void RequestFriendSendRequest( int userId, string friendName ){
		//リクエストチェックをインクリメント
		m_requestCheck++;

		// データ送信部 ------------------------------------------------------
		RequestData_FriendSendRequest iRequest = new RequestData_FriendSendRequest();
		// The dialog text receives the friend name before the request is sent.
		iRequest.target_user_id	= userId;
		
		//申請中モーダル.
		AppSystemDialog dialog = AppSystem.Instance.SystemDialog;
		if( dialog != null ) {
			dialog.SetTextArgs( friendName );
		}

		HttpRequestManager.Request( HttpRequestDefine.RESULT_SEND_REQUEST, iRequest,
		                           ResponseFriendSendRequest );
	}

	/// <summary>
	/// フレンド申請のレスポンス.
	/// </summary>
	private void ResponseFriendSendRequest( HttpMsgPackRequest response ){
		//成功したら何もしない
		if( response.isSuccess ) {
		}
		
		// The response is stored whether or not it succeeded, leaving callers to inspect it. The
		// counter is decremented afterwards.
		m_SceneParam.m_Response = response;
		
		//リクエストチェックをデクリメント
		m_requestCheck--;
	}
};
