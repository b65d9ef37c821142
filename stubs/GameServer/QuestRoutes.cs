// Part of the stand-in for the game's server: the quest routes (one map of one area listing the
// catalogue's stages, a quest room against the stage's NPC platoon for stamina, stamina for
// stones, companions from the other accounts) and result/Init, the result of a finished battle.
using System;
using System.Collections.Generic;
using GcLibExtension;
using LantaTec;

public static class QuestRoutes
{
	/// <summary>1回の出撃のスタミナ、スタミナ回復のストーン.</summary>
	public const int STAMINA_USE = 5;
	public const int STAMINA_PRICE = 5;
	/// <summary>協力者の人数、もらえるフレンドポイント.</summary>
	public const int COMPANION_MAX = 10;
	public const int COMPANION_POINT_FRIEND = 10;
	public const int COMPANION_POINT_OTHER = 5;

	public static void Register(GameServer server)
	{
		server.Add<RequestData_QuestInit>(HttpRequestDefine.QUEST_INIT, true, Init);
		server.Add<RequestData_QuestCreateRoom>(HttpRequestDefine.QUEST_CREATE_ROOM, true, CreateRoom);
		server.Add<RequestData_QuestRecoverStamina>(HttpRequestDefine.QUEST_RECOVER_STAMINA, true, RecoverStamina);
		server.Add<RequestData_QuestGetCampanionList>(HttpRequestDefine.QUEST_GET_CAMPANION_LIST, true, GetCampanionList);
		server.Add<RequestData_ResultInit>(HttpRequestDefine.RESULT_INIT, true, ResultInit);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// The map: every stage of the catalogue in one area (no limited quests: their map is empty).
	/// </summary>
	private static ResponseData_Base Init(ServerCall call, RequestData_QuestInit request)
	{
		ServerAccount account = call.Account;
		ResponseData_QuestInit response = new ResponseData_QuestInit();
		response.userData = account.ToUserParam(call.State.Now);
		response.setting = account.Setting;
		response.mapData = new MapData();
		response.mapData.map_id = 1;
		AreaData area = new AreaData();
		area.area_id = 1;
		area.area_name = string.Empty;
		area.campaign_text = string.Empty;
		area.order_no = 1;
		area.stageArray = Array.ConvertAll(ServerCatalogue.Stages, stage => Stage(account, stage));
		response.mapData.areaArray = request.limited ? new AreaData[0] : new AreaData[] { area };
		response.platoonData = FormationRoutes.Platoons(account);
		response.charaData = FormationRoutes.Charas(account);
		response.panzerData = FormationRoutes.Panzers(account, call.State.Now);
		response.partsData = new PanzerPartsData[0];
		response.card_num_max = account.CardMax;
		response.tank_num_max = account.TankMax;
		response.parts_num_max = account.PartsMax;
		response.stamina_vmoney_value = STAMINA_PRICE;
		response.voice = new SceneVoiceData();
		return response;
	}

	public static StageData Stage(ServerAccount account, ServerCatalogue.Stage stage)
	{
		StageData data = new StageData();
		data.stage_id = stage.stage_id;
		data.stage_name = stage.name;
		data.order_no = stage.stage_id;
		data.rule_type = stage.rule_type;
		data.stamina_use = STAMINA_USE;
		data.cost_limit = 0;
		data.enable_friend = true;
		data.permanent = true;
		data.topographical_icon = string.Empty;
		data.clear_count = account.ClearedStages.Contains(stage.stage_id) ? 1 : 0;
		data.play_count = data.clear_count;
		data.mission_no_clear = 0;
		data.mission_no_max = 1;
		data.mission = BattleRoutes.Mission();
		data.add_lose = new AddLoseCondition();
		return data;
	}

	/// <summary>
	/// 出撃: the platoon becomes the selected one, the stage's stamina is paid and a room opened.
	/// </summary>
	private static ResponseData_Base CreateRoom(ServerCall call, RequestData_QuestCreateRoom request)
	{
		ServerAccount account = call.Account;
		ServerCatalogue.Stage stage = ServerCatalogue.FindStage(request.select_stage_id);
		ServerAccount.Platoon platoon = account.FindPlatoon(request.select_platoon_no);
		if (stage == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAGE_MASTER_NOTFOUND);
		}
		if (platoon == null || platoon.teams.Count == 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_QUEST_INVALID_FORMATION);
		}
		int error = 0;
		foreach (ServerAccount.Team team in platoon.teams)
		{
			ServerAccount.Tank tank = account.FindTank(team.tank_id);
			bool destroyed = tank == null || tank.hp_current <= 0;
			error = (destroyed && team.is_leader) ? HttpResponseDefine.CODE_FAILED_QUEST_LEADERTEAM_BADLY_DAMAGED
				: (destroyed && team.is_flag && error == 0) ? HttpResponseDefine.CODE_FAILED_QUEST_FLAGTEAM_BADLY_DAMAGED : error;
		}
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		account.UpdateStamina(call.State.Now);
		if (account.Stamina < STAMINA_USE)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAMINA_SHORTAGE);
		}
		if (account.Stamina >= ServerAccount.STAMINA_MAX)
		{
			account.StaminaTime = call.State.Now;
		}
		account.Stamina -= STAMINA_USE;
		account.Setting.select_platoon_no = platoon.platoon_no;
		ResponseData_QuestCreateRoom response = new ResponseData_QuestCreateRoom();
		response.battle_id = call.State.CreateBattle(stage, false, account).BattleId;
		return response;
	}

	/// <summary>
	/// スタミナ全回復 for STAMINA_PRICE stones (also shop/UserRecoverStamina).
	/// </summary>
	private static ResponseData_Base RecoverStamina(ServerCall call, RequestData_QuestRecoverStamina request)
	{
		ServerAccount account = call.Account;
		ResponseData_QuestRecoverStamina response = new ResponseData_QuestRecoverStamina();
		response.vmoney_before = account.Stones;
		response.stamina_before = account.ToUserParam(call.State.Now).stamina;
		int error = Recover(call.State, account);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		response.vmoney_after = account.Stones;
		response.stamina_after = account.Stamina;
		return response;
	}

	public static int Recover(ServerState state, ServerAccount account)
	{
		account.UpdateStamina(state.Now);
		if (account.Stamina >= ServerAccount.STAMINA_MAX)
		{
			return HttpResponseDefine.CODE_FAILED_USER_STAMINA_FULL;
		}
		if (!account.PayStones(STAMINA_PRICE))
		{
			return HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE;
		}
		account.Stamina = ServerAccount.STAMINA_MAX;
		account.StaminaTime = state.Now;
		return 0;
	}

	/// <summary>
	/// 協力者: the friends first, then other accounts, each with their selected platoon.
	/// </summary>
	private static ResponseData_Base GetCampanionList(ServerCall call, RequestData_QuestGetCampanionList request)
	{
		if (ServerCatalogue.FindStage(request.stage_id) == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAGE_MASTER_NOTFOUND);
		}
		List<ServerAccount> others = new List<ServerAccount>();
		foreach (ServerAccount other in call.State.Accounts.Values)
		{
			if (other != call.Account)
			{
				others.Add(other);
			}
		}
		others.Sort((a, b) => call.Account.Friends.Contains(b.UserId).CompareTo(call.Account.Friends.Contains(a.UserId)));
		List<FriendTeamData> companions = new List<FriendTeamData>();
		foreach (ServerAccount other in others.GetRange(0, Math.Min(COMPANION_MAX, others.Count)))
		{
			FriendTeamData data = FriendRoutes.Profile<FriendTeamData>(other);
			data.is_friend = call.Account.Friends.Contains(other.UserId);
			data.aquire_friend_point = data.is_friend ? COMPANION_POINT_FRIEND : COMPANION_POINT_OTHER;
			data.platoon_data = BattleRoutes.PlayerEntry(other, 1).platoon_data;
			data.name_model = (data.platoon_data.Length > 0) ? data.platoon_data[0].name_model : string.Empty;
			companions.Add(data);
		}
		ResponseData_QuestGetCampanionList response = new ResponseData_QuestGetCampanionList();
		response.campanion_list = companions.ToArray();
		return response;
	}

	/// <summary>
	/// リザルト: the battle the user has sent a result for. Before is the platoon as it entered the
	/// battle, after as it is now; a win's experience and money (given by battle/Result) are shown.
	/// In a battle of two players the other one is offered as a friend.
	/// </summary>
	private static ResponseData_Base ResultInit(ServerCall call, RequestData_ResultInit request)
	{
		ServerAccount account = call.Account;
		ServerBattle battle;
		int result;
		if (!call.State.Battles.TryGetValue(request.battle_id, out battle) || !battle.Results.TryGetValue(account.UserId, out result))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		ServerAccount.Platoon platoon = account.SelectedPlatoon;
		bool win = result == (int)Battle.ResultType.Win;

		ResponseData_ResultInit response = new ResponseData_ResultInit();
		response.after_platoon_data = FormationRoutes.Platoon(platoon);
		response.after_chara_data = FormationRoutes.Charas(account);
		response.after_panzer_data = FormationRoutes.Panzers(account, call.State.Now);
		response.before_platoon_data = FormationRoutes.Platoon(platoon);
		response.before_chara_data = FormationRoutes.Charas(account);
		response.before_panzer_data = FormationRoutes.Panzers(account, call.State.Now);
		BattleEntryUserData entry = Array.Find(battle.Init.entry_users, e => e.user_id == account.UserId);
		foreach (PanzerData panzer in response.before_panzer_data)
		{
			BattlePanzerData entered = (entry == null) ? null : Array.Find(entry.platoon_data, p => p.tank_id == panzer.tank_id);
			panzer.hp_current = (entered == null) ? panzer.hp_current : entered.hp_current;
		}

		ResultCMNData common = new ResultCMNData();
		common.result_type = battle.Init.room_type;
		common.select_platoon_no = platoon.platoon_no;
		common.user_exp = win ? battle.Stage.exp : 0;
		common.money = win ? battle.Stage.game_money : 0;
		common.get_item = new DropItemData[0];
		int levelBefore = 1;
		while (account.Exp - common.user_exp >= ServerAccount.ExpFrom(levelBefore + 1))
		{
			levelBefore++;
		}
		common.before_user_data = new UserLevelData { level = levelBefore, stamina_max = ServerAccount.STAMINA_MAX, friend_max = ServerAccount.FRIEND_MAX };
		common.after_user_data = new UserLevelData { level = account.Level, stamina_max = ServerAccount.STAMINA_MAX, friend_max = ServerAccount.FRIEND_MAX };
		common.diff_expert_data = new CharaData[0];
		ServerAccount opponent;
		uint opponentId = battle.Players.Find(p => p != account.UserId);
		if (opponentId != 0 && call.State.Accounts.TryGetValue(opponentId, out opponent))
		{
			common.friend_data = FriendRoutes.Profile<FriendProfileInfoData>(opponent);
			common.friend_data.is_friend = account.Friends.Contains(opponentId);
			common.friend_data.is_request = opponent.FriendRequests.Contains(account.UserId);
		}
		response.common_data = common;

		response.single_data = new ResultSingleData();
		response.single_data.stage = Stage(account, battle.Stage);
		response.single_data.mission = BattleRoutes.Mission();
		response.single_data.mission_clear = false;
		response.shadow_data = new ResultShadowData();
		response.sync_data = new ResultSyncData();
		return response;
	}
}
