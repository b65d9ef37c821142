using System;

namespace LantaTec
{
	/// <summary>
	/// レベルと、そのレベルの経験値の範囲(exp_from～exp_to). exp_to が0なら最大レベル.
	/// </summary>
	[Serializable]
	public class LevelData
	{
		public int		level;		// レベル
		public int		exp_from;	// レベル開始時の経験値
		public int		exp_to;		// 次のレベルの経験値
	}
}
