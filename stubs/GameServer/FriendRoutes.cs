// Part of the stand-in for the game's server: the friend routes. Friends are other accounts of the
// state: a request waits in the target's FriendRequests until accepted (both become friends) or
// denied. result/SendRequest is the same request sent from the result screen. New friends and
// requests stay unread (New) until their list is asked for.
using System;
using System.Collections.Generic;
using LantaTec;

public static class FriendRoutes
{
	/// <summary>申請の有効期限 (日).</summary>
	public const int REQUEST_VALID_DAYS = 7;

	public static void Register(GameServer server)
	{
		server.Add<RequestData_FriendInit>(HttpRequestDefine.FRIEND_INIT, true, Init);
		server.Add<RequestData_FriendList>(HttpRequestDefine.FRIEND_LIST, true, List);
		server.Add<RequestData_FriendGetRequest>(HttpRequestDefine.FRIEND_GET_REQUEST, true, GetRequest);
		server.Add<RequestData_FriendSearch>(HttpRequestDefine.FRIEND_SEARCH, true, Search);
		server.Add<RequestData_FriendSendRequest>(HttpRequestDefine.FRIEND_SEND_REQUEST, true, SendRequest);
		server.Add<RequestData_FriendSendRequest>(HttpRequestDefine.RESULT_SEND_REQUEST, true, SendRequest);
		server.Add<RequestData_FriendAcceptRequest>(HttpRequestDefine.FRIEND_ACCEPT_REQUEST, true, AcceptRequest);
		server.Add<RequestData_FriendDenyRequest>(HttpRequestDefine.FRIEND_DENY_REQUEST, true, DenyRequest);
		server.Add<RequestData_FriendRemove>(HttpRequestDefine.FRIEND_REMOVE, true, Remove);
	}

	//----------------------------------------------------------------
	private static ResponseData_Base Init(ServerCall call, RequestData_FriendInit request)
	{
		ResponseData_FriendInit response = new ResponseData_FriendInit();
		response.friend_num = call.Account.Friends.Count;
		response.friend_max = ServerAccount.FRIEND_MAX;
		response.friend_new = call.Account.Friends.Overlaps(call.Account.FriendUnread);
		response.friend_request_new = call.Account.FriendRequests.Exists(call.Account.FriendUnread.Contains);
		response.friend_code = call.Account.FriendCode;
		return response;
	}

	private static ResponseData_Base List(ServerCall call, RequestData_FriendList request)
	{
		ResponseData_FriendList response = new ResponseData_FriendList();
		response.friends = Friends(call.State, call.Account);
		call.Account.FriendUnread.ExceptWith(call.Account.Friends);
		return response;
	}

	private static ResponseData_Base GetRequest(ServerCall call, RequestData_FriendGetRequest request)
	{
		ResponseData_FriendGetRequest response = new ResponseData_FriendGetRequest();
		response.friend_requests = Requests(call.State, call.Account);
		call.Account.FriendUnread.ExceptWith(call.Account.FriendRequests);
		return response;
	}

	/// <summary>
	/// フレンドコード検索: 見つからない (自分のコードも) 時は結果なしの成功.
	/// </summary>
	private static ResponseData_Base Search(ServerCall call, RequestData_FriendSearch request)
	{
		string code = (request.code ?? string.Empty).Trim();
		ServerAccount found = null;
		foreach (ServerAccount account in call.State.Accounts.Values)
		{
			if (account.FriendCode == code && account != call.Account)
			{
				found = account;
			}
		}
		ResponseData_FriendSearch response = new ResponseData_FriendSearch();
		if (found == null)
		{
			return response;
		}
		response.friend_info = Profile<FriendProfileInfoData>(found);
		response.friend_info.last_access_sec = Seconds(call.State, found.LastAccess);
		response.friend_info.is_friend = call.Account.Friends.Contains(found.UserId);
		response.friend_info.is_request = found.FriendRequests.Contains(call.Account.UserId);
		return response;
	}

