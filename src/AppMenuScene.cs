/*
 * Runs the menu scene. Start reads the menu id and control parameter from the shared scene
 * parameters, then the Create coroutine sequences the scene's startup: it waits on RequestWait,
 * ends loading, loads and plays the BGM, opens the chosen menu and starts AfterStart. The friend
 * code, transfer code and option requests each raise m_requestCheck when sent and lower it in
 * their response handler, so the counter holds the number of requests still outstanding. Responses
 * store their results in m_ServerData. The top window controller is built once from a linked
 * prefab and reused on later opens.
 */
using UnityEngine;
using System.Collections;
using DrariLia;
using System.Collections.Generic;

// メニュー画面.
public class AppMenuScene : AppScene {
	// メニュー.
	public enum EMenu {
		eTop=0,
	}

	[System.Serializable]
	public class AppMenuCtrlParam : AppScene.CtrlParam {
	}

	public class AppMenuServerParam {
		public bool input_success = false;
		public int input_count = -1;		// フレンドコードの入力回数.
		public bool push_enable = false;				// プッシュ通知を受け取る.
		public string friend_code = string.Empty;		// 自分のフレンドコード.
		public string transfer_code = string.Empty;		// 自分の引き継ぎコード.
	}

	private AppMenuTopController	m_CtrlTop				= null;

	public AppMenuCtrlParam		m_SceneParam			= new AppMenuCtrlParam();
	public AppMenuServerParam	m_ServerData			= new AppMenuServerParam();

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Start () {
		base.Start();
		CMNDebug.Log("AppMenu Start");
		m_MenuId = GetSceneParamMenuId();

		//	共通パラメータの取得
		m_SceneParam = GetSceneParamCtrl() as AppMenuCtrlParam;
		// A missing parameter, or one of another type (the as-cast yields null), is replaced and
		// written back so later reads of the scene parameter get this same object.
		if (null == m_SceneParam) {
			m_SceneParam = new AppMenuCtrlParam();
			SetSceneParamCtrl(m_SceneParam);
		}

		// History recording is turned off when the scene was entered with the back flag set.
		StartCoroutine(Create(!GetSceneParamBackEnable()));

	}

	protected IEnumerator Create(bool historyEnable=true) {

		EMenu menuId = (EMenu)m_MenuId;

		// The menu id was read before this wait, so the menu opened below is the one chosen at
		// Start.
		yield return StartCoroutine( RequestWait() );

		//ローディング終了
		AppSystem.Instance.ShowLoading(false);

		// The menu opens only after this coroutine finishes; FinishLoadBGM starts looping playback
		// with the loaded data.
		yield return StartCoroutine( SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM,  FinishLoadBGM));

		OpenMenu((int)menuId, m_SceneParam, historyEnable, true);

		//ロード終了
		AppSystem.Instance.HideLoading(false);

