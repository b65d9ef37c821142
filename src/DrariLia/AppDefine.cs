using LantaTec;

namespace DrariLia
{
	/// <summary>
	/// アプリ共通の定義.
	/// </summary>
	public static class AppDefine
	{
		/// <summary>
		/// チュートリアル登録(TutorialScene)を終えた時に済みにするチュートリアル番号 (TutorialType の値).
		/// AppUtil.TutorialFinish に渡すので int の定数.
		/// </summary>
		public static class ETutorialFinishType
		{
			/// <summary>
			/// デモ戦闘. BattleScene はユーザーが居ないうちに送らずに済みにするので、登録後にサーバーへも知らせる.
			/// (1020 の初回戦闘はこの後の戦闘が BattleData で初回と判定されるよう、ここでは済みにしない.)
			/// </summary>
			public const int MAIN_BATTLE_02 = TutorialType.BATTLE_DEMO;

			/// <summary>
			/// ユーザー登録 (StartupScene はこれが済んでいなければ TutorialScene へ進む).
			/// </summary>
			public const int MAIN_USER = TutorialType.STARTUP;
		}

		/// <summary>
		/// 他のシーンから開くメニュー番号 (シーンの EMenu の値).
		/// </summary>
		public static class TabIndex
		{
			/// <summary>
			/// 出撃する小隊の編成 (FormationScene.EMenu.ePlatoonCustom).
			/// </summary>
			public const int BattleFormation = 1;
		}
	}
}
