using System;

namespace LantaTec
{
	/// <summary>
	/// 戦車の席. position_no は ESeatType の値. indispensable の席が空だと出撃できない.
	/// </summary>
	[Serializable]
	public class SeatData
	{
		public int		position_no;		// 席番号(ESeatType)
		public string	position_name;		// 席名称
		public bool		indispensable;		// 必須クルー席か
	}
}