		StartCoroutine( AfterStart() );

	}

	private void FinishLoadBGM(SoundData data) {
		BGMPlayer.Play(data, true);
	}

	// メニュー設定.
	public override void OpenMenu( int menuId, CtrlParam ctrlParam=null, bool historyEnable=true, bool closeEnable=true ) {
		base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);
		EMenu menu = (EMenu)menuId;

		switch ( menu ) {
		case EMenu.eTop:
			AddMenu(OpenTop());
			break;
		default:
			break;
		}
	}

	public override void CloseMenu( SceneParam prm ) {
		base.CloseMenu(prm);
        // The header's back action is cleared after the base close.
        FrontMenu.Instance.Header.ButtonBackFunction = null;
    }

	// 起動画面の表示.
	private WindowBase OpenTop() {
		// The controller is created on the first open only. If the prefab link is missing it stays
		// null, nothing is opened and null is returned to AddMenu.
		if (m_CtrlTop == null) {
			LinkPrefab linkPrefab = GetLinkPrefab("AppMenuTop");
			if (linkPrefab != null) {
				GameObject obj = linkPrefab.Create();
				m_CtrlTop = obj.GetComponent<AppMenuTopController>();
			}
		}

		if (m_CtrlTop != null) {
			m_CtrlTop.Open();
			m_CtrlTop.SetData();
		}
		return m_CtrlTop;
	}

	/// <summary>
	/// サーバーにフレンドコードを要求する.
	/// </summary>
	public void RequestSupportInit() {
		m_requestCheck++;
		RequestData_AppMenuSupportInit arg = null;
		HttpRequestManager.Request(HttpRequestDefine.MENU_SUPPORT_INIT, arg, ResponseSupportInit);
	}

	/// <summary>
	/// サーバーからレスポンスが返ってきた時に呼ばれる.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseSupportInit(HttpMsgPackRequest response) {
		// Reset first so that a failed response or missing data leaves input_success false.
		m_ServerData.input_success = false;
		if (response.isSuccess) {
			ResponseData_AppMenuSupportInit data = response.GetResponseData<ResponseData_AppMenuSupportInit>();
			if (data != null) {
				if (data.isSuccess) {
					// The friend code is overwritten only on success; otherwise the previous value
					// is kept.
					m_ServerData.friend_code = data.friend_code;
				}

				m_ServerData.input_success = data.isSuccess;
			}
		}
		m_requestCheck--;
	}
	
	//--------------------------------------------------------

	/// <summary>
	/// サーバーに引き継ぎコードを要求する.
	/// </summary>
	public void RequestTransferInit() {
		m_requestCheck++;
		RequestData_AppMenuTransferInit arg = null;
		HttpRequestManager.Request(HttpRequestDefine.MENU_TRANSFER_INIT, arg, ResponseTransferInit);
	}

	/// <summary>
	/// サーバーからレスポンスが返ってきた時に呼ばれる.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseTransferInit(HttpMsgPackRequest response) {
		// Unlike the friend code handler, response.isSuccess is not checked here; only the
		// returned data and its isSuccess flag decide whether transfer_code is updated.
		m_ServerData.input_success = false;
		ResponseData_AppMenuTransferInit data = response.GetResponseData<ResponseData_AppMenuTransferInit>();
		if (data!=null && data.isSuccess) {
			m_ServerData.transfer_code = data.transfer_code;

		}
		m_requestCheck--;
	}

	//--------------------------------------------------------

	/// <summary>
	/// サーバーにオプション設定を要求する.
	/// </summary>
	public void RequestGetOption() {
		m_requestCheck++;
		RequestData_OptionGetOption arg = null;
		HttpRequestManager.Request(HttpRequestDefine.OPTION_GET_OPTION, arg, ResponseGetOption);
	}

	/// <summary>
	/// サーバーからレスポンスが返ってきた時に呼ばれる.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseGetOption(HttpMsgPackRequest response) {
		ResponseData_OptionGetOption data = response.GetResponseData<ResponseData_OptionGetOption>();
		if (data != null && data.isSuccess) {
			// The server reports suspension, so the flag is inverted: pn_suspend true gives
			// push_enable false.
			m_ServerData.push_enable = !data.pn_suspend;
		}
		m_requestCheck--;

	}

	/// <summary>
	/// サーバーにオプションの設定を要求する.
	/// </summary>
	public void RequestSetOption(bool _pushEnable) {
		m_requestCheck++;
		RequestData_OptionSetOption arg = new RequestData_OptionSetOption();
		// The local value is updated before sending, so it changes whatever the server answers.
		m_ServerData.push_enable = _pushEnable;
		// Converted back to the server's suspension form.
		arg.pn_suspend = !m_ServerData.push_enable;
		HttpRequestManager.Request(HttpRequestDefine.OPTION_SET_OPTION, arg, ResponseSetOption);
	}

	/// <summary>
	/// サーバーからレスポンスが返ってきた時に呼ばれる.
	/// </summary>
	/// <param name="response">Response.</param>
	private void ResponseSetOption(HttpMsgPackRequest response) {
		ResponseData_OptionSetOption data = response.GetResponseData<ResponseData_OptionSetOption>();
		if (data != null && data.isSuccess) {

		}
		// Decremented in every case, so a failed call still lowers the outstanding request count.
		m_requestCheck--;

	}

}