	private static ResponseData_Base SendRequest(ServerCall call, RequestData_FriendSendRequest request)
	{
		ServerAccount account = call.Account;
		ServerAccount target;
		if (!call.State.Accounts.TryGetValue((uint)request.target_user_id, out target))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_TARGET_INVALID);
		}
		int error = (target == account) ? HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_MYSELF
			: account.Friends.Contains(target.UserId) ? HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_ALREADY_FRIEND
			: target.FriendRequests.Contains(account.UserId) ? HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_EXISTS
			: account.Friends.Count >= ServerAccount.FRIEND_MAX ? HttpResponseDefine.CODE_FAILED_FRIEND_OVER_MINE
			: target.FriendRequests.Count >= ServerAccount.FRIEND_MAX ? HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_MAX : 0;
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		target.FriendRequests.Add(account.UserId);
		target.FriendRequestTime[account.UserId] = call.State.Now;
		target.FriendUnread.Add(account.UserId);

		// the requests this user has sent and that are still waiting
		List<FriendRequestData> sent = new List<FriendRequestData>();
		foreach (ServerAccount other in call.State.Accounts.Values)
		{
			if (other.FriendRequests.Contains(account.UserId))
			{
				sent.Add(new FriendRequestData { user_id = (int)other.UserId, is_read = false });
			}
		}
		ResponseData_FriendSendRequest response = new ResponseData_FriendSendRequest();
		response.request_afters = sent.ToArray();
		return response;
	}

	private static ResponseData_Base AcceptRequest(ServerCall call, RequestData_FriendAcceptRequest request)
	{
		ServerAccount account = call.Account;
		ServerAccount requester;
		if (!account.FriendRequests.Contains((uint)request.request_user_id) || !call.State.Accounts.TryGetValue((uint)request.request_user_id, out requester))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_NOT_EXISTS);
		}
		if (account.Friends.Count >= ServerAccount.FRIEND_MAX)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FRIEND_OVER_MINE);
		}
		if (requester.Friends.Count >= ServerAccount.FRIEND_MAX)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FRIEND_OVER_REQUESTER);
		}
		account.FriendRequests.Remove(requester.UserId);
		requester.FriendRequests.Remove(account.UserId);
		account.Friends.Add(requester.UserId);
		requester.Friends.Add(account.UserId);
		account.FriendSince[requester.UserId] = call.State.Now;
		requester.FriendSince[account.UserId] = call.State.Now;
		account.FriendUnread.Add(requester.UserId);
		requester.FriendUnread.Add(account.UserId);
		ResponseData_FriendAcceptRequest response = new ResponseData_FriendAcceptRequest();
		response.friend_requests = Requests(call.State, account);
		return response;
	}

	private static ResponseData_Base DenyRequest(ServerCall call, RequestData_FriendDenyRequest request)
	{
		if (!call.Account.FriendRequests.Remove((uint)request.request_user_id))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FRIEND_REQUEST_NOT_EXISTS);
		}
		ResponseData_FriendDenyRequest response = new ResponseData_FriendDenyRequest();
		response.friend_requests = Requests(call.State, call.Account);
		return response;
	}

	private static ResponseData_Base Remove(ServerCall call, RequestData_FriendRemove request)
	{
		if (!call.Account.Friends.Remove((uint)request.remove_user_id))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FRIEND_NOT_EXISTS);
		}
		call.Account.FriendSince.Remove((uint)request.remove_user_id);
		ServerAccount other;
		if (call.State.Accounts.TryGetValue((uint)request.remove_user_id, out other))
		{
			other.Friends.Remove(call.Account.UserId);
			other.FriendSince.Remove(call.Account.UserId);
		}
		ResponseData_FriendRemove response = new ResponseData_FriendRemove();
		response.friends = Friends(call.State, call.Account);
		return response;
	}

	//----------------------------------------------------------------
	private static FriendProfileData[] Friends(ServerState state, ServerAccount account)
	{
		List<FriendProfileData> friends = new List<FriendProfileData>();
		foreach (uint userId in account.Friends)
		{
			ServerAccount friend;
			if (state.Accounts.TryGetValue(userId, out friend))
			{
				FriendProfileData data = Profile<FriendProfileData>(friend);
				DateTime since;
				data.friend_sec = account.FriendSince.TryGetValue(userId, out since) ? Seconds(state, since) : 0;
				data.last_access_sec = Seconds(state, friend.LastAccess);
				data.is_read = !account.FriendUnread.Contains(userId);
				friends.Add(data);
			}
		}
		return friends.ToArray();
	}

	private static FriendProfileRequestData[] Requests(ServerState state, ServerAccount account)
	{
		List<FriendProfileRequestData> requests = new List<FriendProfileRequestData>();
		foreach (uint userId in account.FriendRequests)
		{
			ServerAccount requester;
			if (state.Accounts.TryGetValue(userId, out requester))
			{
				FriendProfileRequestData data = Profile<FriendProfileRequestData>(requester);
				DateTime asked;
				account.FriendRequestTime.TryGetValue(userId, out asked);
				data.request_time = asked.ToString("yyyy/MM/dd HH:mm");
				data.valid_to_sec = Math.Max(0, REQUEST_VALID_DAYS * 24 * 60 * 60 - Seconds(state, asked));
				data.last_access_sec = Seconds(state, requester.LastAccess);
				data.is_read = !account.FriendUnread.Contains(userId);
				requests.Add(data);
			}
		}
		return requests.ToArray();
	}

	/// <summary>
	/// Seconds from then to now.
	/// </summary>
	private static int Seconds(ServerState state, DateTime then)
	{
		return (int)Math.Max(0, (state.Now - then).TotalSeconds);
	}

	/// <summary>
	/// A user as others see them: the leader team's captain and tank of the selected platoon, and
	/// the platoon's rank (the tanks' rarities).
	/// </summary>
	public static T Profile<T>(ServerAccount account) where T : UserProfileData, new()
	{
		T data = new T();
		data.user_id = (int)account.UserId;
		data.name = account.Name;
		data.level = account.Level;
		data.leader_resource = string.Empty;
		data.leader_resource_type = "normal";
		data.model_resource = string.Empty;
		data.team_rank_param = new TeamRankTotal();
		string shortNameModel = string.Empty;
		foreach (ServerAccount.Team team in account.SelectedPlatoon.teams)
		{
			ServerAccount.Tank tank = account.FindTank(team.tank_id);
			if (tank == null)
			{
				continue;
			}
			ServerCatalogue.TankMaster master = ServerCatalogue.FindTank(tank.item_id);
			data.team_rank_param.rank_total += master.rarity;
			data.team_rank_param.team_num++;
			if (team.is_leader)
			{
				ServerAccount.Card captain = account.FindCard(team.card_ids[0]);
				data.leader_resource = (captain == null) ? string.Empty : ServerCatalogue.FindChara(captain.item_id).resource;
				data.model_resource = master.resource;
				shortNameModel = master.short_name;
			}
		}
		FriendProfileData friend = data as FriendProfileData;
		if (friend != null)
		{
			friend.short_name_model = shortNameModel;
		}
		return data;
	}
}
