// Part of the stand-in for the game's server: the PvP routes. A room (ServerRoom, kept in the
// state's list) waits for a second player; when one enters, its battle is opened for both under
// the room's battle id and starts once both are ready. pvd/ opens at once a battle against the
// stage's NPC platoon. pvs/ is the official match event (ServerPvsEvent): a battle, paid in AP,
// against the platoon of the user nearest in points, moved by the AI; its rankings and rewards.
using System;
using System.Collections.Generic;
using LantaTec;

public static class PvpRoutes
{
	/// <summary>ポーリング間隔 (秒).</summary>
	public const float REQUEST_INTERVAL_SEC = 1.0f;
	/// <summary>部屋を探す時の「両方」のルールと「すべて」の募集.</summary>
	public const int RULE_BOTH = 3;
	public const int RECRUIT_ALL = 0;

	public static void Register(GameServer server)
	{
		server.Add<RequestData_PvPInit>(HttpRequestDefine.PVP_INIT, true, Init);
		server.Add<RequestData_PvPCreateRoom>(HttpRequestDefine.PVP_CREATE_ROOM, true, CreateRoom);
		server.Add<RequestData_PvPEntryRoom>(HttpRequestDefine.PVP_ENTRY_ROOM, true, EntryRoom);
		server.Add<RequestData_PvPCancelRoomEntry>(HttpRequestDefine.PVP_CANCEL_ROOM_ENTRY, true, CancelRoomEntry);
		server.Add<RequestData_PvPWaitRoomEntryPolling>(HttpRequestDefine.PVP_WAIT_ROOM_ENTRY_POLLING, true, WaitRoomEntryPolling);
		server.Add<RequestData_PvPReadyRoom>(HttpRequestDefine.PVP_READY_ROOM, true, ReadyRoom);
		server.Add<RequestData_PvPWaitRoomReadyPolling>(HttpRequestDefine.PVP_WAIT_ROOM_READY_POLLING, true, WaitRoomReadyPolling);
		server.Add<RequestData_PvPGetRoomList>(HttpRequestDefine.PVP_GET_ROOM_LIST, true, GetRoomList);
		server.Add<RequestData_PvPGetPasswordRoomList>(HttpRequestDefine.PVP_GET_PASSWORD_ROOM_LIST, true, GetPasswordRoomList);
		server.Add<RequestData_PvPGetHistory>(HttpRequestDefine.PVP_GET_HISTORY, true, GetHistory);
		server.Add<RequestData_PvPEventInit>(HttpRequestDefine.PVP_EVENT_INIT, true, EventInit);
		server.Add<RequestData_PvPEventGetRankingList>(HttpRequestDefine.PVP_EVENT_GET_RANKING, true, EventGetRankingList);
		server.Add<RequestData_PvPEventCreateRoom>(HttpRequestDefine.PVP_EVENT_CREATE_ROOM, true, EventCreateRoom);
		server.Add<RequestData_PvDCreateRoom>(HttpRequestDefine.PVD_CREATE_ROOM, true, PvdCreateRoom);
	}

	/// <summary>
	/// The room of that battle id the user is in, else null.
	/// </summary>
	private static ServerRoom Find(ServerCall call, int battleId)
	{
		return call.State.Rooms.Find(r => r.BattleId == battleId && r.Members.Contains(call.Account.UserId));
	}

	/// <summary>
	/// The catalogue's stage of the rule (else the first).
	/// </summary>
	private static ServerCatalogue.Stage StageOf(int ruleType)
	{
		return Array.Find(ServerCatalogue.Stages, s => s.rule_type == ruleType) ?? ServerCatalogue.Stages[0];
	}

