/*
 * Shows a buff or debuff text popup. PopupStart writes the text into each label and plays the
 * animation at the battle's animation speed. A coroutine then polls once per frame until the
 * animation stops, calls animationFinishCallback and hides the object.
 */
using System;
using System.Collections;
using DrariLia;
using UnityEngine;

/// <summary>
/// バフデバフの表示クラス
/// </summary>
public class BuffPopup : CMNBehaviour
{
	//=============================================================
	// Inspector表示変数
	//=============================================================

	[SerializeField, DisplayName("アニメーションインスタンス")]
	private UnityEngine.Animation m_Animation	= null;

	[SerializeField, DisplayName("ラベル")]
	private UILabel[]		m_Labels			= null;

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
	/// <param name="text">表示するテキスト</param>
	public void PopupStart( string text )
	{
		// The object must be active before StartCoroutine, because Unity cannot start coroutines
		// on an inactive object.
		gameObject.SetActive( true );

		if (m_Labels != null)
		{
			foreach(var label in m_Labels)
			{
				label.SafeText( text );
			}
		}
		animation.Play();
		// Speed is set on the default clip's state so the popup follows the current battle speed.
		animation[animation.clip.name].speed = BattleData.animationSpeed;
		StartCoroutine( WaitAnimationEnd() );
	}

	//=============================================================
	// 内部関数
	//=============================================================

	/// <summary>
	/// アニメーション再生終了待ち
	/// </summary>
	/// <returns></returns>
	private IEnumerator WaitAnimationEnd()
	{
		while( animation.isPlaying )
		{
			yield return 0;
		}
		// The callback runs before the popup deactivates itself, so the popup is still active when
		// the caller is notified.
		if (animationFinishCallback != null)
		{
			animationFinishCallback();
		}

		gameObject.SetActive( false );
	}
}
