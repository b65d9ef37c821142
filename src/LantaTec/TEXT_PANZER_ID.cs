namespace LantaTec
{
	/// <summary>
	/// テキストDB "Panzer" カテゴリの番号 (修理工場の一覧).
	/// 値は 840xx 帯の中で他の画面が直に使っていない番号.
	/// </summary>
	public enum TEXT_PANZER_ID
	{
		REPAIR_FACTORY_PANZER_LIST = 84006,		// 格納庫{0}
		GARAGE_EMPTY = 84007,					// 空き
		HP = 84008,								// 耐久力
		REPAIR_TIME = 84009,					// 修理時間
		REPAIR_TEXT = 84010,					// 修理中
		REPAIR_COMPLETE = 84011,				// 修理完了
	}
}
