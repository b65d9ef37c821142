/*
 * Plays an Animation when OnClick is sent to this object and reports whether it is still playing.
 * When no target is set, Awake takes the first Animation on this object or its children. With no
 * clip name it plays the default clip and checks isPlaying overall; otherwise it plays and checks
 * the named clip.
 */
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// クリックでアニメーションを再生する (ボタンの押下演出など).
	/// ウィンドウは IsPlaying で再生の終わりを待つ.
	/// </summary>
	public class PlayAnimationTrigger : CMNBehaviour
	{
		/// <summary>
		/// 再生するアニメーション. 未設定なら自身か子のもの.
		/// </summary>
		[SerializeField]
		[DisplayName("アニメーション")]
		private Animation m_Target;

		/// <summary>
		/// 再生するクリップ名. 空なら既定のクリップ.
		/// </summary>
		[SerializeField]
		[DisplayName("クリップ名")]
		private string m_ClipName = string.Empty;

		void Awake()
		{
			if (m_Target == null)
			{
				m_Target = GetComponentInChildren<Animation>();
			}
		}

		void OnClick()
		{
			// A disabled component can still receive the message, so the enabled flag is checked
			// explicitly.
			if (!enabled || m_Target == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(m_ClipName))
			{
				m_Target.Play();
			}
			else
			{
				m_Target.Play(m_ClipName);
			}
		}

		/// <summary>
		/// アニメーションの再生中か.
		/// </summary>
		public bool IsPlaying()
		{
			if (m_Target == null)
			{
				return false;
			}
			if (string.IsNullOrEmpty(m_ClipName))
			{
				return m_Target.isPlaying;
			}
			return m_Target.IsPlaying(m_ClipName);
		}
	}
}
