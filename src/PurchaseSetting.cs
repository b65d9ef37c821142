/*
 * Holds the in-app purchase product list as a shared asset and answers queries about it through
 * static members, all of which read the single shared instance. Product IDs come from each entry's
 * productId. IsConsumable builds a lookup map from the product array on first use and reuses it on
 * later calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アプリ内課金情報
/// </summary>
public class PurchaseSetting : CMNScriptableObject<PurchaseSetting>
{
	/// <summary>
	/// 商品データ
	/// </summary>
	[System.Serializable]
	public class ProductData
	{
		/// <summary>
		/// 消費アイテムか
		/// </summary>
		[SerializeField]
		[DisplayName("消費アイテムか")]
		public bool isConsumable;

		/// <summary>
		/// 商品ID iOS
		/// </summary>
		[SerializeField]
		[DisplayName("iOS 商品ID")]
		public string iosProductId = string.Empty;

		/// <summary>
		/// 商品ID Android
		/// </summary>
		[SerializeField]
		[DisplayName("Android 商品ID")]
		public string androidProductId = string.Empty;

		/// <summary>
		/// プラットフォーム毎の商品ID
		/// </summary>
		public string productId{ get { return androidProductId;} }
	}

	/// <summary>
	/// 商品情報
	/// </summary>
	[SerializeField]
	[DisplayName("商品情報")]
	public ProductData[] productDatas = new ProductData[0];

	/// <summary>
	/// 消費アイテムリスト
	/// </summary>
	private Dictionary<string, bool> consumableList = new Dictionary<string, bool>();

	//==============================================================

	/// <summary>
	/// 商品情報を取得
	/// </summary>
	public static ProductData[] GetProductDatas
	{
		get
		{
			// Returns the serialized array itself rather than a copy, so edits made through the
			// result change the shared asset's data.
			return CMNScriptableObject<PurchaseSetting>.Instance.productDatas;
		}
	}

	/// <summary>
	/// 引数の商品が消費アイテムかどうかを取得
	/// </summary>
	public static bool IsConsumable(string productId)
	{
		// The map is filled only while it is empty and is not rebuilt after that, so later changes
		// to productDatas are not seen here. With no products the loop adds nothing, and the fill
		// is tried again on every call.
		if( CMNScriptableObject<PurchaseSetting>.Instance.consumableList.Count == 0 )
		{
			foreach( ProductData data in CMNScriptableObject<PurchaseSetting>.Instance.productDatas )
			{
				// Dictionary.Add throws if two products share the same productId.
				CMNScriptableObject<PurchaseSetting>.Instance.consumableList.Add( data.productId, data.isConsumable );
			}
		}
		// An unknown ID yields false, the same answer as for a non-consumable product.
		return CMNScriptableObject<PurchaseSetting>.Instance.consumableList.ContainsKey( productId ) ? CMNScriptableObject<PurchaseSetting>.Instance.consumableList[productId] : false;
	}
	
	
	
	/// <summary>
	/// 商品名配列取得
	/// </summary>
	public static string[] GetProductIds()
	{
		List<string> idList = new List<string>();
		
		foreach( ProductData data in CMNScriptableObject<PurchaseSetting>.Instance.productDatas )
		{
			// IDs come out in the array's order, one per product, with any duplicates kept.
			idList.Add( data.productId );
		}
		
		return idList.ToArray();
	}
	
	//==============================================================
	
	/// <summary>
	/// 消費アイテムではない商品IDを取得
	/// </summary>
	public static string[] GetNonConsumableProductIds()
	{
		List<string> idList = new List<string>();
		
		foreach( ProductData data in CMNScriptableObject<PurchaseSetting>.Instance.productDatas )
		{
			// This filter and the one in GetConsumableProductIds split the products without
			// overlap, so each product's ID lands in exactly one of the two lists.
			if( data.isConsumable == false )
			{
				idList.Add( data.productId );
			}
		}
		
		return idList.ToArray();
	}
	
	/// <summary>
	/// 消費アイテムの商品IDを取得
	/// </summary>
	public static string[] GetConsumableProductIds()
	{
		List<string> idList = new List<string>();
		
		foreach( ProductData data in CMNScriptableObject<PurchaseSetting>.Instance.productDatas )
		{
			if( data.isConsumable )
			{
				idList.Add( data.productId );
			}
		}
		
		return idList.ToArray();
	}

}
