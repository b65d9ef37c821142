/*
 * Runs the my-page scene: Start resets the history to this scene, gets or creates the controller
 * parameters, then starts Create. Create sends the init request and waits for it, loads the BGM,
 * loads the top, present and login-bonus voice lists into m_SceneParam, opens the top menu and
 * plays its intro animation. Response handlers store server data in m_ServerData and push user,
 * header, footer badge and tutorial state into shared objects. Each request raises m_requestCheck
 * and each response lowers it. Registered popups are shown one at a time by NextPopup, and scene
 * changes play the top screen's out animation first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/**
 * @file MypageScene.cs
 * @brief マイページシーンクラスのソースファイル
 * @date 2014/12/05
 */


public class MypageScene : AppScene {
	//メニュー種類(追加された場合に対応しやすいようにintの列挙体)
	public enum EMenu : int {
		/// <summary>
		/// This is the only entry, so OpenMenu adds a window only for id 0; any other id matches no
		/// case and adds nothing.
		/// </summary>
		eTop = 0,	//トップ
	};

	//コントローラパラメータ情報(なければ無くても良い)
	public class MypageCtrlParam : AppScene.CtrlParam {

		// 追加情報
		public bool from_title;
		/// <summary>
		/// Set by RegisterPopup and cleared by NextPopup once every registered popup has been
		/// shown.
		/// </summary>
		public bool register_popup;					///< ポップアップ登録
		public LantaTec.VoiceDataGroup m_TopVoice;    //!< ボイス
        /// <summary>
        /// Create sets this to true only when the top voice list actually loads; otherwise it keeps
        /// the false value set by the constructor.
        /// </summary>
        public bool m_PlayTopVoice;                 //!<ボイスを再生したか？
        /// <summary>
        /// Created when the first character voice list loads, so it stays null when no character
        /// voice loads.
        /// </summary>
        public List<LantaTec.VoiceDataGroup> m_PresentVoiceList;	///< プレゼント更新ボイスリスト
		public LantaTec.VoiceDataGroup m_LoginVoice;	///< ログインボーナスボイス

        public MypageCtrlParam() {
            m_PlayTopVoice = false;
        }
    };

	///通信時に利用するデータ
	public class MypageSeverData
	{
		//ユーザ情報
		public LantaTec.UserParamData userData;
		//プレゼント情報
		public LantaTec.PresentBoxData[] presentData;
		//受信成功プレゼント情報
		public LantaTec.PresentBoxData[] successPresentData;
		//所持キャラクター情報
		public LantaTec.CharaData_Mypage[] characterData;
		//所持戦車情報
		public LantaTec.PanzerData_Mypage[] panzerData;
		//ログインボーナス情報
		public LantaTec.LoginBonusData loginBonusData;
		//バナー一覧
		public LantaTec.BannerData[] bannerData;
		//pvs結果
		public LantaTec.PvSResultData pvsResultData;
		//トップボイス
		public LantaTec.SceneVoiceData topVoiceData;

	}


	/// <summary>
	/// Filled only by the response handlers; a failed init response leaves these fields null, and
	/// Create checks each one before using it.
	/// </summary>
	public MypageSeverData m_ServerData = new MypageSeverData();

	//プレゼント情報
	public LantaTec.PresentBoxData[] presentData {get{return m_ServerData.presentData;}}
	//ログインボーナス取得情報
	public LantaTec.LoginBonusData loginBonusData { get { return m_ServerData.loginBonusData; } }

	[SerializeField]
	LantaTec.MenuTitle menuTitle = new LantaTec.MenuTitle("マイページ");

	MypageTopController m_CtrlTop;

	// 追加情報
	public MypageScene.MypageCtrlParam m_SceneParam = new MypageScene.MypageCtrlParam();

	/// <summary>
	/// Index of the next entry in m_PopupList to invoke; NextPopup increments it after each invoke
	/// and the shown code never resets it.
	/// </summary>
	int m_PopupCount;					///< 表示したポップアップのカウント
	List<System.Action> m_PopupList = new List<System.Action>();	///< ポップアップ用のリスト
	System.Action m_PopupFinishFunc;	///< ポップアップ終了による関数

    public System.Action PopupFinishFunc
    {
        get { return m_PopupFinishFunc; }
        set { m_PopupFinishFunc = value; }
    }

