using System;

namespace LantaTec
{
	/// <summary>
	/// 戦車フレームショップの商品. pay_item(通貨)を pay_item.num 個払って tank_item を買う.
	/// </summary>
	[Serializable]
	public class FrameShopGoodsData
	{
		public int				tank_shop_id;	// 商品ID(購入要求で送る)
		public PanzerFrameData	tank_item;		// 戦車フレーム
		public ItemData			pay_item;		// 支払い(num が価格)
	}
}
