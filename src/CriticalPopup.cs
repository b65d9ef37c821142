/*
 * Plays the critical-hit popup animation at the battle's animation speed and hides the popup when
 * it finishes, after calling animationFinishCallback if one is set. PopupStart activates the
 * object, plays the animation and starts the wait coroutine, which checks isPlaying once per
 * frame; unlike the buff popup, no text is set.
 */
using System;
using System.Collections;
using DrariLia;
using UnityEngine;

/// <summary>
/// クリティカル表示クラス
/// </summary>
public class CriticalPopup : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("アニメーションインスタンス")]
	private UnityEngine.Animation m_Animation	= null;

	//=============================================================
	// プロパティ
	//=============================================================

	//---------------------------------------------------------
	// アニメーションインスタンス
	//---------------------------------------------------------
	public UnityEngine.Animation animation
	{
		get { return m_Animation; }
	}

	//=============================================================
	// 公開非表示用フィールド
	//=============================================================

	//---------------------------------------------------------
	// アニメーション再生完了時に呼び出されるコールバックデリゲート
	//---------------------------------------------------------
	[HideInInspector]
	public Action	animationFinishCallback	= null;

	//=============================================================
	// 公開関数
	//=============================================================

	/// <summary>
	/// 表示開始
	/// </summary>
	public void PopupStart()
	{
		// Activation comes first because coroutines cannot be started on an inactive GameObject.
		gameObject.SetActive( true );

		animation.Play();
		animation[animation.clip.name].speed = BattleData.animationSpeed;
		StartCoroutine( WaitAnimationEnd() );
	}

	//=============================================================
	// 内部関数
	//=============================================================

	/// <summary>
	/// アニメーション完了待ち
	/// </summary>
	/// <returns>The animation end.</returns>
	private IEnumerator WaitAnimationEnd()
	{
		// The wait ends only when isPlaying becomes false.
		while( animation.isPlaying )
		{
			yield return 0;
		}
		if (animationFinishCallback != null)
		{
			animationFinishCallback();
		}

		// Deactivating also stops this coroutine, which has already finished its work by this
		// point.
		gameObject.SetActive( false );
	}
}
