using System;
using UnityEngine;

namespace LantaTec
{
	/// <summary>
	/// 編成フッターのバッジ: 損傷した戦車、修理中・修理完了の戦車.
	/// repair_min_sec / repair_max_sec は受信時点での修理中の戦車の完了までの最短・最長秒数で、Init の時刻から減る.
	/// </summary>
	[Serializable]
	public class FooterFormationBadgeData
	{
		public bool		is_damage;		// 損傷した戦車がある
		public bool		is_repair;		// 修理中の戦車がある
		public bool		is_repaired;	// 修理の終わった戦車がある
		public int		repair_min_sec;	// 最も早く終わる修理の残り秒数(受信時点)
		public int		repair_max_sec;	// 最も遅く終わる修理の残り秒数(受信時点)
		public int		get_time;		// 受信した時刻(Time.realtimeSinceStartup の秒)

		/// <summary>
		/// 受信時刻を記録する.
		/// </summary>
		public void Init()
		{
			get_time = (int)Time.realtimeSinceStartup;
		}

		/// <summary>
		/// 最も早く終わる修理の残り秒数(0以下は終了).
		/// </summary>
		public int RepairMinTime { get { return repair_min_sec - ((int)Time.realtimeSinceStartup - get_time); } }

		/// <summary>
		/// 最も遅く終わる修理の残り秒数(0以下は終了).
		/// </summary>
		public int RepairMaxTime { get { return repair_max_sec - ((int)Time.realtimeSinceStartup - get_time); } }
	}
}
