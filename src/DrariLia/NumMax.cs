using System;

namespace DrariLia
{
	/// <summary>
	/// 現在数と上限数の組 [ cur / max ]（カード枚数、戦車数、パーツ数など）
	/// </summary>
	public class NumMax
	{
		/// <summary>
		/// 現在数
		/// </summary>
		public int num;
		/// <summary>
		/// 上限数
		/// </summary>
		public int max;

		public NumMax(int num, int max)
		{
			this.num = num;
			this.max = max;
		}
	}
}
