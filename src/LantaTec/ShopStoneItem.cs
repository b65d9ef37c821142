using System;

namespace LantaTec
{
	/// <summary>
	/// ストーン商品の個数情報. shop_goods_id で商品(ShopStoneProduct)と対応する.
	/// </summary>
	[Serializable]
	public class ShopStoneItem
	{
		public int		shop_goods_id;	// ショップ商品ID
	}
}
