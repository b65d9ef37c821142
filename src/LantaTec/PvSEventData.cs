/*
 * Holds a PvS event's schedule list and picks the active entry from it. IsEventOpen builds on
 * CurrentSchedule, which builds on GetSchedule, and all timing comes from each entry's IsOpen.
 */
using System;

namespace LantaTec
{
	/// <summary>
	/// PvS(公式戦)イベントの情報と日程.
	/// current_schedule_type はサーバーが示す現在の段階(EPvSScheduleType)、under_calculation は結果の集計中.
	/// </summary>
	[Serializable]
	public class PvSEventData
	{
		public int						current_schedule_type;	// 現在のスケジュールタイプ(EPvSScheduleType)
		public bool						under_calculation;		// 集計中か
		public int						rule_type;				// ルールタイプ
		public int						cost_limit;				// コスト上限(0以下は制限なし)
		public string					topographical_icon;		// 地形アイコン名
		public PvSEventScheduleData[]	schedule;				// 日程

		/// <summary>
		/// 指定タイプの日程. 無ければ null.
		/// </summary>
		public PvSEventScheduleData GetSchedule(EPvSScheduleType type)
		{
			if (schedule == null)
			{
				return null;
			}
			// When a type appears more than once, the first matching entry is returned.
			return Array.Find(schedule, x => x != null && x.schedule_type == (int)type);
		}

		/// <summary>
		/// 今の日程: 全体以外で今開催中のもの、無ければ current_schedule_type のもの.
		/// どちらも無ければ空の日程(残り0)を返すので null にはならない.
		/// </summary>
		public PvSEventScheduleData CurrentSchedule
		{
			get
			{
				if (schedule != null)
				{
					// An open entry other than the whole-event one takes priority over the
					// server's current type, and array order decides between several open ones.
					PvSEventScheduleData open = Array.Find(schedule, x => x != null && x.schedule_type != (int)EPvSScheduleType.eWhole && x.IsOpen);
					if (open != null)
					{
						return open;
					}
				}
				PvSEventScheduleData current = GetSchedule((EPvSScheduleType)current_schedule_type);
				// The fallback has zero dates, so its IsOpen is false and its Limit is 0.
				return current != null ? current : new PvSEventScheduleData();
			}
		}

		/// <summary>
		/// 参加できるか: 集計中でなく、予選か本戦の日程が今開催中.
		/// </summary>
		public bool IsEventOpen
		{
			get
			{
				if (under_calculation)
				{
					return false;
				}
				PvSEventScheduleData current = CurrentSchedule;
				return current.IsOpen &&
					(current.schedule_type == (int)EPvSScheduleType.ePre || current.schedule_type == (int)EPvSScheduleType.eOpen);
			}
		}
	}
}
