using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// 押下とドラッグを CMNUIDraggableCamera へ渡す (NGUI の UIDragCamera 相当).
	/// コライダーのあるオブジェクトに付ける. スクロールのロック中と、
	/// カメラのバネ移動中 (MovingEnable 後) は入力を渡さない.
	/// </summary>
	public class CMNUIDragCamera : MonoBehaviour
	{
		/// <summary>
		/// 動かすカメラ. 未設定なら親から探す.
		/// </summary>
		public CMNUIDraggableCamera draggableCamera;

		// スクロールのロック
		private bool m_Lock = false;
		// バネ移動中
		private bool m_Moving = false;

		/// <summary>
		/// スクロールできるか.
		/// </summary>
		public bool IsScrollEnable
		{
			get { return !m_Lock && !m_Moving; }
		}

		/// <summary>
		/// スクロールを止める.
		/// </summary>
		public void LockScroll()
		{
			m_Lock = true;
		}

		/// <summary>
		/// スクロールを許す.
		/// </summary>
		public void UnlockScroll()
		{
			m_Lock = false;
		}

		/// <summary>
		/// カメラのバネ移動を始めたときに呼ぶ. 移動が終わるまで入力を渡さない.
		/// </summary>
		public void MovingEnable()
		{
			m_Moving = true;
		}

		void Awake()
		{
			if (draggableCamera == null)
			{
				draggableCamera = NGUITools.FindInParents<CMNUIDraggableCamera>(gameObject);
			}
		}

		void Update()
		{
			// カメラのバネが止まったら移動中を解く
			if (m_Moving)
			{
				SpringPosition sp = (draggableCamera != null) ? draggableCamera.GetComponent<SpringPosition>() : null;
				if (sp == null || !sp.enabled)
				{
					m_Moving = false;
				}
			}
		}

		void OnPress(bool isPressed)
		{
			// 離したことはロック中でも伝え、押したままにならないようにする
			if (enabled && draggableCamera != null && (IsScrollEnable || !isPressed))
			{
				draggableCamera.Press(isPressed);
			}
		}

		void OnDrag(Vector2 delta)
		{
			if (enabled && draggableCamera != null && IsScrollEnable)
			{
				draggableCamera.Drag(delta);
			}
		}
	}
}