	protected override void Start()
	{
		base.Start();

		CMNDebug.Log("Mypage Start");

		//フッターメニューのタイトル変更
		DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.Title = menuTitle.Text;

		//履歴クリア
		ClearHistory();
		// History is cleared first, so after this call it holds only this scene.
		AddHistory(AppScene.m_ActiveSceneName,
			null,
			DrariLia.SceneBase.HISTORY_MODE.SCENE);

		// The menu id is read here because Create later passes it to OpenMenu.
		m_MenuId = GetSceneParamMenuId();

		// The as cast gives null when the parameter is missing or of another type; a new one is
		// then registered so later readers share this same instance.
		m_SceneParam = GetSceneParamCtrl() as MypageCtrlParam;
		//パラメータがない時は生成
		if (m_SceneParam == null)
		{
			//パラメータを生成し
			m_SceneParam = new MypageCtrlParam();
			//シーンパラメータに登録
			SetSceneParamCtrl(m_SceneParam);
		}

		//成功時にメニュー生成する
		StartCoroutine(Create());
    }

	/**
     * @brief Create
     * データリセット
     */
	protected IEnumerator Create(bool historyEnable = true)
	{
		//通信(マイページ画面全体分の情報セット)
		RequestMypageInit();

		// Control stays here until the init request has been handled, so m_ServerData is filled
		// before anything below reads it.
		yield return StartCoroutine(RequestWait());

        DrariLia.CMNBehaviour<AppSystem>.Instance.ShowLoading(false);

		yield return null;

		yield return StartCoroutine(DrariLia.SoundManager.yieldGetSoundData(
											"everyday_theme",
											DrariLia.SoundType.BGM,
											FinishLoadBGM));

		//トップボイスがあれば再生
		if (m_ServerData.topVoiceData != null
			&& !string.IsNullOrEmpty(m_ServerData.topVoiceData.list_resource))
		{
            // After each load, GetLoadVoiceList is read at once to pick up the list that was just
            // loaded, so each load must stay paired with the read that follows it.
            yield return this.StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(
                  m_ServerData.topVoiceData.list_resource
                  , LantaTec.ECharaVoiceType.eCommon
                  , this.gameObject
                  , false));

            CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
            if (voice_list != null)
            {
				m_SceneParam.m_TopVoice = new LantaTec.VoiceDataGroup();
				m_SceneParam.m_TopVoice.voice_data = m_ServerData.topVoiceData;
				m_SceneParam.m_TopVoice.voice_list = voice_list;
				m_SceneParam.m_PlayTopVoice = true;
            }
		}

