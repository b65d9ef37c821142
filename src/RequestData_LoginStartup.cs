/*
 * Login packets. Startup sends a device ID, platform, pass phrase and user name, and receives a
 * user ID, auth token and user name. Auth sends a pass phrase and receives a DB version, a new
 * auth token and the user name. The other pairs register a device push token for a platform and
 * fetch shop product IDs for a platform.
 */
using System;

// ログイン初期化要求
[Serializable]
public class RequestData_LoginStartup : RequestData_Base {
		public string	device_id   = string.Empty;	// デバイスID(nullの場合サーバ側で判別)
		public string	platform    = string.Empty;	// プラットフォーム(iPhone, Android...)
		public string	pass_phrase = string.Empty;	// 端末情報から生成するパスフレーズ(ハッシュ値)
		public string	user_name   = string.Empty;	// ユーザ名
} // RequestData_LoginStartup

// ログイン初期化応答
[Serializable]
public class ResponseData_LoginStartup : ResponseData_Base {
		/// <summary>
		/// An unsigned ID, unlike the int user IDs that the friend packets use.
		/// </summary>
		public uint		user_id;				// ユーザID
		public string	auth_token  = string.Empty;	// 認証トークン(更新がかかるため、常に最新のものをもつこと)
		public string	user_name   = string.Empty;	// ユーザ名
} // ResponseData_LoginStartup

// ログイン認証要求
[Serializable]
public class RequestData_LoginAuth : RequestData_Base {
		/// <summary>
		/// A single string is all that auth sends; it takes no device ID or platform.
		/// </summary>
		public string	pass_phrase = string.Empty;	// 旧認証トークン
} // RequestData_LoginAuth

// ログイン認証応答
[Serializable]
public class ResponseData_LoginAuth : ResponseData_Base {
		/// <summary>
		/// A version string with no initializer, so it is null until set.
		/// </summary>
		public string	db_version;					// DBバージョン
		public string	auth_token  = string.Empty;	// 認証トークン(更新がかかるため、常に最新のものをもつこと)
		public string	user_name   = string.Empty;	// ユーザ名
} // ResponseData_LoginAuth

// デバイス登録要求
[Serializable]
public class RequestData_LoginRegisterDevice : RequestData_Base {
		public string platform = string.Empty;	// プラットフォーム(iPhone, Android...)
		/// <summary>
		/// The device token to register, sent with the platform string.
		/// </summary>
		public string token = string.Empty;		// デバイストークン
} // RequestData_LoginRegisterDevice

// デバイス登録応答
[Serializable]
public class ResponseData_LoginRegisterDevice : ResponseData_Base {
} // ResponseData_LoginRegisterDevice

// ショッピング商品リスト要求
[Serializable]
public class RequestData_LoginShopProductList : RequestData_Base {
		public string platform = string.Empty;	// プラットフォーム(iPhone, Android)
} // RequestData_LoginShopProductList

// ショッピング商品リスト応答
[Serializable]
public class ResponseData_LoginShopProductList : ResponseData_Base {
		/// <summary>
		/// An array with no initializer, so it is null until it is filled.
		/// </summary>
		public string[] productIds;				// 商品リスト
} // ResponseData_LoginShopProductList
