/*
 * Runs one POST to the application server with a MessagePack body and holds its outcome. Send
 * builds the body on the calling thread from the request object's public fields and starts the
 * transfer on a thread-pool task. The caller polls IsDone, then calls Receive on the main loop,
 * which reads response_code and keeps the raw reply bytes. GetResponseData then decodes those
 * bytes into the requested response type and caches it. Until Receive has run, ResponseCode stays
 * at the connection-error code.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reflection;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;
using MessagePack.Resolvers;
using DrariLia;

/// <summary>
/// MessagePack で行う HTTP 通信1回分: 送った内容と、その結果.
/// 要求はリクエストオブジェクトを MessagePack（フィールド名で）にしたものを POST し、
/// 応答の本文はそのまま持って、GetResponseData で要求された ResponseData_* に読む.
/// </summary>
public class HttpMsgPackRequest
{
	/// <summary>
	/// 画面が個別に見るレスポンスコード.
	/// </summary>
	public static class RespCode
	{
		/** ユーザー名が最大文字数を超えている */
		public const int NAME_COUNT_ERROR	= HttpResponseDefine.CODE_FAILED_USER_NAME_MAXLEN;
		/** ユーザー名にNGワードが含まれている */
		public const int NAME_ERROR			= HttpResponseDefine.CODE_FAILED_USER_NAME_CONTAIN_NGWORD;
		/** ユーザー名が未設定 */
		public const int NAME_EXIST_ERROR	= HttpResponseDefine.CODE_FAILED_USER_NAME_EMPTY;
	}

	/** ユーザーIDを送るヘッダ */
	public const string HEADER_USER_ID		= "X-User-Id";
	/** 認証トークンを送るヘッダ */
	public const string HEADER_AUTH_TOKEN	= "X-Auth-Token";
	/** 本文の種類 */
	public const string CONTENT_TYPE		= "application/x-msgpack";
	/** 設定の接続先のポートを差し替える環境変数（テストやサーバの代わりを別のポートで動かすとき） */
	public const string PORT_ENVIRONMENT	= "GAME_SERVER_PORT";

	/// <summary>
	/// 送受信の形式: 属性なしのクラスをフィールド名で.
	/// </summary>
	public static MessagePackSerializerOptions Options { get { return ContractlessStandardResolver.Options; } }

	/// <summary>
	/// 全通信で共有するクライアント（タイムアウトは通信ごとに NetworkSetting の値で）.
	/// </summary>
	private static readonly HttpClient s_Client = new HttpClient() { Timeout = Timeout.InfiniteTimeSpan };

	private string m_ActionName;
	private object m_RequestParams;
	private bool m_RequestRetry;
	/// <summary>
	/// Starts as the connection-error code, so a request that never gets a reply reports failure
	/// without any further assignment.
	/// </summary>
	private int m_ResponseCode = HttpResponse.CODE_CONNECTION_ERROR;
	/// <summary>
	/// Raw reply bytes, set only by Receive after the base header decodes; null means there is
	/// nothing to decode.
	/// </summary>
	private byte[] m_Body = null;
	/// <summary>
	/// A single cached slot, so asking for a different type decodes the bytes again and replaces
	/// it.
	/// </summary>
	private ResponseData_Base m_ResponseData = null;
	/// <summary>
	/// Stays null when Send found no server URL, and IsDone treats that as finished.
	/// </summary>
	private Task<byte[]> m_Task = null;

	//----------------------------------------------------------------
	/// <summary>
	/// サーバのベースURLからの相対パス.
	/// </summary>
	public string ActionName		{ get { return m_ActionName; } }
	/// <summary>
	/// 送ったリクエストデータ（再試行でもう一度送る）.
	/// </summary>
	public object RequestParams		{ get { return m_RequestParams; } }
	/// <summary>
	/// 失敗時にエラーダイアログから再試行できるか.
	/// </summary>
	public bool RequestRetry		{ get { return m_RequestRetry; } }
	/// <summary>
	/// 応答の response_code、HTTPエラーならそのステータスコード、届かなければ HttpResponse.CODE_CONNECTION_ERROR.
	/// </summary>
	public int ResponseCode			{ get { return m_ResponseCode; } }
	/// <summary>
	/// 応答が届いて response_code が成功か.
	/// </summary>
	public bool isSuccess			{ get { return m_ResponseCode == HttpResponse.CODE_SUCCESS; } }
	/// <summary>
	/// 通信が終わったか（送る前に失敗したときも true）.
	/// </summary>
	public bool IsDone				{ get { return m_Task == null || m_Task.IsCompleted; } }

	//----------------------------------------------------------------
	public HttpMsgPackRequest(string actionName, object requestParams, bool requestRetry)
	{
		m_ActionName = actionName;
		m_RequestParams = requestParams;
		m_RequestRetry = requestRetry;
	}

	/// <summary>
	/// アプリケーションサーバのURL.
	/// </summary>
	public static string GetRequestUrl(string action)
	{
		NetworkSetting.NetworkInfo info = GetNetworkInfo();
		// Null when there is no NetworkSetting instance or no network info; otherwise the action
		// is appended to the port-adjusted base URL by plain concatenation.
		return (info == null) ? null : ReplacePort(info.appUrl) + action;
	}

	/// <summary>
	/// リソースサーバのURL.
	/// </summary>
	public static string GetResourceUrl(string path)
	{
		NetworkSetting.NetworkInfo info = GetNetworkInfo();
		return (info == null) ? null : ReplacePort(info.resUrl) + path;
	}

	/// <summary>
	/// 応答を指定の型で取得.
	/// 応答が届いていなければ、response_code に失敗のコードを入れた空のデータを返す.
	/// </summary>
	public T GetResponseData<T>() where T : ResponseData_Base, new()
	{
		// A cache hit needs the stored object to already be a T or a type derived from it.
		if (m_ResponseData is T)
		{
			return (T)m_ResponseData;
		}

		// No body means Receive has not run or the reply could not be read, so the empty result
		// carries the current failure code.
		if (m_Body == null)
		{
			T empty = new T();
			empty.response_code = m_ResponseCode;
			return empty;
		}

		try
		{
			T data = (T)MessagePackSerializer.Deserialize(typeof(T), m_Body, Options);
			m_ResponseData = data;
			return data;
		}
		catch (MessagePackSerializationException e)
		{
			// 型の合わない応答: response_code を持たないデータ（失敗扱い）にする
			CMNDebug.LogError("HttpMsgPackRequest: " + m_ActionName + " can not read " + typeof(T).Name + ": " + e.Message);
			// This fresh T is not cached, so a later call tries to decode again.
			return new T();
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 送信を開始する（通信はメインループの外で）.
	/// </summary>
	public void Send(uint userId, string authToken)
	{
		// A null URL leaves m_Task null, so IsDone is true at once and Receive reports a
		// connection error.
		string url = GetRequestUrl(m_ActionName);
		if (url == null)
		{
			CMNDebug.LogWarning("HttpMsgPackRequest: no server for " + m_ActionName);
			return;
		}

		// 送信内容は呼び出し時点のもの. 公開フィールドの名前と値のマップとして送る
		// (フィールドに合うコンストラクタを持たないリクエストもあるため).
		Dictionary<string, object> fields = null;
		// A null request object serializes a null map, giving a MessagePack nil body.
		if (m_RequestParams != null)
		{
			fields = new Dictionary<string, object>();
			foreach (FieldInfo field in m_RequestParams.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				fields[field.Name] = field.GetValue(m_RequestParams);
			}
		}
		byte[] body = MessagePackSerializer.Serialize(fields, Options);
		// The timeout is read here on the main thread and passed by value into the background
		// task.
		float timeout = NetworkSetting.Instance.timeout;

		// Only PostAsync runs off the main thread; the body is already built, so later edits to
		// the request object are not sent.
		m_Task = Task.Run(() => PostAsync(url, body, userId, authToken, timeout));
	}

	/// <summary>
	/// 終わった通信の結果を取り込む（メインループから）.
	/// </summary>
	public void Receive()
	{
		if (m_Task == null)
		{
			m_ResponseCode = HttpResponse.CODE_CONNECTION_ERROR;
			return;
		}

		// Decoding to the base type only reads response_code; GetResponseData decodes the same
		// bytes again as the full type.
		if (m_Task.IsCompletedSuccessfully)
		{
			try
			{
				ResponseData_Base head = (ResponseData_Base)MessagePackSerializer.Deserialize(typeof(ResponseData_Base), m_Task.Result, Options);
				// The body is kept only after the header decodes, so an unreadable reply leaves
				// m_Body null and GetResponseData returns an empty failure result.
				m_Body = m_Task.Result;
				m_ResponseCode = head.response_code;
			}
			catch (MessagePackSerializationException e)
			{
				m_ResponseCode = HttpResponse.CODE_CONNECTION_ERROR;
				CMNDebug.LogWarning("HttpMsgPackRequest: " + m_ActionName + " bad response: " + e.Message);
			}
		}
		else
		{
			// A cancelled task, as after a timeout, has no Exception, so it lands here as a
			// connection error logged as a timeout.
			Exception e = (m_Task.Exception == null) ? null : m_Task.Exception.GetBaseException();
			HttpRequestException httpError = e as HttpRequestException;
			// A non-success status from EnsureSuccessStatusCode arrives as an HttpRequestException
			// carrying StatusCode, so a 503 reply gives ResponseCode 503; failures without a
			// status give the connection-error code.
			m_ResponseCode = (httpError != null && httpError.StatusCode.HasValue) ? (int)httpError.StatusCode.Value : HttpResponse.CODE_CONNECTION_ERROR;
			CMNDebug.LogWarning("HttpMsgPackRequest: " + m_ActionName + " failed " + m_ResponseCode + ((e == null) ? " (timeout)" : ": " + e.Message));
		}
	}

	//----------------------------------------------------------------
	private static NetworkSetting.NetworkInfo GetNetworkInfo()
	{
		return (NetworkSetting.Instance == null) ? null : NetworkSetting.Instance.useNetworkInfo;
	}

	/// <summary>
	/// 環境変数 GAME_SERVER_PORT があれば、そのポートにしたURL.
	/// </summary>
	private static string ReplacePort(string url)
	{
		int port;
		// A missing or non-numeric variable leaves the URL unchanged.
		if (!int.TryParse(Environment.GetEnvironmentVariable(PORT_ENVIRONMENT), out port))
		{
			return url;
		}
		UriBuilder builder = new UriBuilder(url);
		builder.Port = port;
		return builder.Uri.ToString();
	}

	private static async Task<byte[]> PostAsync(string url, byte[] body, uint userId, string authToken, float timeout)
	{
		// One token source governs both the send and the body read, so the timeout covers the
		// whole exchange.
		using (CancellationTokenSource cancel = new CancellationTokenSource())
		using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url))
		{
			// 0以下はタイムアウトしない
			if (timeout > 0.0f)
			{
				cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
			}

			message.Content = new ByteArrayContent(body);
			message.Content.Headers.ContentType = new MediaTypeHeaderValue(CONTENT_TYPE);
			message.Headers.Add(HEADER_USER_ID, userId.ToString());
			// The user id header is sent even when zero; the token header only when it is
			// non-empty.
			if (!string.IsNullOrEmpty(authToken))
			{
				message.Headers.Add(HEADER_AUTH_TOKEN, authToken);
			}

			using (HttpResponseMessage response = await s_Client.SendAsync(message, cancel.Token).ConfigureAwait(false))
			{
				// Throws for non-2xx statuses so that Receive can take the status code from the
				// exception.
				response.EnsureSuccessStatusCode();
				return await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
			}
		}
	}
}
