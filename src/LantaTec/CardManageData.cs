using System;

namespace LantaTec
{
	/// <summary>
	/// キャラカードの所持数と上限.
	/// </summary>
	[Serializable]
	public class CardManageData
	{
		public int		card_num;		// 所持キャラ数
		public int		card_num_max;	// 所持キャラ上限
	}
}
