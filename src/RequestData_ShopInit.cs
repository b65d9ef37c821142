using System;
using LantaTec;

// ショップ初期化要求
[Serializable]
public class RequestData_ShopInit : RequestData_Base {
} // RequestData_ShopInit

// ショップ初期化応答
[Serializable]
public class ResponseData_ShopInit : ResponseData_Base {
	public UserParamData	user_data;							// ユーザ情報
	public ShopVMoneyData	vmoney_data;						// ストーン情報
	public ShopCardManageData card_manage;						// キャラクター管理情報
	public ShopTankManageData tank_manage;						// 戦車管理情報
	/// <summary>
	/// Every extension cost defaults to zero when the server leaves it out, so do not read zero as
	/// free.
	/// </summary>
	public int				tank_repair_num_max  = 0;			// 最大ガレージ数
	public int				stamina_vmoney_value = 0;			// スタミナ値を回復するために必要なストーン量
	public int				card_extend_vmoney_value      = 0;	// キャラクター保管拡張の消費ストーン量
	public int				tank_extend_vmoney_value      = 0;	// 戦車保管拡張の消費ストーン量
	public int				tank_parts_extend_vmoney_value= 0;	// 戦車パーツ保管拡張の消費ストーン量
	public int				tank_repair_extend_vmoney_value= 0;	// ガレージ追加の消費ストーン量
	/// <summary>
	/// The shop compares the current capacity with its max to decide whether more extensions are
	/// allowed; the num is what one extension adds.
	/// </summary>
	public int				card_extend_max       = 0;			// キャラクター保管数の拡張の上限
	public int				tank_extend_max       = 0;			// 戦車保管数の拡張の上限
	public int				tank_parts_extend_max = 0;			// 戦車パーツ保管数の拡張の上限
	public int				tank_repair_extend_max= 0;			// ガレージ数の上限
	public int				card_extend_num       = 0;			// キャラクター保管拡張1回で増える数
	public int				tank_extend_num       = 0;			// 戦車保管拡張1回で増える数
	public int				tank_parts_extend_num = 0;			// 戦車パーツ保管拡張1回で増える数
	public SceneVoiceData	voice			= null;				// ボイスデータ
} // ResponseData_ShopInit

// ストーン商品リスト要求
[Serializable]
public class RequestData_ShopList : RequestData_Base {
		public string	platform;		// プラットフォーム
} // RequestData_ShopList

// ストーン商品リスト応答
[Serializable]
public class ResponseData_ShopList : ResponseData_Base {
		public ShopVMoneyData	vmoney_data;			// ストーン情報
		public ShopStoneProduct[]		productList;	// 商品リスト
		public ShopStoneItem[]	itemList;				// 個数リスト
} // ResponseData_ShopList

// ストーン購入要求
[Serializable]
public class RequestData_BuyStone : RequestData_Base {
		/// <summary>
		/// Only "gp" (Android) and "amazon" are named as values.
		/// </summary>
		public string				platform;			// Androidの場合:gp Amazonの場合:amazon
		public string				productId;
		public string				orderId;
		public string				receipt;
		public string				signature;
		/// <summary>
		/// Amazon only: -1 when not needed, 0 for consumables, 1 for entitlements.
		/// </summary>
		public int					familyShareCode;	// [Amazon専用] 不要な場合:-1 必要な場合:0(消耗品) or 1(所有権)
} // RequestData_BuyStone

// 購入結果
[Serializable]
public class ResponseData_BuyStone : ResponseData_Base {
		public ShopStoneItem[]		item_list;			// 商品リスト
} // ResponseData_BuyStone

// スタミナ値を回復要求
[Serializable]
public class RequestData_ShopUserRecoverStamina : RequestData_Base {
} // RequestData_ShopUserRecoverStamina

// スタミナ値を回復応答
[Serializable]
public class ResponseData_ShopUserRecoverStamina : ResponseData_Base {
		public int					stamina_before;		// 回復前スタミナ
		public int					stamina_after;		// 回復後スタミナ
		public ShopVMoneyData		vmoney_data;		// ストーン情報
} // ResponseData_ShopUserRecoverStamina

// 戦車保管拡張要求
[Serializable]
public class RequestData_ShopExtendTankInventory : RequestData_Base {
} // RequestData_ShopExtendTankInventory

// 戦車保管拡張応答
[Serializable]
public class ResponseData_ShopExtendTankInventory : ResponseData_Base {
		public int					tank_num_max_before;// 拡張前戦車最大数
		/// <summary>
		/// The before and after maximums show how much the extension added.
		/// </summary>
		public int					tank_num_max_after;	// 拡張後戦車最大数
		public ShopVMoneyData		vmoney_data;		// ストーン情報
} // ResponseData_ShopExtendTankInventory

// 戦車パーツ保管拡張要求
[Serializable]
public class RequestData_ShopExtendTankPartsInventory : RequestData_Base {
} // RequestData_ShopExtendTankPartsInventory

// 戦車パーツ保管拡張応答
[Serializable]
public class ResponseData_ShopExtendTankPartsInventory : ResponseData_Base {
		public int					parts_num_max_before;// 拡張前パーツ最大数
		public int					parts_num_max_after;// 拡張後パーツ最大数
		public ShopVMoneyData		vmoney_data;		// ストーン情報
} // ResponseData_ShopExtendTankPartsInventory

// キャラ保管拡張要求
[Serializable]
public class RequestData_ShopExtendCharaInventory : RequestData_Base {
} // RequestData_ShopExtendCharaInventory
