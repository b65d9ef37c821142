/*
 * Plays the result screen's level-up effect for one character icon. SetData caches the Animation
 * component and hides the object. PlayAnim then shows the object, fills the icon and restarts the
 * clip. IsPlaying and PlayAnim both use the cached Animation, so SetData must run first.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// リザルト画面のレベルアップ演出
/// </summary>
public class ResultLevelUpIcon : CMNBehaviour
{
	[SerializeField, DisplayName( "キャラアイコン" )]
	private CharaIcon m_CharaIcon;

	private bool m_Initialized;
	private Animation m_Animation;

	/// <summary>
	/// 再生中はtrueかえします
	/// </summary>
	public bool IsPlaying
	{
		get { return m_Animation.isPlaying; }
	}

	/// <summary>
	/// 初期化関数
	/// </summary>
	private void Init()
	{
		// The Animation is fetched only on the first call; later calls just keep the flag set.
		if( !m_Initialized )
		{
			m_Animation = GetComponent<Animation>();
		}

		m_Initialized = true;
	}

	/// <summary>
	/// 必要な情報をセット非表示
	/// </summary>
	public void SetData()
	{
		Init();
		gameObject.SafeActive( false );
	}

	/// <summary>
	/// キャラを指定し、演出を再生
	/// </summary>
	/// <param name="_chara">キャラ</param>
	/// <param name="_seat">席情報</param>
	public void PlayAnim( LantaTec.TeamCharaData _chara, LantaTec.SeatData _seat )
	{
		// A null character hides the effect instead of playing it.
		if( _chara == null )
		{
			gameObject.SetActive( false );
			return;
		}

		gameObject.SetActive( true );
		m_CharaIcon.SetData( _seat, _chara.data );

		// Animation.Play on a clip that is already running does not rewind, so stopping first
		// makes it start again from the beginning.
		if( m_Animation.isPlaying )
		{
			m_Animation.Stop();
		}

		m_Animation.Play();
	}
}
