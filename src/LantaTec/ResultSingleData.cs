using System;

namespace LantaTec
{
	/// <summary>
	/// リザルトのクエスト(シングル)データ. mission_clear でこの戦闘でミッションを達成したか.
	/// </summary>
	[Serializable]
	public class ResultSingleData
	{
		public StageData		stage;			// 遊んだステージ
		public MissionData		mission;		// 達成したミッション
		public bool				mission_clear;	// ミッション達成

		/// <summary>
		/// ミッション報酬画面を出すか.
		/// </summary>
		public bool IsMissionClear { get { return mission_clear && mission != null; } }
	}
}
