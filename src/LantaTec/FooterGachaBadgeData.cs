using System;

namespace LantaTec
{
	/// <summary>
	/// ガチャフッターのバッジ: 今引けるガチャ(無料・フレンドポイント)の回数.
	/// </summary>
	[Serializable]
	public class FooterGachaBadgeData
	{
		public int		play_count;		// 引ける回数(0はバッジなし)
	}
}
