using System;

namespace LantaTec
{
	/// <summary>
	/// サーバーとやり取りするチームの乗員1人(カードIDと席).
	/// </summary>
	[Serializable]
	public class TeamCharaServerData
	{
		public int		card_id;			// キャラカードID
		public int		seat_type;			// 搭乗席(ESeatType)
		public bool		lock_recommend;		// おすすめ編成で入れ替えない
	}
}
