using System;

namespace LantaTec
{
	/// <summary>
	/// 経験値テーブルの1段: level に到達するのに必要な累計経験値 exp.
	/// </summary>
	[Serializable]
	public class ExpTableData
	{
		public int		level;		// レベル
		public int		exp;		// 必要経験値(累計)
	}
}
