// Part of the stand-in for the game's server: what a route's handler gets besides its request.
using System;

public class ServerCall
{
	/// <summary>
	/// The server's state (locked while the handler runs).
	/// </summary>
	public readonly ServerState State;

	/// <summary>
	/// The X-User-Id header (0 when missing).
	/// </summary>
	public readonly uint UserId;

	/// <summary>
	/// The account named by X-User-Id whose auth token is X-Auth-Token, else null.
	/// </summary>
	public readonly ServerAccount Account;

	/// <summary>
	/// The server's base URL.
	/// </summary>
	public readonly string Url;

	public ServerCall(ServerState state, uint userId, ServerAccount account, string url)
	{
		State = state;
		UserId = userId;
		Account = account;
		Url = url;
	}

	/// <summary>
	/// An answer that only carries a failure code (the client reads it into any ResponseData_*).
	/// </summary>
	public static ResponseData_Base Fail(int code)
	{
		ResponseData_Base response = new ResponseData_Base();
		response.response_code = code;
		return response;
	}
}
