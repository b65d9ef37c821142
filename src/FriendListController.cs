/*
 * Lists users in one of three modes (friends, search results or received requests) and turns a tap
 * into that mode's confirmation dialog. The tapped user is held in m_SelectFriend while the dialog
 * is open. The chosen answer starts yieldRequest, which locks input, sends the request through the
 * FriendScene and waits. On success it rebuilds the list from the scene's server data and then
 * shows the result. Friends and requests are sorted with separately stored sort types, while
 * search results keep the given order and hide the count and sort button.
 */
using UnityEngine;
using System.Collections;
using LantaTec;
using DrariLia;

/// <summary>
/// フレンドのユーザー一覧. 表示モードで押した時の処理が変わる.
/// フレンド: 解除 / 検索結果: 申請 / 申請一覧: 承認・拒否.
/// </summary>
public class FriendListController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("フレンド数(GameObject)")]
	private GameObject m_ObjNum;

	[SerializeField, DisplayName("フレンド数")]
	private UILabel m_LabelNum;

	[SerializeField, DisplayName("ソートボタン(GameObject)")]
	private GameObject m_ObjSortButton;

	[SerializeField, DisplayName("ソートボタンラベル")]
	private UILabel m_LabelSortButton;

	[SerializeField, DisplayName("Nothing(GameObject)")]
	private GameObject m_ObjNothing;

	private UILabel m_LabelNothing;

	/// <summary>
	/// The mode decides the title, the empty text, the item flags, the comparison and which stored
	/// sort type is used.
	/// </summary>
	private FriendUserListItem.EDispMode m_DispMode = FriendUserListItem.EDispMode.eFriend;

	/// <summary>
	/// 押したユーザー (確認ダイアログの答えを待つ間).
	/// </summary>
	private FriendProfileData m_SelectFriend;

	private CmnSortController m_CtrlSort;
	private AppDialog m_DialogConfirm;
	private AppDialog m_DialogOffer;
	private AppDialog m_DialogResult;

	public override void Awake()
	{
		base.Awake();

		if (m_ObjNothing != null)
		{
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="mode">表示モード.</param>
	/// <param name="friendList">表示するユーザー (null なら空).</param>
	/// <param name="friendNum">フレンド数.</param>
	/// <param name="friendMax">フレンド上限.</param>
	public void SetData(FriendUserListItem.EDispMode mode, FriendProfileData[] friendList, int friendNum, int friendMax)
	{
		m_DispMode = mode;

		switch (mode)
		{
		case FriendUserListItem.EDispMode.eFriendSearch:
			m_MenuData.text = TextData.GetText("Friend", 130200);
			break;
		case FriendUserListItem.EDispMode.eFriendOffer:
			m_MenuData.text = TextData.GetText("Friend", 130300);
			break;
		default:
			m_MenuData.text = TextData.GetText("Friend", 130100);
			break;
		}
		SettingMenu();

		// 検索結果にはフレンド数も並び替えも無い.
		bool search = (mode == FriendUserListItem.EDispMode.eFriendSearch);
		m_ObjNum.SafeActive(!search);
		// The count label is filled in every mode; in search mode its object is simply hidden.
		m_LabelNum.SafeText(friendNum + "/" + friendMax);
		m_ObjSortButton.SafeActive(!search);
		m_LabelSortButton.SafeText(GetSortTypeName());

		CreateList(friendList);
	}

	/// <summary>
	/// リストを作る.
	/// </summary>
	private void CreateList(FriendProfileData[] friendList)
	{
		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		int count = (friendList != null) ? friendList.Length : 0;
		if (count == 0)
		{
			// 検索前の検索結果は何も出さない.
			bool search = (m_DispMode == FriendUserListItem.EDispMode.eFriendSearch);
			// An empty search hides the empty message, while empty request and friend lists each
			// get their own text.
			m_ObjNothing.SafeActive(!search);
			m_LabelNothing.SafeText(TextData.GetText("Friend", m_DispMode == FriendUserListItem.EDispMode.eFriendOffer ? 130340 : 130110));
			return;
		}
		m_ObjNothing.SafeActive(false);

		FriendUserListItem.Data[] array = new FriendUserListItem.Data[count];
		for (int i = 0; i < count; i++)
		{
			array[i].mode = m_DispMode;
			array[i].friend = friendList[i];
			// is_friend and is_request follow the mode, not the individual user.
			array[i].is_friend = (m_DispMode == FriendUserListItem.EDispMode.eFriend);
			array[i].is_request = (m_DispMode == FriendUserListItem.EDispMode.eFriendOffer);
			array[i].onClickFunction = OnClickButtonListItem;
		}
		m_Adapter.Create(array, GetCompare());
	}

	/// <summary>
	/// 表示モードの並べ方 (検索結果は並べない).
	/// </summary>
	private System.Comparison<FriendUserListItem.Data> GetCompare()
	{
		switch (m_DispMode)
		{
		case FriendUserListItem.EDispMode.eFriend:
			return FriendUserListItem.CompareFriend;
		case FriendUserListItem.EDispMode.eFriendOffer:
			return FriendUserListItem.CompareRequest;
		}
		// Search mode falls through to null, and the sort handler also treats null as no re-sort.
		return null;
	}

	/// <summary>
	/// ユーザーを押した: モードに合わせて確認する.
	/// </summary>
	private void OnClickButtonListItem(FriendProfileData friend)
	{
		if (friend == null)
		{
			return;
		}
		// The user is kept for the dialog callbacks, and yieldRequest copies it when it starts.
		m_SelectFriend = friend;

		switch (m_DispMode)
		{
		case FriendUserListItem.EDispMode.eFriend:
			// フレンド解除.
			AppDialog.OpenReused(ref m_DialogConfirm, "DialogFriend", AppDialog.EDialogType.eYesNo, TextData.GetText("Friend", 130400),
				CMNUtil.StrFormat(TextData.GetText("Friend", 130401), friend.name), OnClickDialogButtonRemove);
			break;

		case FriendUserListItem.EDispMode.eFriendSearch:
			FriendProfileInfoData info = friend as FriendProfileInfoData;
			// Only FriendProfileInfoData carries is_friend, so a plain FriendProfileData is
			// checked against the user's own id alone. Either case gets an OK-only notice instead
			// of a send.
			if ((info != null && info.is_friend) || friend.user_id == RuntimeData.UserId)
			{
				// フレンドか自分は申請できない.
				AppDialog.OpenReused(ref m_DialogResult, "DialogFriend", AppDialog.EDialogType.eOk, TextData.GetText("Friend", 130320),
					CMNUtil.StrFormat(TextData.GetText("Friend", 130410), friend.name), null);
			}
			else
			{
				// フレンド申請.
				AppDialog.OpenReused(ref m_DialogConfirm, "DialogFriend", AppDialog.EDialogType.eYesNo, TextData.GetText("Friend", 130320),
					CMNUtil.StrFormat(TextData.GetText("Friend", 130411), friend.name), OnClickDialogButtonSend);
			}
			break;

		case FriendUserListItem.EDispMode.eFriendOffer:
			// 申請の承認 (はい) か拒否 (いいえ).
			AppDialog.OpenReused(ref m_DialogOffer, "DialogFriend", AppDialog.EDialogType.eYesNoClose, TextData.GetText("Friend", 130420),
				CMNUtil.StrFormat(TextData.GetText("Friend", 130421), friend.name), OnClickDialogButtonOffer);
			// The button texts are replaced after opening the reused dialog, so the Yes and No
			// buttons show this dialog's own texts.
			m_DialogOffer.SetButtonText(TextData.GetText("Friend", 130422), TextData.GetText("Friend", 130423));
			break;
		}
	}

	private void OnClickDialogButtonRemove(int result)
	{
		if (result == (int)AppDialog.EButton.Yes)
		{
			StartCoroutine(yieldRequest(EFriendRequest.eRemove));
		}
	}

	private void OnClickDialogButtonSend(int result)
	{
		if (result == (int)AppDialog.EButton.Yes)
		{
			StartCoroutine(yieldRequest(EFriendRequest.eSend));
		}
	}

	private void OnClickDialogButtonOffer(int result)
	{
		// Yes accepts and No denies, while the Close button starts nothing.
		if (result == (int)AppDialog.EButton.Yes)
		{
			StartCoroutine(yieldRequest(EFriendRequest.eAccept));
		}
		else if (result == (int)AppDialog.EButton.No)
		{
			StartCoroutine(yieldRequest(EFriendRequest.eDeny));
		}
	}

	/// <summary>
	/// 押したユーザーへの要求.
	/// </summary>
	private enum EFriendRequest
	{
		eRemove,
		eSend,
		eAccept,
		eDeny,
	}

	/// <summary>
	/// 要求を送って応答を待ち、成功したら結果を知らせてリストを作り直す.
	/// </summary>
	private IEnumerator yieldRequest(EFriendRequest request)
	{
		FriendScene scene = SceneBase.Instance as FriendScene;
		// The user is copied before any wait, so the result message names the user this request
		// was for.
		FriendProfileData friend = m_SelectFriend;
		if (scene == null || friend == null)
		{
			yield break;
		}

		scene.LockInput();
		// The old response is cleared first, so a response left over from an earlier request is
		// not read as this one's.
		scene.m_SceneParam.m_Response = null;
		// text holds the ID of the result message for the chosen request, which is later formatted
		// with the user's name.
		int text = 0;
		switch (request)
		{
		case EFriendRequest.eRemove:
			scene.RequestFriendRemove(friend.user_id);
			text = 130402;
			break;
		case EFriendRequest.eSend:
			scene.RequestFriendSendRequest(friend.user_id, friend.name);
			text = 130330;
			break;
		case EFriendRequest.eAccept:
			scene.RequestFriendAcceptRequest(friend.user_id);
			text = 130424;
			break;
		case EFriendRequest.eDeny:
			scene.RequestFriendDenyRequest(friend.user_id);
			text = 130425;
			break;
		}
		// Input stays locked until RequestWait finishes, and is then unlocked whether or not the
		// request succeeded.
		yield return StartCoroutine(scene.RequestWait());
		scene.UnLockInput();

		HttpMsgPackRequest response = scene.m_SceneParam.m_Response;
		// A failed or missing response shows nothing and leaves the list as it was.
		if (response == null || !response.isSuccess)
		{
			yield break;
		}

		// 解除・承認・拒否はシーンのリストが新しくなる. 申請は検索結果のまま.
		FriendScene.FriendServerData data = scene.m_ServerData;
		if (request != EFriendRequest.eSend)
		{
			// SetData rebuilds the list from the scene's server data, keeping the same mode, count
			// and limit.
			SetData(m_DispMode, data.m_FriendList, data.m_FriendNum, data.m_FriendMax);
		}
		AppDialog.OpenReused(ref m_DialogResult, "DialogFriend", AppDialog.EDialogType.eOk, TextData.GetText("Friend", 130320),
			CMNUtil.StrFormat(TextData.GetText("Friend", text), friend.name), null);
	}

	#region 並び順

	/// <summary>
	/// 並び替え.
	/// </summary>
	public void OnClickButtonSort()
	{
		// The sort window is created once from the CmnSort prefab and reused on later taps.
		if (m_CtrlSort == null)
		{
			AppScene scene = SceneBase.Instance as AppScene;
			m_CtrlSort = scene.CreateLinkPrefab("CmnSort").GetComponent<CmnSortController>();
		}
		m_CtrlSort.SetData(null, GetSortParamButton(), OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), m_CtrlSort.transform.parent.gameObject);
		m_CtrlSort.Open();
	}

	private void OnClickButtonSortDecide(int refine_type, int sort_type)
	{
		// Unlike the formation lists, choosing the current type again still re-sorts.
		if (sort_type < 0)
		{
			return;
		}
		// Requests store their choice in FriendListSortTypeRequest, while friends and search store
		// theirs in FriendListSortTypeParam.
		if (m_DispMode == FriendUserListItem.EDispMode.eFriendOffer)
		{
			RuntimeData.FriendListSortTypeRequest = sort_type;
		}
		else
		{
			RuntimeData.FriendListSortTypeParam = sort_type;
		}
		System.Comparison<FriendUserListItem.Data> compare = GetCompare();
		// There is no re-sort without an adapter or in search mode, but the button label is still
		// updated.
		if (m_Adapter != null && compare != null)
		{
			m_Adapter.Sort<FriendUserListItem.Data>(compare);
		}
		m_LabelSortButton.SafeText(GetSortTypeName());
	}

	/// <summary>
	/// 並び順の選択肢 (フレンドは ESortTypeFriend、申請は ESortTypeFriendRequest).
	/// </summary>
	private SortParam[] GetSortParamButton()
	{
		bool offer = (m_DispMode == FriendUserListItem.EDispMode.eFriendOffer);
		int max = offer ? (int)ESortTypeFriendRequest.eMax : (int)ESortTypeFriend.eMax;
		int select = offer ? RuntimeData.FriendListSortTypeRequest : RuntimeData.FriendListSortTypeParam;
		// There is one entry per type below the enum's eMax, with the stored type marked as
		// selected. Example: a stored request type of 1 marks entry 1 and no other.
		SortParam[] sort_param = new SortParam[max];
		for (int i = 0; i < max; i++)
		{
			sort_param[i] = new SortParam(i, GetSortTypeName(offer, i));
			sort_param[i].select = (i == select);
		}
		return sort_param;
	}

	/// <summary>
	/// 今の並び順の名前.
	/// </summary>
	private string GetSortTypeName()
	{
		bool offer = (m_DispMode == FriendUserListItem.EDispMode.eFriendOffer);
		return GetSortTypeName(offer, offer ? RuntimeData.FriendListSortTypeRequest : RuntimeData.FriendListSortTypeParam);
	}

	/// <summary>
	/// 並び順の名前 (フレンド: Friend 130700 + 種類, 申請: Friend 130710 + 種類).
	/// </summary>
	private static string GetSortTypeName(bool offer, int type)
	{
		// Example: request sort type 2 gives Friend text 130712, and friend sort type 0 gives
		// 130700.
		return TextData.GetText("Friend", (offer ? 130710 : 130700) + type);
	}

	#endregion
}
