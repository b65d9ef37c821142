using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// 相手の操作を待つ間に出すダイアログ. メッセージを出すだけで、ボタンは無い (閉じるのは呼び出し側).
	/// </summary>
	public class OperationWaitDialog : WindowBase
	{
		[SerializeField, DisplayName("メッセージ")]
		private UILabel m_LabelMessage = null;

		/// <summary>
		/// 待っている間に出すメッセージを設定する.
		/// </summary>
		public void SetData(string message)
		{
			m_LabelMessage.SafeText(message);
		}
	}
}
