using System;

namespace GcLibExtension
{
	/// <summary>
	/// ユーザーレベルとそれで決まる上限値(リザルトのレベルアップ表示用).
	/// </summary>
	[Serializable]
	public class UserLevelData
	{
		public int		level;			// ユーザーレベル
		public int		stamina_max;	// スタミナ最大
		public int		friend_max;		// フレンド最大数
	}
}