	//----------------------------------------------------------------
	private static ResponseData_Base Init(ServerCall call, RequestData_PvPInit request)
	{
		ServerAccount account = call.Account;
		ResponseData_PvPInit response = new ResponseData_PvPInit();
		response.setting = account.Setting;
		response.platoonData = FormationRoutes.Platoons(account);
		response.charaData = FormationRoutes.Charas(account);
		response.panzerData = FormationRoutes.Panzers(account, call.State.Now);
		response.partsData = account.Parts.ConvertAll(FormationRoutes.Part).ToArray();
		response.card_num_max = account.CardMax;
		response.tank_num_max = account.TankMax;
		response.parts_num_max = account.PartsMax;
		response.topographical_icon = string.Empty;
		response.eventData = call.State.PvsEvent.EventData(call.State.Now);
		response.stamina_vmoney_value = QuestRoutes.STAMINA_PRICE;
		response.request_interval_sec = REQUEST_INTERVAL_SEC;
		response.voice = new SceneVoiceData();
		return response;
	}

	/// <summary>
	/// 部屋を作る: the user's other rooms still waiting are closed.
	/// </summary>
	private static ResponseData_Base CreateRoom(ServerCall call, RequestData_PvPCreateRoom request)
	{
		foreach (ServerRoom open in call.State.Rooms.FindAll(r => r.Owner == call.Account.UserId && r.Battle == null))
		{
			open.Closed = true;
			call.State.Rooms.Remove(open);
		}
		ServerRoom room = new ServerRoom();
		room.BattleId = call.State.NewBattleId();
		room.RecruitType = request.recruit_type;
		room.RuleType = request.rule_type;
		room.Password = request.password ?? string.Empty;
		room.Created = call.State.Now;
		room.Members.Add(call.Account.UserId);
		call.State.Rooms.Add(room);
		ResponseData_PvPCreateRoom response = new ResponseData_PvPCreateRoom();
		response.room_data = RoomData(call, room);
		return response;
	}

