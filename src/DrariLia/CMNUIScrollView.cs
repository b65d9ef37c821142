using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// 共通スクロールビュー. 中身の範囲を外から決められる UIScrollView.
	/// </summary>
	public class CMNUIScrollView : UIScrollView
	{
		// SetBounds で決めた範囲
		private Bounds m_Bounds;
		// SetBounds 済みか
		private bool m_IsSetBounds = false;

		/// <summary>
		/// 中身の範囲 (ローカル座標). SetBounds 後はその値、前は子のウィジェットから求める.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				if (m_IsSetBounds)
				{
					return m_Bounds;
				}
				return base.bounds;
			}
		}

		/// <summary>
		/// 中身の範囲を決める (リストのように子が全部並んでいないときのため).
		/// </summary>
		public void SetBounds(Bounds b)
		{
			m_Bounds = b;
			m_IsSetBounds = true;
		}
	}
}
