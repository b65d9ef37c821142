/*
 * Runs the friend screen: it fetches friend data from the server, keeps it in one shared
 * FriendServerData and shows it in a top view, a single reused list view or a code-search dialog.
 * Each server call raises m_requestCheck before sending, and its response callback lowers it
 * again. The opening coroutines yield on RequestWait after each request before they build a view.
 * A successful init, list, request-list or accept response also refreshes the footer "new" badge
 * from the two new-flags.
 */
using UnityEngine;
using System.Collections;
using LantaTec;
using DrariLia;

/// <summary>
/// フレンド画面シーン.
/// </summary>
public class FriendScene : AppScene
{
	/// <summary>
	/// Menu ids passed to OpenMenu as ints; ids with no case in the switch only reach the base
	/// OpenMenu.
	/// </summary>
	public enum EMenu
	{
		eTop = 0,
		eFriendList,
		eFriendSearch,
		eFriendOfferList,
		eFriendSearchList,
	}

	/// <summary>
	/// シーンコントロール用パラメータ.
	/// </summary>
	public class FriendCtrlParam : CtrlParam
	{
		/// <summary>
		/// The last response from search, send, accept, deny or remove, so code that waits on the
		/// request can check isSuccess; the init, list and request-list responses do not set it.
		/// </summary>
		public HttpMsgPackRequest m_Response;
	}

	/// <summary>
	/// Server state shared by every view; the list, search, offer, accept, deny and remove
	/// responses each overwrite m_FriendList with their own kind of entries.
	/// </summary>
	public class FriendServerData
	{
		public FriendProfileData[]	m_FriendList;
		public string				m_FriendCode;
		public int					m_FriendMax;
		public int					m_FriendNum;
		public bool					m_NewFriend;
		public bool					m_NewFriendReq;
	}

	#region メンバ変数
	private FriendTopController m_CtrlTop = null;

	/// <summary>
	/// One list controller is reused for the friend, search and offer modes; SetData picks the mode
	/// each time it opens.
	/// </summary>
	private FriendListController m_CtrlList = null;

	private FriendSearchDialog m_DialogSearch = null;

	private AppDialog m_Dialog                  = null;

	[HideInInspector]
	public FriendCtrlParam  m_SceneParam        = new FriendCtrlParam();

	[HideInInspector]
	public FriendServerData m_ServerData        = new FriendServerData();

	#endregion

	#region 処理
	protected override void Start()
	{
		base.Start();
		CMNDebug.Log("Friend Start");
		// History is enabled only when the back flag is off: if GetSceneParamBackEnable() returns
		// true, Create gets false.
		StartCoroutine(Create(GetSceneParamBackEnable() ? false : true));
	}


	/// <summary>
	/// インスタンス生成.
	/// </summary>
	protected IEnumerator Create(bool historyEnable = true)
	{
		// The init response fills the code, counts and new-flags that OpenTop passes on, so it
		// must finish before the first menu opens.
		RequestFriendInit();
		yield return StartCoroutine(RequestWait());

		// FinishLoadBGM is called with the loaded data and starts the theme; the menu opens only
		// after this load coroutine ends.
		yield return StartCoroutine(SoundManager.yieldGetSoundData("everyday_theme", SoundType.BGM, FinishLoadBGM));

		// Initスクリプトを起動しているため、このタイミングで最初のページを開かせる.
		OpenMenu(m_MenuId, m_SceneParam, historyEnable);

		// Started, not yielded, so Create ends without waiting for it.
		StartCoroutine(AfterStart());
	}

	private void FinishLoadBGM(SoundData data)
	{
		BGMPlayer.Play(data, true, 1f, 1f);
	}

	/// <summary>
	/// メニューを開く.
	/// </summary>
	public override void OpenMenu(int menuId, AppScene.CtrlParam ctrlParam, bool historyEnable = true, bool closeEnable = true)
	{
		// The base call runs first; the top view is then added at once, and every other view is
		// added by a coroutine after its own request or wait.
		base.OpenMenu(menuId, ctrlParam, historyEnable, closeEnable);

		switch ((EMenu)menuId)
		{
			case EMenu.eTop:
				AddMenu(OpenTop());
				break;

			case EMenu.eFriendList:
				StartCoroutine(yieldOpenList());
				break;

			case EMenu.eFriendSearch:
				StartCoroutine(yieldOpenSearch());
				break;

			case EMenu.eFriendSearchList:
				StartCoroutine(yieldOpenSearchList());
				break;

			case EMenu.eFriendOfferList:
				StartCoroutine(yieldOpenOfferList());
				break;
		}
	}

