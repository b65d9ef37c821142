using System;
using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// ドラッグで動かすカメラ (NGUI の UIDraggableCamera 相当).
	/// CMNUIDragCamera から Press/Drag を受けて動き、離した後は慣性で滑って止まる.
	/// </summary>
	public class CMNUIDraggableCamera : MonoBehaviour
	{
		// 慣性の減衰の強さ (大きいほど早く止まる)
		private const float DAMPEN_STRENGTH = 9.0f;
		// これより小さい慣性は 0 にする
		private const float MOMENTUM_EPSILON = 0.0001f;

		/// <summary>
		/// ドラッグ量に掛ける倍率 (x, y).
		/// </summary>
		public Vector2 scale = Vector2.one;

		/// <summary>
		/// 慣性の付きやすさ.
		/// </summary>
		public float momentumAmount = 35.0f;

		/// <summary>
		/// 今の慣性 (1 フレームあたりの移動量の元).
		/// </summary>
		public Vector2 currentMomentum = Vector2.zero;

		// 押されているか
		private bool m_Pressed = false;
		// 前回 Update の実時間
		private float m_LastTime = -1.0f;

		/// <summary>
		/// 押されているか (押されている間は慣性で動かない).
		/// </summary>
		public bool IsPressed
		{
			get { return m_Pressed; }
		}

		/// <summary>
		/// 押されている状態を設定する.
		/// </summary>
		public void SetPressed(bool pressed)
		{
			m_Pressed = pressed;
		}

		/// <summary>
		/// 慣性を消す.
		/// </summary>
		public void RemoveMomentum()
		{
			currentMomentum = Vector2.zero;
		}

		/// <summary>
		/// 押した/離した. 押したら慣性とバネ移動を止める.
		/// </summary>
		public void Press(bool isPressed)
		{
			if (isPressed)
			{
				RemoveMomentum();
				SpringPosition sp = GetComponent<SpringPosition>();
				if (sp != null)
				{
					sp.enabled = false;
				}
			}
			m_Pressed = isPressed;
		}

		/// <summary>
		/// ドラッグした分だけカメラを逆向きに動かし、慣性を溜める.
		/// </summary>
		public void Drag(Vector2 delta)
		{
			float pixel = UIRoot.GetPixelSizeAdjustment(gameObject);
			Vector2 offset = new Vector2(-delta.x * scale.x * pixel, -delta.y * scale.y * pixel);
			transform.localPosition = transform.localPosition + (Vector3)offset;

			// 新しい慣性へ 0.67 の割合で寄せる
			Vector2 target = currentMomentum + offset * (0.01f * momentumAmount);
			currentMomentum = currentMomentum + (target - currentMomentum) * 0.67f;
		}

		void Update()
		{
			float now = Time.realtimeSinceStartup;
			float delta = (m_LastTime < 0.0f) ? 0.0f : now - m_LastTime;
			m_LastTime = now;

			if (m_Pressed)
			{
				return;
			}
			if (currentMomentum.sqrMagnitude < MOMENTUM_EPSILON)
			{
				currentMomentum = Vector2.zero;
				return;
			}
			transform.localPosition = transform.localPosition + (Vector3)SpringDampen(delta);
		}

		/// <summary>
		/// 経過時間分だけ慣性を減らし、その間に進む量を返す.
		/// </summary>
		private Vector2 SpringDampen(float deltaTime)
		{
			if (deltaTime > 1.0f)
			{
				deltaTime = 1.0f;
			}
			float factor = 1.0f - DAMPEN_STRENGTH * 0.001f;
			int ms = (int)Math.Round(deltaTime * 1000.0f);
			float total = (float)Math.Pow(factor, ms);
			Vector2 move = currentMomentum * ((total - 1.0f) / (float)Math.Log(factor));
			currentMomentum = currentMomentum * total;
			return move * 0.06f;
		}
	}
}
