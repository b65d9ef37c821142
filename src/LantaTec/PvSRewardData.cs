using System;

namespace LantaTec
{
	/// <summary>
	/// PvSの報酬1件. ランキング報酬は rank_from～rank_to 位、段位報酬は point 到達(rank_name の段位)で貰える.
	/// </summary>
	[Serializable]
	public class PvSRewardData
	{
		public int			rank_from;		// 順位(から)
		public int			rank_to;		// 順位(まで)
		public int			point;			// 必要ポイント
		public string		rank_name;		// 段位名
		public ItemData[]	itemDatas;		// 報酬アイテム
	}
}
