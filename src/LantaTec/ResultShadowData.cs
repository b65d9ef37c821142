using System;

namespace LantaTec
{
	/// <summary>
	/// リザルトの影武者戦(PvS)データ: 段位とポイントの変化、到達した段位の報酬.
	/// grade_table は表示する段位の範囲のテーブル(段位の低い順).
	/// </summary>
	[Serializable]
	public class ResultShadowData
	{
		public bool					event_enable;		// イベント開催中か
		public int					get_grade_point;	// 獲得ポイント
		public PvSUserData			before_user_data;	// 戦闘前
		public PvSUserData			after_user_data;	// 戦闘後
		public EventRankTableData[]	grade_table;		// 段位テーブル
		public GradeRewardData[]	grade_reward;		// 到達した段位の報酬
	}
}
