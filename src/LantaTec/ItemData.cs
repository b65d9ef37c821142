using System;

namespace LantaTec
{
	/// <summary>
	/// アイテム共通データ(サーバーの項目名のまま).
	/// category は ItemCategory の値、num は個数.
	/// </summary>
	[Serializable]
	public class ItemData
	{
		public int		item_id;		// アイテムID
		public int		category;		// アイテム種類(ItemCategory)
		public int		rarity;			// レアリティ
		public string	name;			// 名称
		public string	short_name;		// 略称
		public int		num;			// 個数
		public string	resource;		// リソース名
		public string	resource_type;	// リソースタイプ
	}
}
