using System;

namespace LantaTec
{
	/// <summary>
	/// イベント段位テーブルの1段. point はその段位に必要なポイント.
	/// </summary>
	[Serializable]
	public class EventRankTableData
	{
		public int		event_rank;		// イベント段位ID
		public string	rank_name;		// 段位名
		public int		point;			// 必要ポイント
	}
}