	/// <summary>
	/// Opens with the scene's shared m_SceneParam.
	/// </summary>
	public override void OpenMenu(int menuId,bool historyEnable = true, bool closeEnable = true)
	{
		OpenMenu(menuId, m_SceneParam, historyEnable, closeEnable);
	}

	public override void CloseMenu(SceneParam prm)
	{
		base.CloseMenu(prm);
	}

	#region 各メニュー制御
	/// <summary>
	/// Top画面オープン.
	/// </summary>
	private WindowBase OpenTop()
	{
		// Built lazily from the "FriendTop" prefab; if the prefab is missing, null is passed to
		// AddMenu.
		if (m_CtrlTop == null)
		{
			LinkPrefab prefab = GetLinkPrefab("FriendTop");
			if (prefab != null)
			{
				GameObject cloneObj = prefab.Create();
				m_CtrlTop = cloneObj.GetComponent<FriendTopController>();
			}
		}

		if (m_CtrlTop != null)
		{
			m_CtrlTop.Open();
			// Data is set after Open on every visit, so the view shows the latest init values.
			m_CtrlTop.SetData(m_ServerData.m_FriendCode, m_ServerData.m_NewFriend, m_ServerData.m_NewFriendReq);
		}

		return m_CtrlTop;
	}

	private IEnumerator yieldOpenList()
	{
		// The menu is added only after the list request and RequestWait, so OpenList reads the
		// fresh m_FriendList and m_FriendNum.
		RequestFriendList();
		yield return StartCoroutine(RequestWait());

		AddMenu(OpenList());
	}

	/// <summary>
	/// リスト画面オープン
	/// </summary>
	private WindowBase OpenList()
	{
		if (m_CtrlList == null)
		{
			LinkPrefab prefab = GetLinkPrefab("FriendList");
			if (prefab != null)
			{
				GameObject cloneObj = prefab.Create();
				m_CtrlList = cloneObj.GetComponent<FriendListController>();
			}
		}

		if (m_CtrlList != null)
		{
			m_CtrlList.Open();
			// m_FriendNum and m_FriendMax come from the latest list or init response; after a list
			// response m_FriendNum equals the number of entries.
			m_CtrlList.SetData(FriendUserListItem.EDispMode.eFriend, m_ServerData.m_FriendList, m_ServerData.m_FriendNum, m_ServerData.m_FriendMax);
		}

		return m_CtrlList;
	}

	/// <summary>
	/// ユーザー検索画面(フレンドコード入力用)オープン
	/// </summary>
	private IEnumerator yieldOpenSearch()
	{
		// Waits only while a visible list is still animating, so a list that is hidden or not yet
		// built is skipped.
		if (m_CtrlList != null && m_CtrlList.gameObject.activeInHierarchy)
		{
			while (m_CtrlList.CheckAnimation())
			{
				yield return null;
			}
		}

		// Called without sending a request first.
		yield return StartCoroutine(RequestWait());

		AddMenu(OpenSearch());
	}

	private WindowBase OpenSearch()
	{
		// Cleared before the dialog opens, so the list shows empty in search mode and stays empty
		// until a search finds a user.
		m_ServerData.m_FriendList = null;
		CreateSearchDialog();

		// リストを作成する.
		if (m_CtrlList == null)
		{
			LinkPrefab prefab = GetLinkPrefab("FriendList");
			
			if (prefab != null)
			{
				GameObject cloneObj = prefab.Create();
				m_CtrlList = cloneObj.GetComponent<FriendListController>();
			}
		}
		
		if (m_CtrlList != null)
		{
			m_CtrlList.Open();
			// Counts are passed as 0 and 0 because the list holds no search result yet.
			m_CtrlList.SetData(FriendUserListItem.EDispMode.eFriendSearch, m_ServerData.m_FriendList, 0, 0);
		}

		return m_CtrlList;
	}

