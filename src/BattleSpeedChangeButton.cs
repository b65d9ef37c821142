/*
 * Cycles a speed setting on each click and shows the matching sprite. speedType advances by one
 * and wraps to zero after the last sprite. onChange listeners are notified before the sprites are
 * swapped.
 */
using System.Collections.Generic;
using DrariLia;
using UnityEngine;

/// <summary>
/// 倍速再生ボタンの制御クラス
/// </summary>
public class BattleSpeedChangeButton : CMNBehaviour
{
	//=============================================================
	// 公開変数
	//=============================================================
	public const int	SPEED_NORMAL	= 0;
	public const int	SPEED_FAST		= 1;
	public const int	SPEED_SLOW		= 2;

	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("表示するスプライト一覧"),
	TooltipAttribute("ここで設定されている順番に表示が切り替わる")]
	private UISprite[]	m_SpriteList	= new UISprite[]{ };

	/// <summary>
	/// Listeners run on every click and can read the new speedType.
	/// </summary>
	public List<EventDelegate>	onChange	= new List<EventDelegate>();

	//=============================================================
	// プロパティ
	//=============================================================

	//---------------------------------------------------------
	// 速度タイプ
	//---------------------------------------------------------
	public int	speedType
	{
		get; private set;
	}

	//=============================================================
	// 内部関数
	//=============================================================

	/// <summary>
	/// 起動時処理
	/// </summary>
	void Awake()
	{
		// At startup speedType is still 0, so only the first sprite is shown.
		ChangeSprite();
	}

	/// <summary>
	/// クリックされた時の処理
	/// </summary>
	void OnClick()
	{
		++speedType;
		// The cycle length is the sprite count, not the constants; with three sprites the value
		// goes 0, 1, 2, 0.
		if( m_SpriteList.Length <= speedType )
		{
			speedType = 0;
		}

		if (EventDelegate.IsValid(onChange))
		{
			EventDelegate.Execute(onChange);
		}

		ChangeSprite();
	}

	/// <summary>
	/// スプライトの切り替え
	/// </summary>
	private void ChangeSprite()
	{
		// Null entries are skipped; every other sprite is hidden except the one at the speedType
		// index.
		for( int i = 0, max = m_SpriteList.Length; i < max; i++ )
		{
			if( null != m_SpriteList[i] )
			{
				m_SpriteList[i].gameObject.SetActive( i == speedType );
			}
		}
	}
}
