using System;
using DrariLia;

namespace LantaTec
{
	/// <summary>
	/// ガチャのページ(ガチャグループ): 名称、期間、ポスター、引けるガチャ(1～2個).
	/// start_date～end_date は UNIX時間.
	/// </summary>
	[Serializable]
	public class GachaData
	{
		public int				gacha_group_id;		// ガチャグループID
		public string			gacha_group_name;	// ガチャグループ名
		public EGachaCategory	category;			// ガチャ種別
		public int				start_date;			// 開始日時(UNIX時間、0は常設)
		public int				end_date;			// 終了日時(UNIX時間、0は常設)
		public string[]			poster;				// ポスター画像のリソース名
		public Gacha[]			gacha;				// ガチャ

		/// <summary>
		/// 期間の表示. 常設(終了日時なし)なら空.
		/// </summary>
		public string Term
		{
			get
			{
				if (end_date <= 0)
				{
					return string.Empty;
				}
				string end = CMNUtil.StrDateYMD_Local(end_date) + " " + CMNUtil.StrDateTimeHM_Local(end_date);
				if (start_date <= 0)
				{
					return "～" + end;
				}
				return CMNUtil.StrDateYMD_Local(start_date) + " " + CMNUtil.StrDateTimeHM_Local(start_date) + "～" + end;
			}
		}

		/// <summary>
		/// ガチャ1つ(1回引き・10回引き等). button のうち今押せるものが available_button.
		/// </summary>
		[Serializable]
		public class Gacha
		{
			public int				gacha_id;			// ガチャID
			public string			gacha_name;			// ガチャ名
			public GachaButton[]	button;				// ボタン(表示の候補)
			public GachaButton		available_button;	// 今押せるボタン

			/// <summary>
			/// ガチャのボタン. item を num 個消費して play_count 回引く.
			/// possession_count は item の所持数、play_count_min～play_count_max が1回で引ける回数.
			/// </summary>
			[Serializable]
			public class GachaButton
			{
				public int			button_id;			// ボタンID
				public string		button_text;		// ボタンの文言
				public string		special_text;		// 補足の文言
				public string		confirm_text;		// 確認ダイアログの文言
				public ItemData		item;				// 消費するアイテム(通貨)
				public int			num;				// 1回の消費数
				public int			possession_count;	// 所持数
				public int			play_count;			// 引く回数
				public int			play_count_min;		// 引く回数の最小
				public int			play_count_max;		// 引く回数の最大
			}
		}
	}
}