	private IEnumerator yieldOpenSearchList()
	{
		if (m_CtrlList != null && m_CtrlList.gameObject.activeInHierarchy)
		{
			while (m_CtrlList.CheckAnimation())
			{
				yield return null;
			}
		}
		
		yield return StartCoroutine(RequestWait());
		
		AddMenu(OpenSearchList());
	}

	/// <summary>
	/// Does not create the list controller; it relies on one made by an earlier list, search or
	/// offer view, and returns null otherwise.
	/// </summary>
	private WindowBase OpenSearchList()
	{
		if (m_CtrlList != null)
		{
			m_CtrlList.Open();
			m_CtrlList.SetData(FriendUserListItem.EDispMode.eFriendSearch, m_ServerData.m_FriendList, m_ServerData.m_FriendNum, m_ServerData.m_FriendMax);
		}
		
		return m_CtrlList;
	}

	/// <summary>
	/// オファー画面オープン.
	/// </summary>
	private IEnumerator yieldOpenOfferList()
	{
		// The request-list response puts the incoming requests into m_FriendList and clears
		// m_NewFriendReq before the view opens.
		RequestFriendGetRequest();
		yield return StartCoroutine(RequestWait());
		
		AddMenu(OpenOfferList());
	}

	private WindowBase OpenOfferList()
	{
		if (m_CtrlList == null)
		{
			LinkPrefab prefab = GetLinkPrefab("FriendList");
			if (prefab != null)
			{
				GameObject cloneObj = prefab.Create();
				m_CtrlList = cloneObj.GetComponent<FriendListController>();
			}
		}
		
		if (m_CtrlList != null)
		{
			m_CtrlList.Open();
			m_CtrlList.SetData(FriendUserListItem.EDispMode.eFriendOffer, m_ServerData.m_FriendList, m_ServerData.m_FriendNum, m_ServerData.m_FriendMax);
		}
		
		return m_CtrlList;
	}

