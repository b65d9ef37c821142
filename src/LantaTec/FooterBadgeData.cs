using System;

namespace LantaTec
{
	/// <summary>
	/// フッターメニューのバッジ表示の情報(マイページ初期化の応答から組み立てる).
	/// </summary>
	[Serializable]
	public class FooterBadgeData
	{
		public bool						quest_new;		// クエストに新着
		public bool						menu_new;		// メニューに新着
		public FooterFormationBadgeData	formation_data;	// 編成のバッジ
		public FooterGachaBadgeData		gacha_data;		// ガチャのバッジ
	}
}
