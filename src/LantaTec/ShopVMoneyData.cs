using System;

namespace LantaTec
{
	/// <summary>
	/// ストーン(戦車の魂)の所持数. 有償分と無償分に分かれる.
	/// </summary>
	[Serializable]
	public class ShopVMoneyData
	{
		public int		vmoney_charge;	// 有償ストーン
		public int		vmoney_free;	// 無償ストーン

		/// <summary>
		/// 合計.
		/// </summary>
		public int vmoney_total { get { return vmoney_charge + vmoney_free; } }
	}
}
