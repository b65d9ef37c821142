/*
 * Request and response packets for the friend screen. The empty init request returns friend
 * counts, two new-arrival flags and the user's friend code. Other pairs fetch the friend list,
 * fetch incoming requests, search by code, send, accept or deny a request, and remove a friend.
 * Each request holds at most one code or user ID. The accept and deny replies carry the request
 * array, and the remove reply carries the friend array.
 */
using System;
using LantaTec;

// フレンド初期化要求
[Serializable]
public class RequestData_FriendInit : RequestData_Base {
} // RequestData_FriendInit

// フレンド初期化応答
[Serializable]
public class ResponseData_FriendInit : ResponseData_Base {
		/// <summary>
		/// Current count against the cap in friend_max; for example, 20 of 30 leaves room for 10.
		/// </summary>
		public int				friend_num;			// フレンド人数
		public int				friend_max;			// 最大フレンド人数
		public bool				friend_new;			// フレンドに新着あり
		public bool				friend_request_new;	// フレンドリクエストに新着あり
		public string			friend_code;		// フレンドコード
} // ResponseData_FriendInit

// フレンドリスト取得要求
[Serializable]
public class RequestData_FriendList : RequestData_Base {
} // RequestData_FriendList

// フレンドリスト取得応答
[Serializable]
public class ResponseData_FriendList : ResponseData_Base {
		public LantaTec.FriendProfileData[]	friends = null;
} // ResponseData_FriendList

// フレンドリクエスト取得要求
[Serializable]
public class RequestData_FriendGetRequest : RequestData_Base {
} // RequestData_FriendGetRequest

// フレンドリクエスト取得応答
[Serializable]
public class ResponseData_FriendGetRequest : ResponseData_Base {
		public LantaTec.FriendProfileRequestData[]	friend_requests		= null;
} // ResponseData_FriendGetRequest

// フレンド検索要求
[Serializable]
public class RequestData_FriendSearch : RequestData_Base {
		/// <summary>
		/// The search sends a code string and not a user ID.
		/// </summary>
		public string								code;
} // RequestData_FriendSearch

// フレンド検索応答
[Serializable]
public class ResponseData_FriendSearch : ResponseData_Base {
		public LantaTec.FriendProfileInfoData			friend_info	= null;
} // ResponseData_FriendSearch

// フレンド申請要求
[Serializable]
public class RequestData_FriendSendRequest : RequestData_Base {
		/// <summary>
		/// The user ID that the request is sent to; the reply carries request data under
		/// request_afters.
		/// </summary>
		public int					target_user_id;
} // RequestData_FriendSendRequest

// フレンド申請応答
[Serializable]
public class ResponseData_FriendSendRequest : ResponseData_Base {
		public LantaTec.FriendRequestData[]			request_afters	= null;
} // ResponseData_FriendSendRequest

// フレンドリクエスト承諾要求
[Serializable]
public class RequestData_FriendAcceptRequest : RequestData_Base {
		/// <summary>
		/// The user who sent the incoming request.
		/// </summary>
		public int					request_user_id;
} // RequestData_FriendAcceptRequest

// フレンドリクエスト承諾応答
[Serializable]
public class ResponseData_FriendAcceptRequest : ResponseData_Base {
		public LantaTec.FriendProfileRequestData[]	friend_requests	= null;
} // ResponseData_FriendAcceptRequest

// フレンドリクエスト拒否要求
[Serializable]
public class RequestData_FriendDenyRequest : RequestData_Base {
		/// <summary>
		/// The user whose request is denied.
		/// </summary>
		public int					request_user_id;
} // RequestData_FriendDenyRequest

// フレンドリクエスト拒否応答
[Serializable]
public class ResponseData_FriendDenyRequest : ResponseData_Base {
		public LantaTec.FriendProfileRequestData[]	friend_requests	= null;
} // ResponseData_FriendDenyRequest

// フレンド解除要求
[Serializable]
public class RequestData_FriendRemove : RequestData_Base {
		/// <summary>
		/// The friend to remove.
		/// </summary>
		public int					remove_user_id;
} // RequestData_FriendRemove

// フレンド解除応答
[Serializable]
public class ResponseData_FriendRemove : ResponseData_Base {
		public LantaTec.FriendProfileData[]			friends	= null;
} // ResponseData_FriendRemove
