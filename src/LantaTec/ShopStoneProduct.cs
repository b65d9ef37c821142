using System;

namespace LantaTec
{
	/// <summary>
	/// ストアで売るストーンの商品. product_id はストアの商品ID、shop_goods_id で個数情報(ShopStoneItem)と対応する.
	/// </summary>
	[Serializable]
	public class ShopStoneProduct
	{
		public int		shop_goods_id;	// ショップ商品ID
		public string	product_id;		// ストアの商品ID
		public string	name;			// 商品名
		public int		price;			// 価格
	}
}
