using System;
using UnityEngine;

namespace LantaTec
{
	/// <summary>
	/// 修理用の車庫1枠. tank_id が0なら空き. locked の枠は sale なら price で購入できる.
	/// complete_sec は受信時点での修理完了までの秒数で、Init で記録した時刻から減る.
	/// </summary>
	[Serializable]
	public class GarageData
	{
		public int		slot_no;		// 枠番号
		public int		tank_id;		// 修理中の戦車ID(0は空き)
		public bool		locked;			// 未購入の枠か
		public bool		sale;			// 購入できる枠か
		public int		price;			// 購入価格
		public string	complete_date;	// 修理完了日時
		public int		complete_sec;	// 修理完了までの秒数(受信時点)
		public int		get_time;		// 受信した時刻(Time.realtimeSinceStartup の秒)

		/// <summary>
		/// 受信時刻を記録する. 修理の残り時間はここから数える.
		/// </summary>
		public void Init()
		{
			get_time = (int)Time.realtimeSinceStartup;
		}

		public bool IsEmpty { get { return tank_id == 0; } }
		public bool IsLock { get { return locked; } }

		/// <summary>
		/// 戦車を修理中(枠に戦車がある)か.
		/// </summary>
		public bool IsRepair { get { return !locked && tank_id != 0; } }

		/// <summary>
		/// 修理完了までの残り秒数. 0以下で完了.
		/// </summary>
		public int RepairTime { get { return complete_sec - ((int)Time.realtimeSinceStartup - get_time); } }
	}
}
