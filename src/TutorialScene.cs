/*
 * Drives the opening tutorial scene: Start reads the saved user data and picks the first menu,
 * Create waits for pending requests and then opens it, and OpenMenu sends each menu id to a panel
 * or a tutorial animation. A new user sees the top animation, then the name panel; the
 * registration and rename requests fill m_SceneParam with the response and a success flag for that
 * panel to read. After the explanation animation, the scene marks two tutorial steps finished and
 * asks the server for a tutorial battle. It switches to the Battle scene on success or replays the
 * explanation on failure. m_requestCheck is raised before each request and lowered in its response
 * handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DrariLia;

public class TutorialScene : AppScene
{
    // ----------------------------------------
    #region EMenu
    public enum EMenu
    {
        /// <summary>
        /// The numeric values are used directly as menu ids: RunTutorialStartup1 opens 1 and a
        /// failed room request opens 2, so renumbering breaks those calls.
        /// </summary>
        eTop = 0,
        eName = 1,
        eExplain = 2,
    }
    #endregion // EMenu

    // ----------------------------------------
    #region パブリック変数

    // 制御パラメータ
    [HideInInspector]
    public TutorialCtrlParam m_SceneParam = new TutorialCtrlParam();

    // サーバーデータ
    [HideInInspector]
    public TutorialServerData m_ServerData = new TutorialServerData();

    #endregion // パブリック変数

    // ----------------------------------------
    #region インスペクター変数
    [DisplayName("切り替え背景")]
    [SerializeField]
    private GameObject m_objBG;

    #endregion // インスペクター変数

    // ----------------------------------------
    #region プライベート変数

    // 名前入力パネル
    private TutorialTopController		m_CtrlTop = null;
    
    // ユーザーデータ
    private SDUserData                  m_UserData = null;

    #endregion // プライベート変数

    #region MonoBehavior
    // ----------------------------------------------------------------
    /// <summary>
    /// 起動
    /// </summary>
    protected override void Start()
    {
        base.Start();
        CMNDebug.Log("Tutorial Start");

        // ユーザーデータ
        m_UserData = SaveDataAccessor<SDUserData>.Data;

        // リトライなどの場合説明から開始
        if(string.IsNullOrEmpty(m_UserData.user.passPhrase) == false)
        {
            // A non-empty pass phrase means registration has already run, so the top animation and
            // name input are skipped and the flow goes straight to the explanation; otherwise
            // m_MenuId keeps its current value.
            m_MenuId = (int)EMenu.eExplain;
        }
        
        // History is recorded only when the scene parameters have back navigation disabled; the
        // menu is opened inside the coroutine so that it waits for pending requests first.
        StartCoroutine(Create(GetSceneParamBackEnable() == false));
    }

    #endregion // MonoBehavior

    // ----------------------------------------------------------------
    /// <summary>
    /// 生成
    /// </summary>
    /// <returns>コルーチン</returns>
    protected IEnumerator Create(bool historyEnable = true)
    {
        //---------------------------
        // 通信待ち
        yield return StartCoroutine(RequestWait());

        //---------------------------
        // メニュー表示
        OpenMenu(m_MenuId, m_SceneParam, historyEnable);

        // 開始後の処理
        StartCoroutine(AfterStart());
    }

    #region 表示制御
    // ----------------------------------------------------------------
    /// <summary>
    ///  メニューを開く
    /// </summary>
    public override void OpenMenu(int menuId, AppScene.CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
    {
        // 中央パネルにサブメニューを生成して表示しておく
        base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

        // The base call runs first and the switch then shows the content; only the name panel goes
        // to AddMenu, because it is the only case that returns a window. An id outside the enum
        // matches no case and shows nothing beyond the base call.
        EMenu eId = (EMenu)menuId;
        switch(eId)
        {
            case EMenu.eTop:        OpenTop();         break;
            case EMenu.eName:       AddMenu(OpenName());       break;
            case EMenu.eExplain:    OpenExplain();       break;
        }
    }
    
    // ----------------------------------------------------------------
    /// <summary>
    ///  メニューを開く
    /// </summary>
    public override void OpenMenu(int menuId, bool historyEnable = true, bool closeEnable = true)
    {
        // This overload reuses the scene's own m_SceneParam, so responses written there reach the
        // opened menu.
        OpenMenu(menuId, m_SceneParam, historyEnable, closeEnable);
    }
    
    // ----------------------------------------------------------------
    /// <summary>
    ///  メニューを閉じる
    /// </summary>
    public override void CloseMenu(SceneParam prm)
    {
        base.CloseMenu(prm);
    }

    #endregion // 表示制御

    #region Open・Close関数
    // ----------------------------------------------------------------
    /// <summary>
    /// ToP表示
    /// </summary>
    public void OpenTop()
    {
        // The switchable background stays hidden during the opening animation and the name input.
        m_objBG.SetActive(false);
        
        // アニメーション開始
        StartCoroutine(RunTutorialStartup1());
    }
    
    // ----------------------------------------------------------------
    /// <summary>
    /// ToP表示
    /// </summary>
    public IEnumerator RunTutorialStartup1()
    {
        TutorialManager mng = TutorialManager.Load();
        yield return StartCoroutine(mng.Play("startup1"));
        // The name menu (id 1) opens only after the startup1 sequence has finished playing.
        OpenMenu( 1, true );
    }
    
    // ----------------------------------------------------------------
    /// <summary>
    /// 名前入力
    /// </summary>
    private WindowBase OpenName()
    {
        m_objBG.SetActive(false);
        
        // 選択パネルの表示
        if(m_CtrlTop == null)
        {
            // The register panel is built from the linked prefab once and cached in m_CtrlTop, and
            // later visits reuse it; if the link is missing, m_CtrlTop stays null and the method
            // returns null.
            LinkPrefab link = base.GetLinkPrefab("TurorialRegister");
            if(link != null)
            {
                GameObject go = link.Create();
                m_CtrlTop = go.GetComponent<TutorialTopController>();
            }
        }
        
        // パネルの表示/非表示
        if(m_CtrlTop != null)
        {
            m_CtrlTop.Open();
            // Each opening resets the panel to its input step, even when the panel is reused.
            m_CtrlTop.SetData(TutorialTopController.ESeq.eInput);
        }
        return m_CtrlTop;
    }
    
    // ----------------------------------------------------------------
    /// <summary>
    /// 説明
    /// </summary>
    public void OpenExplain()
    {
        m_objBG.SetActive(true);
        // The background animation is optional; without an Animation component the background just
        // appears.
        if(m_objBG.GetComponent<Animation>() != null)
        {
            m_objBG.GetComponent<Animation>().Play();
        }
        
        // アニメーション開始
        StartCoroutine(RunTutorialStartup3());
    }

    // ----------------------------------------------------------------
    /// <summary>
    /// 説明表示
    /// </summary>
    public IEnumerator RunTutorialStartup3()
    {
        TutorialManager mng = TutorialManager.Load();
        yield return StartCoroutine(mng.Play("startup3"));
        // Both tutorial steps are marked finished before the room request, so a retry after a
        // failed request replays startup3 and marks them again.
        AppUtil.TutorialFinish(AppDefine.ETutorialFinishType.MAIN_BATTLE_02);
        AppUtil.TutorialFinish(AppDefine.ETutorialFinishType.MAIN_USER);
        RequestTutorialCreateRoom();
    }
    #endregion // Open・Close関数

    #region サーバー通信
    // ------------------------------------------------------------------------
    /// <summary>
    /// ユーザーIDを設定
    /// </summary>
    public void SetUserData(ResponseData_LoginStartup data)
    {
        // ユーザーを保存する
        LantaTec.RuntimeData.UserId = data.user_id;
        LantaTec.RuntimeData.UserName = data.user_name;
        LantaTec.RuntimeData.AuthToken = data.auth_token;

        // The login result goes to the runtime data first and is then copied into the HTTP
        // manager, so later requests carry this user id and token.
        HttpRequestManager.UserId = LantaTec.RuntimeData.UserId;
        HttpRequestManager.AuthToken = LantaTec.RuntimeData.AuthToken;
        
        // ユーザーデータにユーザーIDを格納しておく
        m_UserData.user.userID = data.user_id;
        // The id is written back into the shared saved data and saved at once, together with the
        // pass phrase that RequestStartup set on the same object.
        SaveDataAccessor<SDUserData>.Data = m_UserData;
        
        // ユーザー情報をセーブ
        SaveDataAccessor.Save(typeof(SDUserData));
    }
    
    // ------------------------------------------------------------------------
    /// <summary>
    /// チュートリアルバトルの作成をリクエスト
    /// </summary>
    void RequestTutorialCreateRoom()
    {
        // チュートリアル用のバトルを生成
        m_requestCheck++;
        RequestData_TutorialCreateRoom request = new RequestData_TutorialCreateRoom();
        HttpRequestManager.Request(HttpRequestDefine.TUTORIAL_CREATE_ROOM, request, ResponseTutorialCreateRoom);
    }
    
    //------------------------------------------------------------------------
    /// <summary>
    /// チュートリアルバトルの作成成功
    /// </summary>
    void ResponseTutorialCreateRoom(HttpMsgPackRequest response)
    {
        // On failure the explanation menu is opened again, which replays startup3 and sends a new
        // room request.
        if (response.isSuccess)
        {
            // リスト情報
            ResponseData_TutorialCreateRoom hRoom = response.GetResponseData<ResponseData_TutorialCreateRoom>();
            CMNDebug.Log("create room battle_id = "+hRoom.battle_id);

            // ユーザーにチュートリアルバトルIDを登録し
            // SaveDataAccessorに保存しておく
            LantaTec.RuntimeData.CurrentBattleId = hRoom.battle_id;
            
            // ユーザーデータを保存しておく
            m_UserData = SaveDataAccessor<SDUserData>.Data;
            // The saved data is read again before the battle id is stored, so the write starts
            // from the current shared copy.
            m_UserData.user.tutorialBattleId = hRoom.battle_id;
            SaveDataAccessor<SDUserData>.Data = m_UserData;
            SaveDataAccessor.Save(typeof(SDUserData));
            
            // バトルのチュートリアルを開始
            ChangeScene("Battle");
        }
        else
        {
            OpenMenu( 2, true );
        }
        m_requestCheck--;
    }

    // ------------------------------------------------------------------------
    /// <summary>
    /// ユーザー登録をリクエスト
    /// </summary>
    public void RequestStartup(string playerName)
    {
        // A new GUID pass phrase is made on every registration attempt and sent along with the
        // device identifier.
        m_requestCheck++;
        
        // 新しいパスフレーズに更新しておく
        m_UserData.user.passPhrase = System.Guid.NewGuid().ToString();
        
        // 新規作成の場合エラーを表示しない
        CMNBehaviour<AppSystem>.Instance.IsErrorResponseDialog = false;

        // Input stays locked and the error dialog stays suppressed until ResponseStartup undoes
        // both.
        LockInput();
        RequestData_LoginStartup request = new RequestData_LoginStartup();
        request.device_id = SystemInfo.deviceUniqueIdentifier;
        request.pass_phrase = m_UserData.user.passPhrase;
        request.platform = "android";
        request.user_name = playerName;

        HttpRequestManager.Request(HttpRequestDefine.LOGIN_STARTUP, request, ResponseStartup);
    }
    
    // ------------------------------------------------------------------------
    /// <summary>
    /// ユーザー登録の応答
    /// </summary>
    public void ResponseStartup(HttpMsgPackRequest response)
    {
        // The flag starts false and becomes true only when both the transport and the server
        // result succeed; the response itself is always stored so the panel can inspect failures.
        m_SceneParam.m_StartupEnable = false;
        
        // エラー表示を再開しておく
        CMNBehaviour<AppSystem>.Instance.IsErrorResponseDialog = true;

        UnLockInput();
        if (response.isSuccess)
        {
            ResponseData_LoginStartup responseData = response.GetResponseData<ResponseData_LoginStartup>();
            if (responseData != null)
            {
                if (responseData.isSuccess)
                {
                    // ユーザーデータを保存する
                    SetUserData(responseData);
                    CMNDebug.Log(string.Format("create user={0}", responseData.user_id));
                    m_SceneParam.m_StartupEnable = true;
                }
                else
                {
                    // A failure reported by the server is only logged; the stored response carries
                    // it to the panel.
                    CMNDebug.Log("Error: "+responseData.response_code);
                }
            }
        }
        m_SceneParam.m_Response = response;
        m_requestCheck--;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// ユーザー名を更新する
    /// </summary>
    public void RequestChangeUserName(string user_name)
    {
        // ユーザー名を変更
        m_requestCheck++;
        // Same pattern as registration: the error dialog is turned off and input is locked until
        // the response handler restores both.
        CMNBehaviour<AppSystem>.Instance.IsErrorResponseDialog = false;

        LockInput();
        RequestData_AppMenuChangeUserName hRequest = new RequestData_AppMenuChangeUserName();
        hRequest.user_name = user_name;

        HttpRequestManager.Request(HttpRequestDefine.MENU_CHANGE_USER_NAME, hRequest, ResponseChangeUserName);

    }
    //------------------------------------------------------------------------
    /// <summary>
    /// ユーザー名を更新する
    /// </summary>
    public void ResponseChangeUserName(HttpMsgPackRequest response)
    {
        // エラー表示を再開しておく
        CMNBehaviour<AppSystem>.Instance.IsErrorResponseDialog = true;
        UnLockInput();

        if (response.isSuccess)
        {
            ResponseData_AppMenuChangeUserName hResponse = response.GetResponseData<ResponseData_AppMenuChangeUserName>();
            if (hResponse != null)
            {
                if (hResponse.isSuccess)
                {
                    // A successful rename updates only the runtime user name, not the saved data,
                    // and uses m_StartupEnable as its success flag.
                    LantaTec.RuntimeData.UserName = hResponse.user_name;
                    m_SceneParam.m_StartupEnable = true;
                }
            }
        }
        m_SceneParam.m_Response = response;
        m_requestCheck--;
    }
    #endregion // GameSever

    #region サーバー情報
    // --------------------------------------------------------------------------------------------------
    // サーバー情報クラス
    public class TutorialServerData
    {
    }
    #endregion // サーバー情報

    #region メニュー情報パラメータ
    // ----------------------------------------------------------------
    // 制御パラメータ
    public class TutorialCtrlParam : AppScene.CtrlParam
    {
        /// <summary>
        /// Filled by the response handlers; m_StartupEnable is set true only after a successful
        /// registration or rename.
        /// </summary>
        public HttpMsgPackRequest m_Response;
        public bool m_StartupEnable;
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TutorialCtrlParam()
        {
        }
    }
    #endregion // ソートデータ
}
