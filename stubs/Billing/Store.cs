// Stand-in for the app store's billing service (the in-app purchase service the game buys stones
// through), which is not rebuilt. It answers unpaid: the store connects and knows the products the
// game names, but every purchase ends without payment (as a player cancelling the store's payment
// sheet) and nothing is owned or left to restore. Only a test's own call may set it otherwise
// (Store.AnswerPaid = true), and then a purchase is paid with a signed receipt that stays
// unconsumed until the game consumes it. The game's server checks a receipt with the store that
// issued it (Store.Verify): a store in another process has issued none.
using System;
using System.Collections.Generic;

namespace Billing
{
	/// <summary>
	/// How a purchase ended.
	/// </summary>
	public enum PurchaseResult
	{
		/// <summary>Paid: a receipt was issued.</summary>
		Purchased,
		/// <summary>Not paid: the payment was cancelled.</summary>
		Cancelled,
		/// <summary>Could not be made: store not connected or product unknown.</summary>
		Failed,
	}

	/// <summary>
	/// A paid purchase, as the store hands it to the game for verification by the game's server.
	/// </summary>
	public class Receipt
	{
		public string productId;
		public string orderId;
		public string receipt;
		public string signature;
	}

	/// <summary>
	/// The store.
	/// </summary>
	public static class Store
	{
		static readonly List<string> s_Products = new List<string>();
		static readonly List<Receipt> s_Unconsumed = new List<Receipt>();
		static readonly List<Receipt> s_Issued = new List<Receipt>();
		static bool s_Connected = false;
		static int s_OrderCount = 0;

		/// <summary>
		/// Whether purchases are paid. False: the store answers unpaid. Only a test's own call may
		/// set it to true.
		/// </summary>
		public static bool AnswerPaid { get; set; }

		/// <summary>
		/// Connects to the store with the products the game sells. True when the store is reachable
		/// and knows them (it always is here).
		/// </summary>
		public static bool Connect(string[] productIds)
		{
			s_Products.Clear();
			if (productIds != null)
			{
				foreach (string id in productIds)
				{
					if (!string.IsNullOrEmpty(id) && !s_Products.Contains(id))
					{
						s_Products.Add(id);
					}
				}
			}
			s_Connected = true;
			return true;
		}

		/// <summary>
		/// Whether the store knows the product.
		/// </summary>
		public static bool HasProduct(string productId)
		{
			return s_Products.Contains(productId);
		}

		/// <summary>
		/// Buys a product. Unpaid (Cancelled, no receipt) unless AnswerPaid is set.
		/// </summary>
		public static PurchaseResult Purchase(string productId, out Receipt receipt)
		{
			receipt = null;
			if (!s_Connected || !HasProduct(productId))
			{
				return PurchaseResult.Failed;
			}
			if (!AnswerPaid)
			{
				return PurchaseResult.Cancelled;
			}
			s_OrderCount++;
			receipt = new Receipt();
			receipt.productId = productId;
			receipt.orderId = "order-" + s_OrderCount;
			receipt.receipt = "{\"productId\":\"" + productId + "\",\"orderId\":\"" + receipt.orderId + "\"}";
			receipt.signature = Guid.NewGuid().ToString("N");
			s_Unconsumed.Add(receipt);
			lock (s_Issued)
			{
				s_Issued.Add(receipt);
			}
			return PurchaseResult.Purchased;
		}

		/// <summary>
		/// The store's answer to a server checking a receipt: the paid purchase this store issued
		/// with that receipt and signature, or null.
		/// </summary>
		public static Receipt Verify(string receipt, string signature)
		{
			lock (s_Issued)
			{
				return s_Issued.Find(delegate(Receipt r) { return r.receipt == receipt && r.signature == signature; });
			}
		}

		/// <summary>
		/// Paid purchases not yet consumed (to be restored by the game).
		/// </summary>
		public static Receipt[] GetUnconsumed()
		{
			return s_Unconsumed.ToArray();
		}

		/// <summary>
		/// Marks a paid purchase as delivered by the game.
		/// </summary>
		public static void Consume(string orderId)
		{
			s_Unconsumed.RemoveAll(delegate(Receipt r) { return r.orderId == orderId; });
		}
	}
}
