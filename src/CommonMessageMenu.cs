/// <summary>
/// 共通メッセージメニュー (説明ページ) の定義.
/// </summary>
public static class CommonMessageMenu
{
	/// <summary>
	/// 開く説明ページの種類. シーンの OpenMenu に渡すメニュー番号で、各シーン自身のメニュー番号とは重ならない.
	/// </summary>
	public enum MenuType
	{
		GRADE = 100,		// グレード(ポイント)の説明
		GRADE_RANK,			// グレード(ランキング)の説明
	}
}