	/// <summary>
	/// 入室: the second player fills the room and its battle is opened.
	/// </summary>
	private static ResponseData_Base EntryRoom(ServerCall call, RequestData_PvPEntryRoom request)
	{
		ServerRoom room = call.State.Rooms.Find(r => r.BattleId == request.battle_id);
		if (room == null || room.Closed || room.Owner == call.Account.UserId)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		if (room.Members.Count >= ServerRoom.MEMBER_MAX)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_BATTLE_ROOM_MEMBER_FULL);
		}
		if (room.LeftTime(call.State.Now) <= 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PVP_ENTRY_EXPIRED_ROOM);
		}
		room.Members.Add(call.Account.UserId);
		ServerAccount[] players = room.Members.ConvertAll(id => call.State.Accounts[id]).ToArray();
		room.Battle = call.State.CreateBattle(room.BattleId, StageOf(room.RuleType), false, players);
		ResponseData_PvPEntryRoom response = new ResponseData_PvPEntryRoom();
		response.entry_users = EntryUsers(call, room);
		return response;
	}

	/// <summary>
	/// 入室キャンセル: possible until the room is full; the owner leaving closes it.
	/// </summary>
	private static ResponseData_Base CancelRoomEntry(ServerCall call, RequestData_PvPCancelRoomEntry request)
	{
		ServerRoom room = Find(call, request.battle_id);
		ResponseData_PvPCancelRoomEntry response = new ResponseData_PvPCancelRoomEntry();
		if (room == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		if (room.Battle != null)
		{
			response.is_canceled = false;
			return response;
		}
		room.Members.Remove(call.Account.UserId);
		room.Closed = true;
		call.State.Rooms.Remove(room);
		response.is_canceled = true;
		return response;
	}

	private static ResponseData_Base WaitRoomEntryPolling(ServerCall call, RequestData_PvPWaitRoomEntryPolling request)
	{
		ServerRoom room = Find(call, request.battle_id);
		if (room == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		if (room.Battle == null && room.LeftTime(call.State.Now) <= 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PVP_ENTRY_EXPIRED_ROOM);
		}
		ResponseData_PvPWaitRoomEntryPolling response = new ResponseData_PvPWaitRoomEntryPolling();
		response.is_gather_member = room.Battle != null;
		response.entry_users = EntryUsers(call, room);
		return response;
	}

	private static ResponseData_Base ReadyRoom(ServerCall call, RequestData_PvPReadyRoom request)
	{
		ServerRoom room = Find(call, request.battle_id);
		if (room == null || room.Battle == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		room.Battle.Ready.Add(call.Account.UserId);
		return new ResponseData_PvPReadyRoom();
	}

	/// <summary>
	/// Starts when both are ready; breaks up when the other player has left the battle or the room
	/// was never filled in time.
	/// </summary>
	private static ResponseData_Base WaitRoomReadyPolling(ServerCall call, RequestData_PvPWaitRoomReadyPolling request)
	{
		ServerRoom room = Find(call, request.battle_id);
		if (room == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		ResponseData_PvPWaitRoomReadyPolling response = new ResponseData_PvPWaitRoomReadyPolling();
		ServerBattle battle = room.Battle;
		response.is_start = battle != null && battle.Players.TrueForAll(p => battle.Ready.Contains(p));
		response.is_breakup = (battle == null) ? room.LeftTime(call.State.Now) <= 0 : battle.OpponentResult(call.Account.UserId) >= 0;
		return response;
	}

	/// <summary>
	/// The rooms waiting for a player, without a password, of the recruit type (0: any) and the rule
	/// type (3: either).
	/// </summary>
	private static ResponseData_Base GetRoomList(ServerCall call, RequestData_PvPGetRoomList request)
	{
		ResponseData_PvPGetRoomList response = new ResponseData_PvPGetRoomList();
		response.room_list = OpenRooms(call, r => r.Password.Length == 0
			&& (request.recruit_type == RECRUIT_ALL || r.RecruitType == request.recruit_type)
			&& (request.rule_type == RULE_BOTH || r.RuleType == request.rule_type));
		return response;
	}

	private static ResponseData_Base GetPasswordRoomList(ServerCall call, RequestData_PvPGetPasswordRoomList request)
	{
		if (string.IsNullOrEmpty(request.password))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PVP_CANNOT_USE_PASSWORD);
		}
		ResponseData_PvPGetPasswordRoomList response = new ResponseData_PvPGetPasswordRoomList();
		response.room_list = OpenRooms(call, r => r.Password == request.password);
		return response;
	}

	/// <summary>
	/// The user's finished battles against another player, the latest first.
	/// </summary>
	private static ResponseData_Base GetHistory(ServerCall call, RequestData_PvPGetHistory request)
	{
		uint me = call.Account.UserId;
		List<BattleHistoryData> history = new List<BattleHistoryData>();
		foreach (ServerBattle battle in call.State.Battles.Values)
		{
			int result;
			ServerAccount rival;
			uint rivalId = battle.Players.Find(p => p != me);
			if (!battle.Players.Contains(me) || !battle.Results.TryGetValue(me, out result) || !call.State.Accounts.TryGetValue(rivalId, out rival))
			{
				continue;
			}
			BattleHistoryData data = new BattleHistoryData();
			data.battle_id = battle.BattleId;
			data.rival_user_id = (int)rivalId;
			data.rival_profile = FriendRoutes.Profile<UserProfileData>(rival);
			data.is_friend = call.Account.Friends.Contains(rivalId);
			// Battle.ResultType: 1=勝利 0=敗北 2=引き分け 3=リタイア (PvpMenuUserListItem の勝敗の印)
			data.result = result;
			data.play_date_timestamp = ServerState.UnixTime(battle.Created);
			history.Add(data);
		}
		history.Sort((a, b) => b.battle_id.CompareTo(a.battle_id));
		ResponseData_PvPGetHistory response = new ResponseData_PvPGetHistory();
		response.history_list = history.ToArray();
		return response;
	}

	/// <summary>
	/// 公式戦: whether it is held now, the user's standing, the rewards (grades from the lowest) and
	/// the stages with their costs.
	/// </summary>
	private static ResponseData_Base EventInit(ServerCall call, RequestData_PvPEventInit request)
	{
		ServerPvsEvent pvs = call.State.PvsEvent;
		ResponseData_PvPEventInit response = new ResponseData_PvPEventInit();
		response.event_enable = pvs.IsOpen(call.State.Now);
		response.under_calculation = false;
		response.userData = pvs.User(call.State, call.Account);
		response.rewardRankings = ServerPvsEvent.RankingRewardData();
		response.rewardGrades = ServerPvsEvent.GradeRewards();
		response.costs = Array.ConvertAll(ServerPvsEvent.Stages, s => s.cost);
		response.stage_no = Array.ConvertAll(ServerPvsEvent.Stages, s => s.stage_no);
		return response;
	}

	/// <summary>
	/// The top of the ranking, and the places around the user's (none while the user has no place).
	/// </summary>
	private static ResponseData_Base EventGetRankingList(ServerCall call, RequestData_PvPEventGetRankingList request)
	{
		List<PvSUserData> ranking = call.State.PvsEvent.Ranking(call.State);
		int mine = ranking.FindIndex(u => u.user_id == (int)call.Account.UserId);
		int from = Math.Max(0, mine - ServerPvsEvent.RANKING_AROUND);
		ResponseData_PvPEventGetRankingList response = new ResponseData_PvPEventGetRankingList();
		response.under_calculation = false;
		response.tatalRankingList = ranking.GetRange(0, Math.Min(ranking.Count, ServerPvsEvent.RANKING_TOP)).ToArray();
		response.localRankingList = (mine < 0) ? new PvSUserData[0]
			: ranking.GetRange(from, Math.Min(ranking.Count, mine + ServerPvsEvent.RANKING_AROUND + 1) - from).ToArray();
		return response;
	}

	/// <summary>
	/// 公式戦の対戦: while the event is held, the stage's AP is paid and a battle is opened against
	/// the platoon of the other user nearest in points (the earlier user on a tie), moved by the AI.
	/// </summary>
	private static ResponseData_Base EventCreateRoom(ServerCall call, RequestData_PvPEventCreateRoom request)
	{
		ServerPvsEvent pvs = call.State.PvsEvent;
		ServerAccount account = call.Account;
		ServerPvsEvent.Stage stage = ServerPvsEvent.FindStage(request.event_stage_no);
		if (!pvs.IsOpen(call.State.Now))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_EVENT_PVS_EVENT_CLOSED);
		}
		if (stage == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_EVENT_PVS_EVENT_STAGE_CLOSED);
		}
		PvSUserData me = pvs.User(call.State, account);
		ServerAccount opponent = null;
		int distance = int.MaxValue;
		foreach (ServerAccount other in call.State.Accounts.Values)
		{
			int otherDistance = Math.Abs(pvs.User(call.State, other).point - me.point);
			if (other != account && (otherDistance < distance || (otherDistance == distance && other.UserId < opponent.UserId)))
			{
				opponent = other;
				distance = otherDistance;
			}
		}
		if (opponent == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_EVENT_PVS_ENEMY_PROFILE_NOTFOUND);
		}
		account.UpdateStamina(call.State.Now);
		if (account.Stamina < stage.cost)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAMINA_SHORTAGE);
		}
		if (account.Stamina >= ServerAccount.STAMINA_MAX)
		{
			account.StaminaTime = call.State.Now;
		}
		account.Stamina -= stage.cost;

		ServerCatalogue.Stage battleStage = ServerCatalogue.FindStage(stage.stage_id);
		ServerBattle battle = call.State.CreateBattle(battleStage, false, account);
		BattleEntryUserData rival = BattleRoutes.PlayerEntry(opponent, 2);
		foreach (BattlePanzerData panzer in rival.platoon_data)
		{
			panzer.ai_type = battleStage.ai_type;
		}
		battle.Init.room_type = (int)Battle.RoomType.PvP_Shadow;
		battle.Init.entry_users[1] = rival;
		battle.Init.drop_items = new BattleDropItemData[0];
		battle.Init.continue_enable = false;
		pvs.Battles.Add(battle.BattleId, stage);

		ResponseData_PvPEventCreateRoom response = new ResponseData_PvPEventCreateRoom();
		response.battle_id = battle.BattleId;
		response.entry_users = new PvSUserData[] { me, pvs.User(call.State, opponent) };
		return response;
	}

	/// <summary>
	/// 乱入対戦: a battle against the stage's NPC platoon (user id 0), opened at once.
	/// </summary>
	private static ResponseData_Base PvdCreateRoom(ServerCall call, RequestData_PvDCreateRoom request)
	{
		ServerBattle battle = call.State.CreateBattle(StageOf(request.rule_type), false, call.Account);
		battle.Init.room_type = (int)Battle.RoomType.PvP_Dummy;
		BattleEntryUserData npc = Array.Find(battle.Init.entry_users, e => e.user_id == ServerCatalogue.NPC_USER_ID);
		PvDUserData enemy = new PvDUserData();
		enemy.user_id = (int)npc.user_id;
		enemy.name = npc.user_name;
		enemy.level = 1;
		enemy.leader_resource = npc.platoon_data[0].crew_data[0].resource;
		enemy.leader_resource_type = npc.platoon_data[0].crew_data[0].resource_type;
		enemy.model_resource = npc.platoon_data[0].resource;
		enemy.team_rank_param = new TeamRankTotal();
		enemy.team_rank_param.team_num = npc.platoon_data.Length;
		foreach (BattlePanzerData panzer in npc.platoon_data)
		{
			enemy.team_rank_param.rank_total += ServerCatalogue.FindTank(panzer.item_id).rarity;
		}
		ResponseData_PvDCreateRoom response = new ResponseData_PvDCreateRoom();
		response.battle_id = battle.BattleId;
		response.enemy_id = request.enemy_id;
		response.entry_users = new PvDUserData[] { FriendRoutes.Profile<PvDUserData>(call.Account), enemy };
		return response;
	}

	//----------------------------------------------------------------
	private static BattleRoomData[] OpenRooms(ServerCall call, Predicate<ServerRoom> match)
	{
		List<BattleRoomData> rooms = new List<BattleRoomData>();
		foreach (ServerRoom room in call.State.Rooms)
		{
			if (!room.Closed && room.Battle == null && room.LeftTime(call.State.Now) > 0 && room.Owner != call.Account.UserId && match(room))
			{
				rooms.Add(RoomData(call, room));
			}
		}
		return rooms.ToArray();
	}

	private static BattleRoomData RoomData(ServerCall call, ServerRoom room)
	{
		ServerAccount owner = call.State.Accounts[room.Owner];
		BattleRoomData data = new BattleRoomData();
		data.battle_id = room.BattleId;
		data.room_type = (int)Battle.RoomType.PvP_Rating;
		data.rule_type = room.RuleType;
		data.recruit_type = room.RecruitType;
		data.owner_user_id = (int)room.Owner;
		data.cur_member_num = room.Members.Count;
		data.max_member_num = ServerRoom.MEMBER_MAX;
		data.left_time = room.LeftTime(call.State.Now);
		data.owner_profile = FriendRoutes.Profile<UserProfileData>(owner);
		data.register = call.Account.Friends.Contains(room.Owner);
		return data;
	}

	private static UserProfileData[] EntryUsers(ServerCall call, ServerRoom room)
	{
		return room.Members.ConvertAll(id => FriendRoutes.Profile<UserProfileData>(call.State.Accounts[id])).ToArray();
	}
}
