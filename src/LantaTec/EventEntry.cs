namespace LantaTec
{
	/// <summary>
	/// イベント参加画面のチュートリアル番号 (TutorialType の値).
	/// </summary>
	public static class EventEntry
	{
		/// <summary>
		/// 公式戦(PvS)の参加画面に初めて入った時 (チュートリアル名 "pvs_official_competition").
		/// </summary>
		public const int PVS_TUTORIAL_ENTER = TutorialType.PVS_OFFICIAL_COMPETITION;
	}
}
