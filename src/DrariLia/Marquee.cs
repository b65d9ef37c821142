/*
 * Scrolls a label from right to left at m_Speed pixels per real-time second and wraps it back.
 * Awake sets the label's pivot to the left, so m_Position is the label's left edge measured from
 * the centre. Restart puts that edge at the right edge of the area, Update moves it left and wraps
 * once the whole estimated text width has passed the left edge, and Apply writes only the x
 * coordinate.
 */
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// テロップ. ラベルを右端から左へ流し、左端を抜けたら右端から繰り返す.
	/// </summary>
	public class Marquee : CMNBehaviour
	{
		/// <summary>
		/// 流すラベル.
		/// </summary>
		[SerializeField]
		[DisplayName("ラベル")]
		private UILabel m_Label;

		/// <summary>
		/// 流れる速さ (ピクセル/秒).
		/// </summary>
		[SerializeField]
		[DisplayName("速さ")]
		private float m_Speed = 100.0f;

		// ラベルの左端の位置 (中央が 0)
		private float m_Position = 0.0f;
		// 前回 Update の実時間
		private float m_LastTime = -1.0f;

		/// <summary>
		/// 表示して右端から流し始める.
		/// </summary>
		public void Enable()
		{
			gameObject.SetActive(true);
			Restart();
		}

		/// <summary>
		/// 隠す.
		/// </summary>
		public void Disable()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 文字を替えて右端から流し直す.
		/// </summary>
		public void SetText(string text)
		{
			m_Label.SafeText(text);
			Restart();
		}

		void Awake()
		{
			if (m_Label != null)
			{
				m_Label.pivot = UIWidget.Pivot.Left;
			}
		}

		void Update()
		{
			float now = Time.realtimeSinceStartup;
			// The first frame after Restart uses a delta of 0, so time spent hidden causes no
			// jump; real time ignores timeScale.
			float delta = (m_LastTime < 0.0f) ? 0.0f : now - m_LastTime;
			m_LastTime = now;
			if (m_Label == null)
			{
				return;
			}
			// Example: area 800 and text width 300 start at 400 and wrap below -700, after 1100
			// pixels, about 11 seconds at 100.
			m_Position -= m_Speed * delta;
			// 文字がすべて左端を抜けたら右端へ戻す
			if (m_Position < -(GetAreaWidth() * 0.5f + GetTextWidth()))
			{
				m_Position = GetAreaWidth() * 0.5f;
			}
			Apply();
		}

		private void Restart()
		{
			m_Position = GetAreaWidth() * 0.5f;
			// Resets the timer so the next Update measures from that frame.
			m_LastTime = -1.0f;
			Apply();
		}

		private void Apply()
		{
			if (m_Label == null)
			{
				return;
			}
			Vector3 pos = m_Label.transform.localPosition;
			m_Label.transform.localPosition = new Vector3(m_Position, pos.y, pos.z);
		}

		/// <summary>
		/// 流す範囲の幅. パネルのクリップ幅、なければ画面の幅.
		/// </summary>
		private float GetAreaWidth()
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null && panel.baseClipRegion.z > 0.0f)
			{
				return panel.baseClipRegion.z;
			}
			return Screen.width;
		}

		/// <summary>
		/// 文字の幅. 文字は測れないので、1 文字を fontSize 四方として数える (ラベル幅より狭くはしない).
		/// </summary>
		private float GetTextWidth()
		{
			// Example: 10 characters at fontSize 24 estimate 240, unless the label's own width is
			// larger.
			return System.Math.Max(m_Label.width, m_Label.text.Length * m_Label.fontSize);
		}
	}
}
