namespace DrariLia
{
	/// <summary>
	/// レスポンスコード定義の基底: 通信層のコード.
	/// サーバの返すコード（response_code）はHttpResponseDefineに、HTTPのエラーはそのステータスコード（401など）のまま.
	/// </summary>
	public class HttpResponse
	{
		/** 成功 */
		public const int CODE_SUCCESS				= 1;
		/** 通信エラー（接続できない、タイムアウト、応答が読めない） */
		public const int CODE_CONNECTION_ERROR		= 10;
	}
}
