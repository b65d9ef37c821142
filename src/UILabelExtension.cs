/// <summary>
/// UILabel の拡張メソッド.
/// </summary>
public static class UILabelExtension
{
	/// <summary>
	/// ラベルがあればテキストを設定する (null のラベルには何もしない).
	/// </summary>
	public static void SafeText(this UILabel self, string text)
	{
		if (self != null)
		{
			self.text = (text != null) ? text : string.Empty;
		}
	}

	/// <summary>
	/// 数値を文字列にして設定する.
	/// </summary>
	public static void SafeText(this UILabel self, int value)
	{
		SafeText(self, value.ToString());
	}

	/// <summary>
	/// 値を文字列にして設定する (null は空文字).
	/// </summary>
	public static void SafeText(this UILabel self, object value)
	{
		SafeText(self, (value != null) ? value.ToString() : string.Empty);
	}
}
