/*
 * Extension helpers for buttons. SetEnableAll switches every UIButtonColor and Collider under the
 * button, then the button itself. AddClick appends a click callback. Both do nothing for a null
 * button.
 */
using UnityEngine;

/// <summary>
/// UIButton の拡張メソッド.
/// </summary>
public static class UIButtonExtension
{
	/// <summary>
	/// ボタンと、その子にあるボタンとコライダーの有効/無効をまとめて切り替える.
	/// </summary>
	public static void SetEnableAll(this UIButton self, bool enable)
	{
		if (self == null)
		{
			return;
		}
		// Passing true includes inactive children, so parts hidden now are switched too.
		foreach (UIButtonColor button in self.GetComponentsInChildren<UIButtonColor>(true))
		{
			button.isEnabled = enable;
		}
		foreach (Collider col in self.GetComponentsInChildren<Collider>(true))
		{
			col.enabled = enable;
		}
		// 子の処理で自身の状態が変わっていても最後に揃える.
		self.isEnabled = enable;
	}

	/// <summary>
	/// 押した時の処理を加える (ボタンが無ければ何もしない).
	/// </summary>
	public static void AddClick(UIButton button, EventDelegate.Callback callback)
	{
		if (button != null)
		{
			EventDelegate.Add(button.onClick, new EventDelegate(callback));
		}
	}
}
