using System;

namespace LantaTec
{
	/// <summary>
	/// 戦車と戦車パーツの所持数と上限.
	/// </summary>
	[Serializable]
	public class TankManageData
	{
		public int		tank_num;		// 所持戦車数
		public int		tank_num_max;	// 所持戦車上限
		public int		parts_num;		// 所持パーツ数
		public int		parts_num_max;	// 所持パーツ上限
	}
}
