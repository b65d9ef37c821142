/*
 * Runs the opening effect of one dropped-item container. Animation events call the On methods in
 * order: start, alpha, wait, check next, end. At start the clip is paused with its time stored and
 * the object hidden, and the register callback decides whether this container plays now.
 * PlayOpenAnim resumes the clip from the stored time. The other callbacks let the list move
 * through the containers one after another. OpenAnim skips straight to the opened look, and it and
 * OnEndAnim both set m_IsOpen.
 */
using DrariLia;
using System;
using UnityEngine;

public class ResultOpenDropItem : CMNBehaviour
{
	[DisplayName( "開封演出のリンク" )]
	[SerializeField]
	private LinkPrefab m_ShineEffect;			// 開封演出のリンク

	[SerializeField, DisplayName( "アイコンの出現アニメーション" )]
	private Animation m_IconEffect;				// アイコンの出現アニメーション
	[SerializeField, DisplayName( "アイコンのオブジェクト" )]
	private GameObject m_IconObj;				// アイコンのオブジェクト

	/// <summary>
	/// Clip time saved by PauseOpenAnim so PlayOpenAnim resumes at the same point instead of from
	/// zero.
	/// </summary>
	private float m_openAnimTime;
	/// <summary>
	/// Set by OnEndAnim or OpenAnim; once true, OpenAnim returns at once.
	/// </summary>
	private bool m_IsOpen = false;
	private Func<ResultOpenDropItem, bool> m_RegisterFunc;
	private Func<ResultOpenDropItem, bool> m_CheckNextFunc;
	private Func<ResultOpenDropItem, bool> m_WaitFunc;
	private Func<ResultOpenDropItem, bool> m_OpenNextFunc;

	//--------------------------------------------------------------------------
	#region プロパティ

	/// <summary>
	/// 次の演出を予約する時に使用する
	/// </summary>
	public Func<ResultOpenDropItem, bool> RegisterFunc
	{
		set
		{
			m_RegisterFunc = value;
		}
	}

	/// <summary>
	/// 次の演出が居るか判定する時に使用する
	/// </summary>
	public Func<ResultOpenDropItem, bool> CheckNextFunc
	{
		set
		{
			m_CheckNextFunc = value;
		}
	}

	/// <summary>
	/// アニメーションが流れ終わった時に、待つ時に使用する
	/// </summary>
	public Func<ResultOpenDropItem, bool> WaitFunc
	{
		set
		{
			m_WaitFunc = value;
		}
	}

	/// <summary>
	/// 終了時に呼ばれる、アイテムはここで表示される
	/// </summary>
	public Func<ResultOpenDropItem, bool> OpenNextFunc
	{
		set
		{
			m_OpenNextFunc = value;
		}
	}
	#endregion

	//--------------------------------------------------------------------------
	#region アニメーションイベント

	/// <summary>
	/// 演出スタート
	/// </summary>
	public void OnStartAnim()
	{
		// イベント用にスケールを小さくしていた事への後処理
		if( m_IconObj != null )
		{
			m_IconObj.transform.localScale = new Vector3( 0.01f, 0.01f, 1f );
		}

		// アニメーションは待機状態
		PauseOpenAnim();

		// The container stays hidden until PlayOpenAnim is called, either right below or later by
		// whoever the callbacks pick.
		gameObject.SafeActive( false );

		// 予約
		if( m_RegisterFunc != null && m_RegisterFunc( this ) )
		{
			// 自分が次の演出対象だったらalphaアニメーション再生
			PlayOpenAnim();
		}
	}

	/// <summary>
	/// 演出で、透明度が変化し始めた
	/// </summary>
	public void OnStartAlphaAnim()
	{
		if( m_IconObj != null )
		{
			m_IconObj.SafeActive( true );
		}

		// 有効だったら演出を指定座標に再生
		if( m_ShineEffect != null )
		{
			m_ShineEffect.Create();
		}

		if( m_IconEffect != null )
		{
			m_IconEffect.Play();
		}

		// SEの再生
		SoundData sound = SoundManager.GetSoundData( "container_open", SoundType.SE );
		// The sound lookup may return null; in that case no sound plays.
		if( sound != null )
		{
			SoundPlayer.PlaySe( sound.clip, sound.volume );
		}
	}

	/// <summary>
	/// アニメーションが流れ終わった
	/// </summary>
	public void OnWaitAnim()
	{
		if( m_WaitFunc != null )
		{
			m_WaitFunc( this );
		}
	}

	/// <summary>
	/// 全ての演出が他にも存在しており、都度演出を呼ぶために、再生が終わった後に実行する
	/// </summary>
	public void OnCheckNext()
	{
		if( m_CheckNextFunc != null )
		{
			m_CheckNextFunc( this );
		}
	}

	/// <summary>
	/// 演出終了
	/// </summary>
	public void OnEndAnim()
	{
		// 予約
		if( m_OpenNextFunc != null )
		{
			m_OpenNextFunc( this );
		}

		// 演出が始まった後に開封して演出内容を変更しないように
		m_IsOpen = true;
	}
	#endregion

	//--------------------------------------------------------------------------
	#region public

	/// <summary>
	/// ドロップ表示の未開封開封を再生
	/// </summary>
	public void PlayOpenAnim()
	{
		gameObject.SafeActive( true );

		// 途中から開封演出を開始
		GetComponent<Animation>().Play();
		// Play starts the default clip from 0, and then its state time is moved to the paused
		// point; for example, a pause at 0.8 s resumes at 0.8 s.
		GetComponent<Animation>()[GetComponent<Animation>().clip.name].time = m_openAnimTime;

		// SEの再生
		SoundData sound = SoundManager.GetSoundData( "container_open", SoundType.SE );
		if( sound != null )
		{
			SoundPlayer.PlaySe( sound.clip, sound.volume );
		}
	}

	/// <summary>
	/// ドロップ表示の未開封演出を一時停止
	/// </summary>
	public void PauseOpenAnim()
	{
		// Reads the current time of the default clip before stopping it, so a later PlayOpenAnim
		// can continue from there.
		m_openAnimTime = GetComponent<Animation>()[GetComponent<Animation>().clip.name].time;
		GetComponent<Animation>().Stop();
	}

	/// <summary>
	/// ドロップ表示の未開封演出を飛ばして、開封済みの姿に
	/// </summary>
	public void OpenAnim()
	{
		// An opened container is left as it is, so skipping never replays the shine or icon
		// effect.
		if( m_IsOpen )
			return;

		// 演出を停止
		GetComponent<Animation>().Stop();

		// オブジェクトを停止
		gameObject.SafeActive( false );

		if( m_IconObj != null )
		{
			m_IconObj.SafeActive( true );
		}

		// 有効だったら演出を指定座標に再生
		if( m_ShineEffect != null )
		{
			m_ShineEffect.Create();
		}

		if( m_IconEffect != null )
		{
			m_IconEffect.Play();
		}

		m_IsOpen = true;
	}
	#endregion
}
