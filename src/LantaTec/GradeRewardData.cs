using System;

namespace LantaTec
{
	/// <summary>
	/// 段位到達で獲得した報酬. event_rank はその報酬を得た段位.
	/// </summary>
	[Serializable]
	public class GradeRewardData : ItemData
	{
		public int		event_rank;		// イベント段位ID
	}
}
