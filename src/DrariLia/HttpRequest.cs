namespace DrariLia
{
	/// <summary>
	/// 通信リクエスト定義.
	/// HttpRequestDefine の各項目: サーバのベースURLからの相対パスと、通信層への2つの指定.
	/// </summary>
	public class HttpRequest
	{
		/// <summary>
		/// サーバのベースURLからの相対パス.
		/// </summary>
		private string m_Action;

		/// <summary>
		/// 通信中表示を出すか.
		/// </summary>
		private bool m_IsConnectionView;

		/// <summary>
		/// 失敗時にエラーダイアログから再試行できるか.
		/// </summary>
		private bool m_IsRetry;

		/// <summary>
		/// サーバのベースURLからの相対パス.
		/// </summary>
		public string Action			{ get { return m_Action; } }
		/// <summary>
		/// 通信中表示を出すか（ポーリングと戦闘結果の送信は出さない）.
		/// </summary>
		public bool IsConnectionView	{ get { return m_IsConnectionView; } }
		/// <summary>
		/// 失敗時にエラーダイアログから再試行できるか（ポーリング・コマンド送信・ターン終了は再試行しない）.
		/// </summary>
		public bool IsRetry				{ get { return m_IsRetry; } }

		public HttpRequest(string action, bool isConnectionView, bool isRetry)
		{
			m_Action = action;
			m_IsConnectionView = isConnectionView;
			m_IsRetry = isRetry;
		}
	}
}
