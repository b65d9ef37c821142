/*
 * Turns a summed team rank and a team count into an average rank, clamped into the ERankTeam
 * range.
 */
using System;

namespace LantaTec
{
	/// <summary>
	/// プレイヤーのチームランク値. rank_total は小隊の各チームのランク(ERankTeam)の合計、team_num はそのチーム数.
	/// </summary>
	[Serializable]
	public class TeamRankTotal
	{
		public int		rank_total;		// チームランクの合計
		public int		team_num;		// チーム数

		/// <summary>
		/// 平均のチームランク(ERankTeam). チームが無ければ最低ランク.
		/// </summary>
		public int Rank
		{
			get
			{
				if (team_num <= 0)
				{
					return (int)ERankTeam.eRankEMinus;
				}
				// Integer division rounds down, e.g. a total of 7 over 2 teams gives 3.
				int rank = rank_total / team_num;
				if (rank < (int)ERankTeam.eRankEMinus)
				{
					return (int)ERankTeam.eRankEMinus;
				}
				if (rank >= (int)ERankTeam.eMax)
				{
					return (int)ERankTeam.eMax - 1;
				}
				return rank;
			}
		}
	}
}
