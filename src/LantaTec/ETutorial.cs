namespace LantaTec
{
	/// <summary>
	/// 画面ごとのチュートリアル番号(TutorialType の値).
	/// </summary>
	public static class ETutorial
	{
		public const int eAlbum = TutorialType.CHARACTER_ALBUM;	// アルバム
	}
}