		//プレゼントBOX通知ボイスがあれば再生
		if (m_ServerData.characterData != null)
		{
			foreach (LantaTec.CharaData_Mypage chara in m_ServerData.characterData)
			{
				// Null entries and characters without a voice resource are skipped, so the present
				// voice list can be shorter than characterData or stay null.
				if (chara == null || string.IsNullOrEmpty(chara.voice_resource))
				{
					continue;
				}

				yield return this.StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(
					  chara.voice_resource
					  , LantaTec.ECharaVoiceType.eCommon
					  , this.gameObject
					  , true));

				CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
				if (voice_list != null)
				{
					if (m_SceneParam.m_PresentVoiceList == null)
					{
						//初期化
						m_SceneParam.m_PresentVoiceList = new List<LantaTec.VoiceDataGroup>();
					}

					LantaTec.VoiceDataGroup voice = new LantaTec.VoiceDataGroup();
					// Present and login-bonus voices carry only the loaded list; only the top
					// voice also keeps its server voice data.
					voice.voice_data = null;
					voice.voice_list = voice_list;
					m_SceneParam.m_PresentVoiceList.Add(voice);
				}
			}
		}

		//ログインボーナスボイスがあれば再生
		if (m_ServerData.loginBonusData != null
			&& m_ServerData.loginBonusData.voice != null
			&& !string.IsNullOrEmpty(m_ServerData.loginBonusData.voice.list_resource)
			)
		{
			yield return this.StartCoroutine(LoadVoiceList<CommonCharaVoiceList>(
				  m_ServerData.loginBonusData.voice.list_resource
				  , LantaTec.ECharaVoiceType.eCommon
				  , this.gameObject
				  , false));

			CommonCharaVoiceList voice_list = GetLoadVoiceList<CommonCharaVoiceList>();
			if (voice_list != null)
			{
				LantaTec.VoiceDataGroup voice = new LantaTec.VoiceDataGroup();
				voice.voice_data = null;
				voice.voice_list = voice_list;
				m_SceneParam.m_LoginVoice = voice;
			}
		}

		//トップ画面生成
		OpenMenu(m_MenuId, historyEnable);

		// The intro animation is started here, after the texture wait, because it may not be
		// started elsewhere.
		yield return StartCoroutine(WaitChangeTexture());

		//TIPSが出ない可能性もあるので
		m_CtrlTop.PlayAnim(MypageTopController.ANIM_TYPE.IN);

		//表示
		DrariLia.CMNBehaviour<AppSystem>.Instance.HideLoading(false);

		//エフェクト表示後にポップアップが出ないようにするため
		//表示後に後処理
		StartCoroutine(AfterStart());
	}

    /// <summary>
    /// Callback passed to the BGM load above; it plays the loaded sound data as soon as it arrives.
    /// </summary>
    private void FinishLoadBGM(DrariLia.SoundData data)
    {
        CMNDebug.Log("FinishLoadBGM");
        DrariLia.BGMPlayer.Play(data, true);
    }

    public override void Update()
    {
        base.Update();
	}

    //表示メニュを展開する
    public override void OpenMenu(int _menuId, AppScene.CtrlParam ctrlParam = null, bool _historyEnable = true, bool closeEnable = true)
	{
		int menuId = _menuId;
		bool historyEnable = _historyEnable;

        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

		//今開くメニュ
		MypageScene.EMenu menu = (MypageScene.EMenu)menuId;
        // The int id is cast to EMenu; values outside the enum fall through the switch without
        // adding a menu.
        switch (menu)
        {
            //トップ
            case EMenu.eTop: { AddMenu(this.OpenTop()); break; }
        }
	}


	/**
	* @brief トップ画面の生成
	*/
	WindowBase OpenTop()
	{
        // The top prefab is created once and its controller is reused; each call reopens it and
        // refreshes its data.
        if (m_CtrlTop == null)
        {
            GameObject obj_top = CreateLinkPrefab("MypageTop");
            m_CtrlTop =  obj_top.GetComponent<MypageTopController>();
        }

        //ウィンドウOPEN
        m_CtrlTop.Open();
        m_CtrlTop.SetData();

        return m_CtrlTop;
	}

	/// <summary>
	/// ポップアップ登録
	/// </summary>
	public void RegisterPopup(System.Action _openFunc)
	{
		m_SceneParam.register_popup = true;
		m_PopupList.Add(_openFunc);
	}

	/// <summary>
	/// 次のポップアップ
	/// </summary>
	public void NextPopup()
	{
		// Example with two registered popups: the first call invokes entry 0 and the second
		// invokes entry 1, which brings the count to 2. The third call finds Count <= 2, clears
		// both flags and runs the finish callback. With an empty list, the finish callback runs on
		// the first call.
		if (m_PopupList.Count <= 0 || m_PopupList.Count <= m_PopupCount)
		{
			m_SceneParam.register_popup = false;
			m_SceneParam.from_title = false;
			if (m_PopupFinishFunc != null)
			{
				m_PopupFinishFunc.Invoke();
			}
			return;
		}

		// This check always passes once the early return above has been skipped.
		if (m_PopupList.Count > m_PopupCount)
		{
			m_PopupList[m_PopupCount].Invoke();
			m_PopupCount++;
		}
	}

	//シーン遷移が要求されたときの処理
	public override void ChangeScene(string sceneName,
						object param = null,
						bool fadeEnable = true,
						bool historyEnable = true)
	{
		// When the top window exists, its out animation starts and the base scene change is
		// deferred to a coroutine; otherwise the change happens at once.
		if (m_CtrlTop != null)
		{
			m_CtrlTop.PlayAnim(MypageTopController.ANIM_TYPE.OUT);
			StartCoroutine(
				CloasePlayAnim(sceneName, param, fadeEnable, historyEnable)
				);
		}
		else
		{
			base.ChangeScene(sceneName, param, fadeEnable, historyEnable);
		}
	}

	/// <summary>
	/// クローズアニメ後の処理
	/// </summary>
	IEnumerator CloasePlayAnim(string sceneName,
						object param,
						bool fadeEnable,
						bool historyEnable)
	{
		// Waits a single frame, not the full length of the out animation, before handing over to
		// the base scene change.
		yield return 0;

		base.ChangeScene(sceneName, param, fadeEnable, historyEnable);
	}

	/**
	 * @brief トップ画面情報取得
	 */
	private void RequestMypageInit()
	{
		// The counter goes up before the request is sent; the response handler lowers it whether
		// the request succeeds or fails.
		m_requestCheck++;
		// マイページ情報を要求
		HttpRequestManager.Request(HttpRequestDefine.MYPAGE_INIT, null, ResponseMypageInit);
	}
	private void ResponseMypageInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			// 正常応答の場合エラーなし
			// レスポンスデータ取得
			ResponseData_MypageInit res = response.GetResponseData<ResponseData_MypageInit>();

			// The user data is initialized before it is stored and passed to FrontMenu.
			res.userData.Init();

			// 各情報を保存
			m_ServerData.userData			= res.userData;
            FrontMenu.SetUserParam(m_ServerData.userData);
			m_ServerData.presentData		= res.presentData;
			m_ServerData.characterData		= res.characters;
			m_ServerData.panzerData			= res.tanks;
			m_ServerData.loginBonusData		= res.loginBonusData;
			m_ServerData.bannerData			= res.bannerData;
			m_ServerData.pvsResultData		= res.pvsResultData;
			m_ServerData.topVoiceData		= res.voice;

            //クエストがライミ付きなら申請ボタンのEnableを変更
            DrariLia.CMNBehaviour<FrontMenu>.Instance.Header.SetLimitedQuestButton(res.limited_quest_enable);

			DrariLia.CMNBehaviour<FrontMenu>.Instance.Footer.SetPvPActive(res.competition_enable);

			//Footerメニュのバッジ更新
			LantaTec.FooterBadgeData footerData = new LantaTec.FooterBadgeData();
			footerData.quest_new = res.quest_new_enable;
			footerData.formation_data = res.formation_badge_data;
			// The formation badge data may be absent, so Init runs only when it is present.
			if (footerData.formation_data != null)
			{
				//初期化する
				footerData.formation_data.Init();
			}
			footerData.gacha_data = res.gacha_badge_data;
			footerData.menu_new = res.menuNewEnable;
			FooterBadgeController ctrlFooterBadge = FrontMenu.GetFooterBadgeController();
			ctrlFooterBadge.SetData(footerData);

			// チュートリアル表示済みフラグ設定
			if (res.tutorial_state != null && res.tutorial_state.Length > 0)
			{
				// ロードしてない場合は行う
				if (!SaveDataAccessor<SDUserData>.IsLoaded)
				{
					SaveDataAccessor<SDUserData>.Load();
				}
				// ユーザできるにチュートリアル表示済みを渡す
				SDUserData saveData = SaveDataAccessor<SDUserData>.Data;
	
				for (int i=0;i<res.tutorial_state.Length;++i)
				{
					saveData.user.SetTutorialReadFlag(res.tutorial_state[i]);
				}

				// データ上書き
				SaveDataAccessor<SDUserData>.Data = saveData;
				// データを保存する
				SaveDataAccessor.Save(typeof(SDUserData));
			}
		}
		// チェックを一つ減らす
		m_requestCheck--;
	}

	/**
	 * @brief プレゼント受け取り操作通信
	 */
    public void ReceivePresentRequest(int[] _mailIds)
	{
		// Raised here and lowered in ReceivePresentResponse, matching the pattern used by the init
		// request.
		m_requestCheck++;

		// リクエストデータ作成
		RequestData_MypageReceivePresent reqData		= new RequestData_MypageReceivePresent();
		reqData.mail_id_list							= _mailIds;

		// プレゼント受け取り操作通信(リクエスト)
		HttpRequestManager.Request(HttpRequestDefine.MYPAGE_RECEIVE_PRESENT, reqData, ReceivePresentResponse);
	}
	/// <summary>
	/// プレゼント受け取り操作通信(レスポンス)
	/// </summary>
	/// <param name="response">プレゼント受け取り操作の通信結果</param>
	private void ReceivePresentResponse(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			// 正常応答の場合エラーなし

			// レスポンスデータ取得
			ResponseData_MypageReceivePresent res	= response.GetResponseData<ResponseData_MypageReceivePresent>();

			// 「プレゼント一覧情報」を保存
			m_ServerData.presentData				= res.mail_list;
			// Both present arrays are replaced with the response data, not merged, and are left
			// unchanged when the request fails.
			m_ServerData.successPresentData = res.mail_list_success;
				
		}
		// チェックを一つ減らす
		m_requestCheck--;
	}

}
