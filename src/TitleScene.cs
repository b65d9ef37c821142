/*
 * Drives the title screen. Start hides the header and footer, loads the user save data, gets or
 * registers the scene parameter, reloads volume, plays the main theme and starts Create. Create
 * sends the maintenance check, loads the text bundle when the recorded version is cached, and
 * yields on RequestWait. It then opens the maintenance menu if play is not enabled and the
 * requested menu otherwise. Each request increments m_requestCheck and its response decrements it.
 * A transfer sends a fresh GUID pass phrase and, on success, saves it with the returned user id
 * into the save data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LantaTec.UI;
using DrariLia;
using DrariLia.Tutorial;

/// <summary>
/// タイトル
/// </summary>
public class TitleScene : AppScene
{
	/// <summary>
	/// Both controllers are created from link prefabs on their first open and reused after that.
	/// </summary>
	TitleTopController			m_CtrlTop;					// トップ
	TitleMaintenanceController	m_Maintenance;              // メンテナンス


    /// <summary>
    /// Loaded lazily by Start and by each request method that finds it null.
    /// </summary>
    SDUserData m_UserData;

	/// <summary>
	/// Start replaces this with the scene system's parameter, or registers this fresh one when none
	/// is set.
	/// </summary>
	public TitleCtrlParam m_SceneParam = new TitleCtrlParam();

	/// <summary>
	/// play_enable defaults to false, so when the maintenance check does not succeed, Create opens
	/// the maintenance menu.
	/// </summary>
	public TitleSeverData m_ServerData = new TitleSeverData();

    /// <summary>
    /// Generated by RequestTransfer and kept until ResponseTransfer stores it as the user's pass
    /// phrase.
    /// </summary>
    string m_PassPhrase = string.Empty;

    /// <summary>
    /// メニュー
    /// </summary>
    public enum EMenu : int
    {
		eTop,               // なにかしらのボタンタップ待ち
        eMaintenance,       //メンテナンス中
    }
	
	/// <summary>
	/// タイトル操作パラメータ
	/// </summary>
	public class TitleCtrlParam : CtrlParam
	{
		public TitleTopController.EType	m_TitleType;
	}

	public class TitleSeverData
	{
		/// <summary>
		/// Set to true by a successful transfer response.
		/// </summary>
		public bool m_transfer = false;

		public bool play_enable;

        public string maintenance_message;

        public int maintenance_type;

        /// <summary>
        /// Filled only by a successful transfer-code response and stays empty otherwise.
        /// </summary>
        public string transfer_code = string.Empty;

	}


	protected override void Awake()
	{
		FirstAwake();

		base.Awake();
	}

    protected override void Start()
    {
		base.Start();
        
        CMNDebug.Log("Title Start");
        // Header and footer are hidden only when FrontMenu exists.
        if (FrontMenu.IsExist)
        {
            //フッターとヘッダーの表示切り替え
            FrontMenu.SwitchDisplayHeader(false,false);
            FrontMenu.SwitchDisplayFooter(false,false);
        }

        //ユーザのセーブデータの取得
        if (m_UserData == null)
        {
            SaveDataAccessor<SDUserData>.Load();

            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }
        
        // Create may override this id with the maintenance menu.
        m_MenuId = GetSceneParamMenuId();
		
		m_SceneParam = GetSceneParamCtrl() as TitleCtrlParam;
		if( m_SceneParam == null )
		{
			m_SceneParam	= new TitleCtrlParam();
			
			SetSceneParamCtrl(m_SceneParam);
		}

        //音量の再設定
        AppUtil.LoadVolume();

        AudioClip bgm = CMNResources.Load("Sounds/BGM/main_theme", typeof(AudioClip)) as AudioClip;
        BGMPlayer.Play(bgm, true, 1f, 1f);

        // History is enabled only when back is not enabled in the scene parameter.
        StartCoroutine(Create(!GetSceneParamBackEnable()));
    }

    protected override void OnDirectStart()
    {
       
    }

    protected IEnumerator Create(bool historyEnable = true)
    {
        TitleScene.EMenu nMenuId = (TitleScene.EMenu)m_MenuId;
       
        // Sent before the text loading, so the server round trip overlaps it.
        RequestCheckMaintenance();
        
        FILE_LIST fileData = m_UserData.textFileData;

        // The text bundle is loaded only when the save data records a file name and CMNResources
        // reports that version as cached. Otherwise the text is not loaded here.
        if (fileData != null && !string.IsNullOrEmpty(fileData.name))
        {
            if (CMNResources.IsVersionCached((fileData.name + "." + fileData.type), fileData.ver))
            {
                CMNResources.Add(fileData.name, fileData, CMNResources.ResourcesData.TYPE.ASSET_BINARY);

                // テキストロード
                yield return StartCoroutine(CMNResources.yieldAssetBundle(this, "Text"));

                yield return StartCoroutine(TextData.LoadTextFile());
            }
        }
        

        // play_enable must not be read until the maintenance response has arrived.
        yield return StartCoroutine(RequestWait());

        if (!m_ServerData.play_enable)
        {
            m_MenuId = (int)EMenu.eMaintenance;
        }

        // Uses m_MenuId rather than nMenuId, so the maintenance override above is honoured.
        OpenMenu(m_MenuId, m_SceneParam, historyEnable);

        StartCoroutine(AfterStart());
    }

    /// <summary>
    /// メニューを開く
    /// </summary>
    /// <param name="menuId">Menu identifier.</param>
    public override void OpenMenu(int menuId, CtrlParam ctrlParam = null, bool historyEnable = true, bool closeEnable = true)
    {
        // Base handling runs first. Ids outside EMenu add no window.
        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

        switch ((EMenu)menuId)
        {
            case EMenu.eTop:
                AddMenu(OpenTop());
                break;
            case EMenu.eMaintenance:
                AddMenu(OpenMaintenance());
                break;
        }
    }

    /// <summary>
    /// メニューを閉じる
    /// </summary>
    /// <param name="prm"></param>
    public override void CloseMenu(SceneParam prm)
    {
        base.CloseMenu(prm);

        if(FrontMenu.IsExist && FrontMenu.Instance.Header != null)
        {
            // Clears any back-button callback left on the header by the closed menu.
            FrontMenu.Instance.Header.ButtonBackFunction = null;
        }
    }

    WindowBase OpenTop()
    {
		// Returns null and adds nothing when the prefab is missing. SetData runs after Open with
		// the title type from the scene parameter.
		if( m_CtrlTop == null )
		{
            LinkPrefab prefab = GetLinkPrefab("TitleTop");
			if( prefab != null )
			{
                GameObject p = prefab.Create();
                m_CtrlTop = p.GetComponent<TitleTopController>();
			}
		}
		
		if( m_CtrlTop != null )
		{
			m_CtrlTop.Open();
			m_CtrlTop.SetData(m_SceneParam.m_TitleType);
		}

        return m_CtrlTop;
    }

    WindowBase OpenMaintenance()
    {
        // Same create-once pattern as OpenTop.
        if (m_Maintenance == null)
        {
            LinkPrefab prefab = GetLinkPrefab("CmnTitleMaintenance");
            if (prefab != null)
            {
                GameObject p = prefab.Create();
                m_Maintenance = p.GetComponent<TitleMaintenanceController>();
            }
        }

        if (m_Maintenance != null)
        {
            m_Maintenance.Open();
            m_Maintenance.SetData();
        }

        return m_Maintenance;
    }



    /// <summary>
    /// 引き継ぎ番号の問い合わせリクエスト
    /// </summary>
    public void RequestGetTransferCode()
    {
        if (m_UserData == null)
        {
            SaveDataAccessor<SDUserData>.Load();

            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }

        // Without a stored pass phrase no request is sent and the counter is left untouched, so
        // nothing is waited on.
        if(string.IsNullOrEmpty(m_UserData.user.passPhrase))
        {
            return;
        }

        // Incremented only after the early return and balanced by the decrement in the response.
        m_requestCheck++;

        LantaTec.RuntimeData.UserId = m_UserData.user.userID;
        HttpRequestManager.UserId = LantaTec.RuntimeData.UserId;

        RequestData_TitleGetTransferCode request = new RequestData_TitleGetTransferCode();

        request.pass_phrase = m_UserData.user.passPhrase;

        HttpRequestManager.Request(HttpRequestDefine.TITLE_GET_TRANSFER, request, ResponseGetTransferCode);

    }

    void ResponseGetTransferCode(HttpMsgPackRequest response)
    {
        ResponseData_TitleGetTransferCode data = response.GetResponseData<ResponseData_TitleGetTransferCode>();

        // The transfer code is kept only on success, but the counter is decremented in every case.
        if (data.isSuccess)
        {
           m_ServerData.transfer_code = data.transfer_code;

        }

        m_requestCheck--;
    }

    //メンテナンスのチェックリクエスト
    public void RequestCheckMaintenance()
    {

        // Incremented first, before the save data is loaded.
        m_requestCheck++;

        //ユーザのセーブデータの取得
        if (m_UserData == null)
        {
            SaveDataAccessor<SDUserData>.Load();

            m_UserData = SaveDataAccessor<SDUserData>.Data;
        }

        // With no stored pass phrase, the request goes out under user id 0 and carries that empty
        // or null pass phrase.
        if (string.IsNullOrEmpty(m_UserData.user.passPhrase))
        {
            LantaTec.RuntimeData.UserId = 0;
            HttpRequestManager.UserId = 0;
        }
        else
        {
            LantaTec.RuntimeData.UserId = m_UserData.user.userID;
            HttpRequestManager.UserId = LantaTec.RuntimeData.UserId;
        }

        RequestData_TitleCheckMaintenance request = new RequestData_TitleCheckMaintenance();

        request.pass_phrase = m_UserData.user.passPhrase;

       
        HttpRequestManager.Request(HttpRequestDefine.TITLE_CHECK_MAINTENANCE, request, ResponseCheckMaintenance);
    }

    //メンテナンスのチェック結果
    void ResponseCheckMaintenance(HttpMsgPackRequest response)
    {

        ResponseData_TitleCheckMaintenance data = response.GetResponseData<ResponseData_TitleCheckMaintenance>();

        if (data.isSuccess)
        {
            m_ServerData.play_enable = data.play_enable;
            m_ServerData.maintenance_message = data.message;
            m_ServerData.maintenance_type = data.type;
        }

        m_requestCheck--;
    }

    
    //引き継ぎ処理リクエスト
    public void RequestTransfer(string _transfer_code)
    {
        m_requestCheck++;

        RequestData_TitleTransfer request = new RequestData_TitleTransfer();

        request.transfer_code = _transfer_code;

        // A new GUID on every call. A second call before the first response overwrites it, so the
        // response saves the latest one.
        m_PassPhrase = Guid.NewGuid().ToString();

        request.pass_phrase = m_PassPhrase;

        request.device_id = UnityEngine.SystemInfo.deviceUniqueIdentifier;

        request.platform = AppUtil.GetPlatform();


        HttpRequestManager.Request(HttpRequestDefine.TITLE_TRANSFER, request, ResponseTransfer);

    }

    //引き継ぎ結果レスポンス
    public void ResponseTransfer(HttpMsgPackRequest response)
    {

        // Save data changes only when both the transport and the response data report success. The
        // counter is decremented either way.
        if (response.isSuccess)
        {
            ResponseData_TitleTransfer data = response.GetResponseData<ResponseData_TitleTransfer>();

            if (data.isSuccess)
            {
                LantaTec.RuntimeData.UserId = (uint)data.user_id;
                HttpRequestManager.UserId = LantaTec.RuntimeData.UserId;

                LantaTec.RuntimeData.AuthToken = data.auth_token;

                //セーブデータに保存ー
                m_UserData.user.userID = (uint)data.user_id;
                m_UserData.user.passPhrase = m_PassPhrase;
                // A null or empty tutorial_state leaves the read flags as they were.
                if (data.tutorial_state != null && data.tutorial_state.Length > 0)
                {
                    // ユーザーの既読チュートリアルフラグを設定
                    foreach (int tutorialId in data.tutorial_state)
					{
                        m_UserData.user.SetTutorialReadFlag (tutorialId);
                    }
                }

                // Written back to the accessor first, then persisted.
                SaveDataAccessor<SDUserData>.Data = m_UserData;
                SaveDataAccessor.Save(typeof(SDUserData));
              
                // The flag is set on whichever scene SceneBase.Instance holds.
                TitleScene titleScene = SceneBase.Instance as TitleScene;
                titleScene.m_ServerData.m_transfer = true;
            }
        }

        m_requestCheck--;

    }

}
