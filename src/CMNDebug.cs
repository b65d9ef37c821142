/*
 * Each log call adds its message as a line to an in-memory text buffer and also passes it to
 * Unity's console at the matching level. The buffer keeps growing until ClearText(true) empties
 * it.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// デバッグログ.
/// </summary>
public static class CMNDebug
{
	/// <summary>
	/// 出力したログのテキスト.
	/// </summary>
	private static StringBuilder m_Text = new StringBuilder();

	public static void Log(string message)
	{
		m_Text.AppendLine(message);
		Debug.Log(message);
	}

	public static void LogWarning(string message)
	{
		m_Text.AppendLine(message);
		Debug.LogWarning(message);
	}

	public static void LogError(string message)
	{
		m_Text.AppendLine(message);
		Debug.LogError(message);
	}

	/// <summary>
	/// テキストをクリアする.
	/// </summary>
	/// <param name="clear">クリアするか.</param>
	public static void ClearText(bool clear)
	{
		if (clear)
		{
			m_Text.Length = 0;
		}
	}
}
