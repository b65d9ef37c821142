using UnityEngine;

/// <summary>
/// 画面入力の補助.
/// </summary>
public static class CMNScreen
{
	/// <summary>
	/// 今フレームの指の位置 (スクリーン座標) を返す. 入力があれば isMouse を true にする.
	/// 入力がなければ isMouse は false で (0, 0).
	/// </summary>
	public static Vector2 GetInputClickPosition(ref bool isMouse)
	{
		if (Input.touchCount > 0)
		{
			isMouse = true;
			return Input.GetTouch(0).position;
		}
		isMouse = false;
		return Vector2.zero;
	}

	/// <summary>
	/// 指の位置 (スクリーン座標) を返す. 入力がなければ (0, 0).
	/// </summary>
	public static Vector2 GetInputMousePosition()
	{
		bool isMouse = false;
		return GetInputClickPosition(ref isMouse);
	}
}
