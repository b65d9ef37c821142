using System;

namespace LantaTec
{
	/// <summary>
	/// チームの搭乗枠1つ. data が null の枠は空席. seat_type は座っている席(ESeatType、空席は0).
	/// </summary>
	[Serializable]
	public class TeamCharaData
	{
		public CharaData	data;				// 搭乗しているキャラ
		public int			seat_type;			// 搭乗席(ESeatType)
		public bool			lock_recommend;		// おすすめ編成で入れ替えない

		/// <summary>
		/// 空席か.
		/// </summary>
		public bool IsEmpty { get { return data == null; } }

		/// <summary>
		/// 席を空ける(ロックも外す).
		/// </summary>
		internal void Clear()
		{
			data = null;
			seat_type = (int)ESeatType.eNone;
			lock_recommend = false;
		}
	}
}
