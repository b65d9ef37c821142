using System;
using DrariLia;
using UnityEngine;

namespace LantaTec
{
	/// <summary>
	/// PvSイベントの日程1件(EPvSScheduleType). start_date～end_date は UNIX時間.
	/// Init で受信時の時計を記録し、以後の「今」はそこからの経過時間(Time.realtimeSinceStartup)で進める.
	/// </summary>
	[Serializable]
	public class PvSEventScheduleData
	{
		public int		schedule_type;		// スケジュールタイプ(EPvSScheduleType)
		public int		start_date;			// 開始日時(UNIX時間)
		public int		end_date;			// 終了日時(UNIX時間)

		private long	m_InitUnixTime;		// Init時のUNIX時間
		private float	m_InitRealTime;		// Init時の Time.realtimeSinceStartup

		/// <summary>
		/// 受信時の時計を記録する.
		/// </summary>
		public void Init()
		{
			m_InitUnixTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			m_InitRealTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// 現在のUNIX時間. Init 前は時計をそのまま読む.
		/// </summary>
		private long Now
		{
			get
			{
				if (m_InitUnixTime == 0)
				{
					return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				}
				return m_InitUnixTime + (long)(Time.realtimeSinceStartup - m_InitRealTime);
			}
		}

		/// <summary>
		/// 開催中(開始済みで終了前)か.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				long now = Now;
				return start_date <= now && now < end_date;
			}
		}

		/// <summary>
		/// 終了までの残り秒数. 終了後は0.
		/// </summary>
		public int Limit
		{
			get
			{
				long rest = end_date - Now;
				return rest > 0 ? (int)rest : 0;
			}
		}

		/// <summary>
		/// 終了までの残り時間の表示. 1日以上なら「N日 hh:mm:ss」.
		/// </summary>
		public string LimitDay
		{
			get
			{
				int limit = Limit;
				int day = limit / (24 * 60 * 60);
				string time = CMNUtil.StrTimeCountHMS(limit % (24 * 60 * 60));
				return day > 0 ? day + "日 " + time : time;
			}
		}

		/// <summary>
		/// 開始日時の表示.
		/// </summary>
		public string StartDay
		{
			get { return CMNUtil.StrDateYMD_Local(start_date) + " " + CMNUtil.StrDateTimeHM_Local(start_date); }
		}

		/// <summary>
		/// 終了日時の表示.
		/// </summary>
		public string EndDay
		{
			get { return CMNUtil.StrDateYMD_Local(end_date) + " " + CMNUtil.StrDateTimeHM_Local(end_date); }
		}
	}
}
