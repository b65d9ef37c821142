// Part of the stand-in for the game's server: the HTTP side. It listens on 127.0.0.1 only, takes each
// POST of a route of HttpRequestDefine.cs, reads the body (MessagePack, fields by name, as the game's
// HttpMsgPackRequest sends it) into the route's RequestData_* type, checks the X-User-Id and
// X-Auth-Token headers for the routes that need a logged-in user, and answers the ResponseData_*
// object the route's handler builds from the request and the in-memory state (ServerState).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DrariLia;
using MessagePack;

public class GameServer
{
	/// <summary>
	/// One route: its request type, whether it needs a logged-in user, and its handler.
	/// </summary>
	private class Route
	{
		public Type requestType;
		public bool auth;
		public Func<ServerCall, object, ResponseData_Base> handler;
	}

	private readonly Dictionary<string, Route> m_Routes = new Dictionary<string, Route>();
	private readonly ServerState m_State;
	private HttpListener m_Listener = null;
	private Thread m_Thread = null;
	private int m_Port = 0;

	/// <summary>
	/// Where one line per request goes (null: nowhere).
	/// </summary>
	public Action<string> Log = null;

	/// <summary>
	/// The port listened on (0 before Start).
	/// </summary>
	public int Port { get { return m_Port; } }

	/// <summary>
	/// The base URL of the routes.
	/// </summary>
	public string Url { get { return "http://127.0.0.1:" + m_Port + "/"; } }

	/// <summary>
	/// The in-memory state. Lock it (lock (server.State)) to read it while the server runs.
	/// </summary>
	public ServerState State { get { return m_State; } }

	public GameServer() : this(new ServerState())
	{
	}

	public GameServer(ServerState state)
	{
		m_State = state;
		LoginRoutes.Register(this);
		MypageRoutes.Register(this);
		BattleRoutes.Register(this);
		ShopRoutes.Register(this);
		FormationRoutes.Register(this);
		FriendRoutes.Register(this);
		QuestRoutes.Register(this);
		PvpRoutes.Register(this);
	}

	/// <summary>
	/// Adds a route. auth: the X-User-Id and X-Auth-Token headers must name an account, else the
	/// answer is CODE_FAILED_AUTH_USER; without it, call.Account is still set when they do.
	/// </summary>
	public void Add<T>(HttpRequest define, bool auth, Func<ServerCall, T, ResponseData_Base> handler) where T : class, new()
	{
		Route route = new Route();
		route.requestType = typeof(T);
		route.auth = auth;
		route.handler = (call, request) => handler(call, (T)request);
		m_Routes.Add(define.Action, route);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// Starts listening on http://127.0.0.1:port/ (port 0: a free port) and answers on a background thread.
	/// </summary>
	public void Start(int port)
	{
		if (m_Listener != null)
		{
			throw new InvalidOperationException("GameServer already started on port " + m_Port);
		}

		for (int attempt = 0; ; attempt++)
		{
			int tryPort = (port != 0) ? port : FreePort();
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
			try
			{
				listener.Start();
			}
			catch (HttpListenerException)
			{
				listener.Close();
				// a free port can be taken between the look-up and the start: try another
				if (port != 0 || attempt >= 10)
				{
					throw;
				}
				continue;
			}
			m_Listener = listener;
			m_Port = tryPort;
			break;
		}

		m_Thread = new Thread(Serve);
		m_Thread.IsBackground = true;
		m_Thread.Name = "GameServer";
		m_Thread.Start();
	}

	/// <summary>
	/// Stops listening and waits for the request being answered.
	/// </summary>
	public void Stop()
	{
		if (m_Listener == null)
		{
			return;
		}
		m_Listener.Close();
		m_Thread.Join();
		m_Listener = null;
		m_Thread = null;
	}

	private static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	private void Serve()
	{
		HttpListener listener = m_Listener;
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				return;
			}

			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				WriteLog("error " + context.Request.Url.AbsolutePath + ": " + e);
				try
				{
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
				catch (Exception)
				{
				}
			}
		}
	}

	//----------------------------------------------------------------
	private void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string action = request.Url.AbsolutePath.TrimStart('/');
		uint userId;
		uint.TryParse(request.Headers[HttpMsgPackRequest.HEADER_USER_ID], out userId);
		string authToken = request.Headers[HttpMsgPackRequest.HEADER_AUTH_TOKEN];

		Route route;
		if (request.HttpMethod != "POST" || !m_Routes.TryGetValue(action, out route))
		{
			WriteLog(request.HttpMethod + " " + action + " user=" + userId + " -> 404");
			context.Response.StatusCode = 404;
			context.Response.Close();
			return;
		}

		byte[] body;
		using (MemoryStream stream = new MemoryStream())
		{
			request.InputStream.CopyTo(stream);
			body = stream.ToArray();
		}

		object requestData;
		try
		{
			// a request sent without data is nil: the handler gets an empty request
			requestData = (body.Length == 0) ? null : MessagePackSerializer.Deserialize(route.requestType, body, HttpMsgPackRequest.Options);
		}
		catch (MessagePackSerializationException e)
		{
			WriteLog("POST " + action + " user=" + userId + " -> 400 " + e.Message);
			context.Response.StatusCode = 400;
			context.Response.Close();
			return;
		}
		if (requestData == null)
		{
			requestData = Activator.CreateInstance(route.requestType);
		}

		ResponseData_Base response;
		lock (m_State)
		{
			ServerCall call = new ServerCall(m_State, userId, m_State.FindAccount(userId, authToken), Url);
			if (route.auth && call.Account == null)
			{
				response = ServerCall.Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
			}
			else
			{
				response = route.handler(call, requestData);
			}
			if (call.Account != null)
			{
				call.Account.LastAccess = m_State.Now;
			}
			if (response.response_code == -1)
			{
				response.response_code = HttpResponse.CODE_SUCCESS;
			}
		}

		byte[] answer = MessagePackSerializer.Serialize(response.GetType(), response, HttpMsgPackRequest.Options);
		context.Response.StatusCode = 200;
		context.Response.ContentType = HttpMsgPackRequest.CONTENT_TYPE;
		context.Response.ContentLength64 = answer.Length;
		context.Response.OutputStream.Write(answer, 0, answer.Length);
		context.Response.Close();
		WriteLog("POST " + action + " user=" + userId + " -> " + response.response_code);
	}

	private void WriteLog(string line)
	{
		Action<string> log = Log;
		if (log != null)
		{
			log(line);
		}
	}
}
