using System;
using System.Collections.Generic;

/// <summary>
/// 결제 툴 데이터.
/// </summary>
[Serializable]
public class OrderReceipt
{
	// 상품 아이디.
	public string productId;

	// 주문 아이디.
	public string orderId;

	// 영수증 데이터.
	public string receipt;

	// 영수증 서명.
	public string signature;

	/// <summary>
	/// Fields start empty rather than null, so a receipt made this way never holds null strings.
	/// </summary>
	public OrderReceipt()
	{
		// Empty strings keep a freshly made receipt readable without null checks.
		productId = string.Empty;
		orderId = string.Empty;
		receipt = string.Empty;
		signature = string.Empty;
	}

	/// <summary>
	/// Stores the given values as passed; null arguments stay null.
	/// </summary>
	public OrderReceipt(string pro, string order, string rec, string sig)
	{
		productId = pro;
		orderId = order;
		receipt = rec;
		signature = sig;
	}
}

/// <summary>
/// 결제 툴 세이브 데이터.
/// </summary>
public class SDPurchase: SaveDataBase
{
	// 결제 진행 중 아이템 정보.
	public Dictionary<string, OrderReceipt> restore = new Dictionary<string, OrderReceipt>();
}
