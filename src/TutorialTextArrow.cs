/*
 * Places a text arrow at given local coordinates and sets its label text.
 */
using UnityEngine;
using DrariLia;

// テキスト矢印制御クラス
public class TutorialTextArrow : CMNBehaviour
{
	#region ローカル変数

	[DisplayName("ラベル")]
	[SerializeField]
	private UILabel m_LabelText;

	#endregion // ローカル変数

	/// <summary>
	/// データ設定
	/// </summary>
	public void SetData( int posX, int posY, string text )
	{
		// 位置調整
		Vector3 hPos = transform.localPosition;
		// Only x and y change; z keeps its current value.
		hPos.x = posX;
		hPos.y = posY;
		transform.localPosition = hPos;
		// テキスト
		m_LabelText.SafeText(text);
	}
}