	/// <summary>
	/// 検索ダイアログ作成
	/// </summary>
	private WindowBase CreateSearchDialog()
	{
		if (m_DialogSearch == null)
		{
			LinkPrefab prefab = GetLinkPrefab("FriendCodeSerch");
			if (prefab != null)
			{
				GameObject cloneObj = prefab.Create();
				m_DialogSearch = cloneObj.GetComponent<FriendSearchDialog>();
			}
		}
		
		if (m_DialogSearch != null)
		{
			// A new half-transparent black background (alpha 0.5) is made under the dialog's
			// parent on each call, even when the dialog itself is reused.
			m_DialogSearch.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), m_DialogSearch.transform.parent.gameObject);
			m_DialogSearch.Open();
			// The five texts fill, in order, the title, message, button, empty-input label and
			// input value; OnClickSearch gets the entered code.
			m_DialogSearch.SetData( TextData.GetText("Friend", 130600),
			                        TextData.GetText("Friend", 130610),
			                        TextData.GetText("Friend", 130620),
			                        TextData.GetText("Friend", 130630),
			                        TextData.GetText("Friend", 130640),
			                        OnClickSearch );
		}
		
		return m_DialogSearch;
	}

	/// <summary>
	/// Returns false so the dialog's OnClickOK leaves it open; yieldRequestFriendSearch closes it
	/// only when a user is found.
	/// </summary>
	private bool OnClickSearch(string strValue)
	{
		StartCoroutine(yieldRequestFriendSearch(strValue));
		return false;
	}

	private IEnumerator yieldRequestFriendSearch(string strValue)
	{
		RequestFriendSearch(strValue);
		yield return StartCoroutine(RequestWait());

		// Success needs both an OK response and a non-null list; a successful search with no user
		// leaves the list unchanged, so after OpenSearch cleared it the warning is shown.
		if (m_SceneParam.m_Response.isSuccess && m_ServerData.m_FriendList != null)
		{
			OpenMenuAnimWait((int)EMenu.eFriendSearchList);
			m_DialogSearch.Close(false);
		}
		else
		{
			m_DialogSearch.SetDataWarning(TextData.GetText("Friend", 130650));
		}
	}

	/// <summary>
	/// フレンド検索時のデータセットを行なう
	/// </summary>
	/// <returns><c>true</c>, if friend data was set, <c>false</c> otherwise.</returns>
	/// <param name="friend">Friend.</param>
	private bool SetFriendData(FriendProfileData friend)
	{
		// Matches entries by user_id and replaces the first match in place; returns false and
		// changes nothing when the id is not in the list.
		int index = System.Array.FindIndex<FriendProfileData>(m_ServerData.m_FriendList, item => item.user_id == friend.user_id);
		if (index < 0)
		{
			return false;
		}
		else
		{
			m_ServerData.m_FriendList[index] = friend;
		}

		return true;
	}
	#endregion

	#region ダイアログ
	public AppDialog OpenDialog(string title, string mess, System.Action<int> func = null)
	{
		// Created once and reused; it is placed under the UI camera's "Panel" child when a camera
		// exists, and under no parent otherwise.
		if (m_Dialog == null)
		{
			Camera uiCamera = SceneBase.Instance.UICamera();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", uiCamera != null ? uiCamera.transform.Find("Panel") : null);
		}
		
		m_Dialog.SetData(title, mess, null);
		// Replaced on every call, so a dialog opened with no func clears the previous handler.
		m_Dialog.ButtonFunction = func;
		m_Dialog.Open();
		
		return m_Dialog;
	}
	#endregion

	///フレンド機能の初期化
	private void RequestFriendInit()
	{
		// Each request raises the counter here and its response lowers it, whether the response
		// succeeds or fails.
		m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.FRIEND_INIT, null, ResponseFriendInit);
	}

	/// <summary>
	/// フレンド機能初期化レスポンス.
	/// </summary>
	private void ResponseFriendInit(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_FriendInit responseData = response.GetResponseData<ResponseData_FriendInit>();

			m_ServerData.m_FriendNum			= responseData.friend_num;
			m_ServerData.m_FriendMax			= responseData.friend_max;
			m_ServerData.m_NewFriend			= responseData.friend_new;
			m_ServerData.m_NewFriendReq			= responseData.friend_request_new;
			m_ServerData.m_FriendCode			= responseData.friend_code;

			FooterBadgeController footerBadge = FrontMenu.GetFooterBadgeController();
			// The badge is on while either a new friend or a new friend request is flagged.
			footerBadge.SetMenuNew((m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq));
		}

		m_requestCheck--;
	}

	///フレンドのリストの取得.
	private void RequestFriendList()
	{
		m_requestCheck++;

		HttpRequestManager.Request(HttpRequestDefine.FRIEND_LIST, null, ResponseFriendList);
	}

	/// <summary>
	/// フレンドリストレスポンス.
	/// </summary>
	private void ResponseFriendList(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_FriendList responseData= response.GetResponseData<ResponseData_FriendList>();
			m_ServerData.m_FriendList			= responseData.friends;
			m_ServerData.m_FriendNum			= responseData.friends.Length;
			// Viewing the friend list clears the new-friend flag, so only m_NewFriendReq can keep
			// the badge on.
			m_ServerData.m_NewFriend			= false;

			FooterBadgeController footerBadge = FrontMenu.GetFooterBadgeController();
			footerBadge.SetMenuNew((m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq));
		}

		m_requestCheck--;
	}

	///フレンドリクエストのリストの取得
	private void RequestFriendGetRequest()
	{
		m_requestCheck++;
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_GET_REQUEST, null, ResponseFriendGetRequest);
	}

	/// <summary>
	/// フレンドリクエストリストレスポンス.
	/// </summary>
	private void ResponseFriendGetRequest(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_FriendGetRequest responseData	= response.GetResponseData<ResponseData_FriendGetRequest>();
			m_ServerData.m_FriendList					= responseData.friend_requests;
			m_ServerData.m_NewFriendReq					= false;

			FooterBadgeController footerBadge			= FrontMenu.GetFooterBadgeController();
			footerBadge.SetMenuNew((m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq));
		}

		m_requestCheck--;
	}

	///ユーザー検索
	private void RequestFriendSearch(string friendCode)
	{
		m_requestCheck++;

		RequestData_FriendSearch	sendData	= new RequestData_FriendSearch();
		sendData.code							= friendCode;
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_SEARCH, sendData, ResponseFriendSearch);
	}

	/// <summary>
	/// ユーザー検索レスポンス.
	/// </summary>
	private void ResponseFriendSearch(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_FriendSearch responseData	= response.GetResponseData<ResponseData_FriendSearch>();
			// A result is stored only when the server returned a user, as a one-entry array; if
			// none is returned, m_FriendList is not touched here.
			if (responseData.friend_info!=null)
			{
				m_ServerData.m_FriendList			= new FriendProfileData[1];
				m_ServerData.m_FriendList[0]		= responseData.friend_info;
			}
		}

		m_SceneParam.m_Response = response;
		m_requestCheck--;
	}

	///フレンド申請
	public void RequestFriendSendRequest(int userId, string friendName)
	{
		m_requestCheck++;
		RequestData_FriendSendRequest sendData	= new RequestData_FriendSendRequest();	
		sendData.target_user_id					= userId;

		AppSystemDialog ssDialog				= AppSystem.Instance.SystemDialog;
		if (ssDialog != null)
		{
			// The friend's name is handed to the system dialog as its text argument before the
			// request is sent.
			ssDialog.SetTextArgs(new string[] { friendName });
		}

		HttpRequestManager.Request(HttpRequestDefine.FRIEND_SEND_REQUEST, sendData, ResponseFriendSendRequest);
	}

	/// <summary>
	/// フレンド申請レスポンス.
	/// </summary>
	private void ResponseFriendSendRequest(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			
		}

		// No local data changes; callers read the outcome from m_SceneParam.m_Response.
		m_SceneParam.m_Response = response;
		m_requestCheck--;
	}

	///フレンド話を受ける
	public void RequestFriendAcceptRequest(int userId)
	{
		m_requestCheck++;
		RequestData_FriendAcceptRequest sentData = new RequestData_FriendAcceptRequest();	
		sentData.request_user_id = userId;
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_ACCEPT_REQUEST, sentData, ResponseFriendAcceptRequest);
	}

	/// <summary>
	/// フレンドの申請を受けるレスポンス.
	/// </summary>
	private void ResponseFriendAcceptRequest(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_FriendAcceptRequest responseData	= response.GetResponseData<ResponseData_FriendAcceptRequest>();
			// The response's remaining requests replace m_FriendList, and m_NewFriend is set, so
			// the footer badge turns on.
			m_ServerData.m_FriendList						= responseData.friend_requests;
			m_ServerData.m_NewFriend						= true;

			FooterBadgeController footerBadge				= FrontMenu.GetFooterBadgeController();
			footerBadge.SetMenuNew((m_ServerData.m_NewFriend || m_ServerData.m_NewFriendReq));
		}

		m_SceneParam.m_Response = response;
		m_requestCheck--;
	}

	///フレンド話を拒否
	public void RequestFriendDenyRequest(int userId)
	{
		m_requestCheck++;
		RequestData_FriendDenyRequest sentData = new RequestData_FriendDenyRequest();	
		sentData.request_user_id = userId;
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_DENY_REQUEST, sentData, ResponseFriendDenyRequest);
	}

	/// <summary>
	/// フレンドの申請を拒否レスポンス.
	/// </summary>
	private void ResponseFriendDenyRequest(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_FriendDenyRequest responseData	= response.GetResponseData<ResponseData_FriendDenyRequest>();
			// Only the list of remaining requests is updated; the new-flags and the badge are left
			// as they are.
			m_ServerData.m_FriendList					= responseData.friend_requests;
		}

		m_SceneParam.m_Response = response;
		m_requestCheck--;
	}

	///フレンドのフレンド削除
	public void RequestFriendRemove(int userId)
	{
		m_requestCheck++;
		RequestData_FriendRemove sentData	= new RequestData_FriendRemove();	
		sentData.remove_user_id				= userId;
		HttpRequestManager.Request(HttpRequestDefine.FRIEND_REMOVE, sentData, ResponseFriendRemove);
	}

	/// <summary>
	/// フレンドの削除レスポンス.
	/// </summary>
	private void ResponseFriendRemove(HttpMsgPackRequest response)
	{
		if (response.isSuccess)
		{
			ResponseData_FriendRemove responseData	= response.GetResponseData<ResponseData_FriendRemove>();
			m_ServerData.m_FriendList				= responseData.friends;
			// m_FriendNum is reset from the returned friends array, so the count matches the list
			// after a removal.
			m_ServerData.m_FriendNum				= responseData.friends.Length;
		}

		m_SceneParam.m_Response = response;
		m_requestCheck--;
	}
	#endregion
}
