using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// 件数を出すバッジ.
	/// </summary>
	public class Badge : CMNBehaviour
	{
		/// <summary>
		/// 件数のラベル.
		/// </summary>
		[SerializeField]
		[DisplayName("件数ラベル")]
		private UILabel m_LabelCount;

		/// <summary>
		/// 表示する.
		/// </summary>
		public void Enable()
		{
			gameObject.SetActive(true);
		}

		/// <summary>
		/// 隠す.
		/// </summary>
		public void Disable()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 件数を出す. max を超える件数は max で止める (max 99 で 120 件なら "99").
		/// </summary>
		public void SetData(int max, int count)
		{
			m_LabelCount.SafeText(Mathf.Min(count, max));
		}
	}
}
