using System;

namespace LantaTec
{
	/// <summary>
	/// 他プレイヤーのプロフィール(対戦相手・ルームのオーナー等).
	/// </summary>
	[Serializable]
	public class UserProfileData
	{
		public int				user_id;				// ユーザーID
		public string			name;					// ユーザー名
		public int				level;					// ユーザーレベル
		public string			leader_resource;		// リーダーキャラのリソース
		public string			leader_resource_type;	// リーダーキャラのリソースタイプ
		public string			model_resource;			// 戦車のリソース
		public TeamRankTotal	team_rank_param;		// チームランク値

		/// <summary>
		/// チームランクの表示文字列. ランク値が無ければ空.
		/// </summary>
		public string TeamRank
		{
			get { return team_rank_param != null ? AppUtil.ConvertRankTeam(team_rank_param.Rank) : string.Empty; }
		}
	}
}
