using System;

namespace LantaTec
{
	/// <summary>
	/// PvS(公式戦)でのプレイヤー情報: 段位・ポイント・順位・戦績.
	/// point_start～point_next が現在の段位のポイント範囲.
	/// </summary>
	[Serializable]
	public class PvSUserData : UserProfileData
	{
		public int		event_rank;			// イベント段位ID
		public string	rank_name;			// 段位名
		public int		point;				// ポイント
		public int		point_start;		// 現在の段位の開始ポイント
		public int		point_next;			// 次の段位のポイント(0以下は最高段位)
		public int		ranking_position;	// 順位(0以下は圏外)
		public int		battle_count;		// 対戦数
		public int		battle_count_win;	// 勝利数
	}
}
