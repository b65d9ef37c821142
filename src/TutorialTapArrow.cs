/*
 * Mirrors a tap arrow horizontally by forcing the sign of the sprite's x scale and of the label's
 * x position.
 */
using UnityEngine;
using DrariLia;

// タップ矢印制御クラス
public class TutorialTapArrow : CMNBehaviour
{
	#region ローカル変数
	[SerializeField]
	[DisplayName("スプライト")]
	private UISprite m_Sprite;
	
	[DisplayName("ラベル")]
	[SerializeField]
	private UILabel m_Label;
	#endregion // ローカル変数
	
	public enum EType
	{
		eLeft,
		eRight,
	}	

	/// <summary>
	/// タイプ設定
	/// </summary>
	public void SetType( EType _type )
	{
		// Absolute values make repeated calls give the same result: eLeft forces both values
		// positive and eRight forces both negative. For example, an x scale of -1 becomes 1 for
		// eLeft, and a label x of 40 becomes -40 for eRight.
		switch( _type )
		{
		case EType.eLeft:
			{
				// 左に表示
				Vector3 hScale = m_Sprite.gameObject.transform.localScale;
				hScale.x = Mathf.Abs(hScale.x);
				m_Sprite.gameObject.transform.localScale = hScale;
				Vector3 hPos = m_Label.transform.localPosition;
				hPos.x = Mathf.Abs(hPos.x);
				m_Label.gameObject.transform.localPosition = hPos;
			}
			break;
			
		case EType.eRight:
			{
				// 右に表示
				Vector3 hScale = m_Sprite.gameObject.transform.localScale;
				hScale.x = -Mathf.Abs(hScale.x);
				m_Sprite.gameObject.transform.localScale = hScale;
				Vector3 hPos = m_Label.transform.localPosition;
				hPos.x = -Mathf.Abs(hPos.x);
				m_Label.gameObject.transform.localPosition = hPos;
			}
			break;
		}
	}
}
