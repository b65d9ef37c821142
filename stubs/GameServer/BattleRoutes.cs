// Part of the stand-in for the game's server: the battle routes. A room (ServerBattle) is opened by
// the route that creates it (tutorial/CreateRoom here) with its init data; battle/Init answers it,
// Ready and the pollings wait for every player, commands are gathered per turn, a turn ends when
// every player has completed it, Result closes the room for the user (tank damage, experience and
// money on a win), Continue spends stones, Resume checks the client's hashes of the init data.
// The demo battle (is_demo, battle id 0) is played before any account exists: its init is made
// for the X-User-Id it is asked by and kept nowhere.
using System;
using System.Collections.Generic;
using LantaTec;

public static class BattleRoutes
{
	/// <summary>コンティニューに必要なストーン.</summary>
	public const int CONTINUE_PRICE = 5;

	public static void Register(GameServer server)
	{
		server.Add<RequestData_BattleInit>(HttpRequestDefine.BATTLE_INIT, false, Init);
		server.Add<RequestData_BattleReady>(HttpRequestDefine.BATTLE_READY, false, Ready);
		server.Add<RequestData_BattleWaitReadyPolling>(HttpRequestDefine.BATTLE_WAIT_READY_POLLING, true, WaitReadyPolling);
		server.Add<RequestData_BattleSendCommand>(HttpRequestDefine.BATTLE_SEND_COMMAND, true, SendCommand);
		server.Add<RequestData_BattleCommandPolling>(HttpRequestDefine.BATTLE_COMMAND_POLLING, true, CommandPolling);
		server.Add<RequestData_BattleCompleteTurn>(HttpRequestDefine.BATTLE_COMPLETE_TURN, true, CompleteTurn);
		server.Add<RequestData_BattleWaitFinishTurnPolling>(HttpRequestDefine.BATTLE_WAIT_FINISH_TURN_POLLING, true, WaitFinishTurnPolling);
		server.Add<RequestData_BattleResult>(HttpRequestDefine.BATTLE_RESULT, true, Result);
		server.Add<RequestData_BattleContinue>(HttpRequestDefine.BATTLE_CONTINUE, true, Continue);
		server.Add<RequestData_BattleResume>(HttpRequestDefine.BATTLE_RESUME, true, Resume);
	}

	/// <summary>
	/// The user's room of that id, else null.
	/// </summary>
	private static ServerBattle Find(ServerCall call, int battleId)
	{
		ServerBattle battle;
		if (call.Account == null || !call.State.Battles.TryGetValue(battleId, out battle) || !battle.Players.Contains(call.Account.UserId))
		{
			return null;
		}
		return battle;
	}

	//----------------------------------------------------------------
	private static ResponseData_Base Init(ServerCall call, RequestData_BattleInit request)
	{
		if (request.is_demo)
		{
			ServerAccount player = call.State.NewAccount(call.UserId, string.Empty);
			return CreateInit(call.State, 0, ServerCatalogue.Stages[0], true, player);
		}
		if (call.Account == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
		}
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null || battle.Finished)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		return battle.Init;
	}

	private static ResponseData_Base Ready(ServerCall call, RequestData_BattleReady request)
	{
		if (request.is_demo)
		{
			return new ResponseData_BattleReady();
		}
		if (call.Account == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_AUTH_USER);
		}
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		battle.Ready.Add(call.Account.UserId);
		return new ResponseData_BattleReady();
	}

	private static ResponseData_Base WaitReadyPolling(ServerCall call, RequestData_BattleWaitReadyPolling request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		ResponseData_BattleWaitReadyPolling response = new ResponseData_BattleWaitReadyPolling();
		response.is_start = battle.Players.TrueForAll(p => battle.Ready.Contains(p));
		return response;
	}

	private static ResponseData_Base SendCommand(ServerCall call, RequestData_BattleSendCommand request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null || request.command == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		Dictionary<uint, BattleCommandData> commands;
		if (!battle.Commands.TryGetValue(request.current_turn, out commands))
		{
			commands = new Dictionary<uint, BattleCommandData>();
			battle.Commands.Add(request.current_turn, commands);
		}
		request.command.user_id = call.Account.UserId;
		commands[call.Account.UserId] = request.command;
		battle.Turn = Math.Max(battle.Turn, request.current_turn);
		return new ResponseData_BattleSendCommand();
	}

	/// <summary>
	/// The commands of the latest turn, once every player has sent one (in the players' order).
	/// </summary>
	private static ResponseData_Base CommandPolling(ServerCall call, RequestData_BattleCommandPolling request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		ResponseData_BattleCommandPolling response = new ResponseData_BattleCommandPolling();
		response.op_result = battle.OpponentResult(call.Account.UserId);
		response.op_exited = response.op_result >= 0;
		response.turn = battle.Turn;
		Dictionary<uint, BattleCommandData> commands;
		if (!response.op_exited && battle.Commands.TryGetValue(battle.Turn, out commands) && battle.Players.TrueForAll(p => commands.ContainsKey(p)))
		{
			response.get_data = true;
			response.commands = battle.Players.ConvertAll(p => commands[p]).ToArray();
		}
		return response;
	}

	private static ResponseData_Base CompleteTurn(ServerCall call, RequestData_BattleCompleteTurn request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		int done;
		battle.Completed.TryGetValue(call.Account.UserId, out done);
		battle.Completed[call.Account.UserId] = Math.Max(done, request.current_turn);
		return new ResponseData_BattleCompleteTurn();
	}

	private static ResponseData_Base WaitFinishTurnPolling(ServerCall call, RequestData_BattleWaitFinishTurnPolling request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		ResponseData_BattleWaitFinishTurnPolling response = new ResponseData_BattleWaitFinishTurnPolling();
		response.op_result = battle.OpponentResult(call.Account.UserId);
		response.op_exited = response.op_result >= 0;
		int done;
		response.turn_finished = !response.op_exited && battle.Players.TrueForAll(p => battle.Completed.TryGetValue(p, out done) && done >= request.current_turn);
		return response;
	}

	/// <summary>
	/// The user's result: tanks left alive keep their hp, the others are destroyed (hp 0); a win
	/// gives the stage's experience and money and clears it.
	/// </summary>
	private static ResponseData_Base Result(ServerCall call, RequestData_BattleResult request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		ServerAccount account = call.Account;
		if (battle.Results.ContainsKey(account.UserId))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_BATTLE_ALREADY_RECEIVED_REWARD);
		}
		battle.Results.Add(account.UserId, request.result);
		battle.Defeats[account.UserId] = request.defeat_list ?? new BattleResultDefeatPanzerData[0];

		foreach (BattleEntryUserData entry in battle.Init.entry_users)
		{
			if (entry.user_id != account.UserId)
			{
				continue;
			}
			foreach (BattlePanzerData panzer in entry.platoon_data)
			{
				ServerAccount.Tank tank = account.FindTank(panzer.tank_id);
				if (tank == null)
				{
					continue;
				}
				BattleResultAlivePanzerData alive = (request.alive_list == null) ? null
					: Array.Find(request.alive_list, a => a.user_id == (int)account.UserId && a.tank_id == panzer.tank_id);
				tank.hp_current = (alive == null) ? 0 : Math.Max(0, Math.Min(alive.hp_current, panzer.hp_max));
			}
		}

		if (request.result == (int)Battle.ResultType.Win)
		{
			account.AddExp(battle.Stage.exp);
			account.GameMoney += battle.Stage.game_money;
			account.ClearedStages.Add(battle.Stage.stage_id);
		}
		return new ResponseData_BattleResult();
	}

	/// <summary>
	/// コンティニュー: stones for another go.
	/// </summary>
	private static ResponseData_Base Continue(ServerCall call, RequestData_BattleContinue request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		if (battle == null || battle.Results.ContainsKey(call.Account.UserId) || !battle.Init.continue_enable)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_INVALID_BATTLE_ID);
		}
		if (!call.Account.PayStones(battle.Init.continue_price))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
		}
		battle.ContinueCount++;
		ResponseData_BattleContinue response = new ResponseData_BattleContinue();
		response.virtual_money = call.Account.Stones;
		return response;
	}

	/// <summary>
	/// 再開: the room is still open for the user and the hashes are those of its init data.
	/// </summary>
	private static ResponseData_Base Resume(ServerCall call, RequestData_BattleResume request)
	{
		ServerBattle battle = Find(call, request.battle_id);
		ResponseData_BattleResume response = new ResponseData_BattleResume();
		if (battle != null && !battle.Results.ContainsKey(call.Account.UserId))
		{
			SDBattleInitData saved = new SDBattleInitData();
			saved.initData = battle.Init;
			response.resume_enable = request.hash1 == saved.CreateHash1() && request.hash2 == saved.CreateHash2();
		}
		return response;
	}

	//----------------------------------------------------------------
	/// <summary>
	/// The init data of a room: the stage, the players' selected platoons (groups 1 and 2), and for
	/// a single player the stage's NPC platoon as group 2.
	/// </summary>
	public static ResponseData_BattleInit CreateInit(ServerState state, int battleId, ServerCatalogue.Stage stage, bool isTutorial, params ServerAccount[] players)
	{
		bool single = players.Length == 1;
		ResponseData_BattleInit init = new ResponseData_BattleInit();
		init.battle_id = battleId;
		init.room_type = (int)(single ? Battle.RoomType.Quest_Single : Battle.RoomType.PvP_Rating);
		init.rule_type = (stage.rule_type == (int)RuleType.eFlag) ? (int)Battle.BattleRule.Flag : (int)Battle.BattleRule.Extermination;
		init.turn_limit = stage.turn_limit;
		init.random_seed = (uint)state.Random.Next();
		init.stage_name = stage.name;
		init.resource_map = stage.resource_map;
		init.resource_place = stage.resource_place;
		init.event_name = string.Empty;
		init.const_values = ConstValues();

		List<BattleEntryUserData> entries = new List<BattleEntryUserData>();
		for (int i = 0; i < players.Length; i++)
		{
			entries.Add(PlayerEntry(players[i], i + 1));
		}
		if (single)
		{
			entries.Add(NpcEntry(stage));
		}
		init.entry_users = entries.ToArray();

		init.team_skill_param = new BattleTeamSkillParamData();
		init.team_skill_param.lot_count = 1;
		init.team_skill_param.lot_slot_num = 3;
		init.team_skill_param.panzer_num_min = 1;

		List<BattleDropItemData> drops = new List<BattleDropItemData>();
		if (single)
		{
			foreach (BattlePanzerData enemy in entries[entries.Count - 1].platoon_data)
			{
				BattleDropItemData drop = new BattleDropItemData();
				drop.user_id = enemy.user_id;
				drop.tank_id = enemy.tank_id;
				drop.rarity = Math.Min(BattleDropItemData.RARIRY_GOLD, ServerCatalogue.FindTank(enemy.item_id).rarity);
				drops.Add(drop);
			}
		}
		init.drop_items = drops.ToArray();

		init.mission_data = Mission();

		init.continue_enable = single && !isTutorial;
		init.continue_price = CONTINUE_PRICE;
		init.virtual_money = players[0].Stones;
		init.situation_bgm = new BattleSituationBGMData();
		init.situation_bgm.normal = "battle_normal";
		init.situation_bgm.superior = "battle_superior";
		init.situation_bgm.inferior = "battle_inferior";
		init.situation_bgm.enemy_leader_skill = string.Empty;
		init.voice_list = new BattleVoiceGroupData[0];
		init.is_tutorial = isTutorial;
		return init;
	}

	/// <summary>
	/// The mission of every stage.
	/// </summary>
	public static MissionData Mission()
	{
		MissionData mission = new MissionData();
		mission.mission_no = 1;
		mission.name = "全車生還";
		mission.next_name = string.Empty;
		mission.condition_text = "味方の戦車を1両も失わずに勝利する";
		mission.rewardArray = new ItemData[] { ServerCatalogue.Item(ServerCatalogue.ITEM_FREE_STONE, 1) };
		return mission;
	}

	/// <summary>
	/// The player's selected platoon: each team with a tank that is not destroyed.
	/// </summary>
	public static BattleEntryUserData PlayerEntry(ServerAccount account, int groupNo)
	{
		BattleEntryUserData entry = new BattleEntryUserData();
		entry.user_id = account.UserId;
		entry.user_name = account.Name;
		entry.group_no = groupNo;
		List<BattlePanzerData> panzers = new List<BattlePanzerData>();
		foreach (ServerAccount.Team team in account.SelectedPlatoon.teams)
		{
			ServerAccount.Tank tank = account.FindTank(team.tank_id);
			if (tank == null || tank.hp_current <= 0)
			{
				continue;
			}
			BattlePanzerData panzer = Panzer(account.UserId, tank.tank_id, ServerCatalogue.FindTank(tank.item_id), panzers.Count + 1);
			panzer.hp_current = tank.hp_current;
			panzer.is_leader = team.is_leader;
			panzer.is_flag = team.is_flag;
			List<BattleCrewData> crews = new List<BattleCrewData>();
			foreach (int cardId in team.card_ids)
			{
				ServerAccount.Card card = account.FindCard(cardId);
				if (card != null)
				{
					crews.Add(Crew(crews.Count + 1, card.card_id, ServerCatalogue.FindChara(card.item_id), card.level));
				}
			}
			panzer.crew_data = crews.ToArray();
			panzers.Add(panzer);
		}
		entry.platoon_data = panzers.ToArray();
		return entry;
	}

	/// <summary>
	/// The stage's enemies: one captain each, the first tank leads and carries the flag.
	/// </summary>
	private static BattleEntryUserData NpcEntry(ServerCatalogue.Stage stage)
	{
		BattleEntryUserData entry = new BattleEntryUserData();
		entry.user_id = ServerCatalogue.NPC_USER_ID;
		entry.user_name = "敵部隊";
		entry.group_no = 2;
		entry.platoon_data = new BattlePanzerData[stage.enemy_tanks.Length];
		for (int i = 0; i < stage.enemy_tanks.Length; i++)
		{
			BattlePanzerData panzer = Panzer(ServerCatalogue.NPC_USER_ID, 9001 + i, ServerCatalogue.FindTank(stage.enemy_tanks[i]), i + 1);
			panzer.is_leader = (i == 0);
			panzer.is_flag = (i == 0);
			panzer.ai_type = stage.ai_type;
			int crew = stage.enemy_crews[i % stage.enemy_crews.Length];
			panzer.crew_data = new BattleCrewData[] { Crew(1, 9001 + i, ServerCatalogue.FindChara(crew), 1) };
			entry.platoon_data[i] = panzer;
		}
		return entry;
	}

	private static BattlePanzerData Panzer(uint userId, int tankId, ServerCatalogue.TankMaster master, int orderNo)
	{
		BattlePanzerData panzer = new BattlePanzerData();
		panzer.user_id = userId;
		panzer.tank_id = tankId;
		panzer.item_id = master.item_id;
		panzer.order_no = orderNo;
		panzer.name_model = master.name;
		panzer.short_name_model = master.short_name;
		panzer.classification = master.classification;
		panzer.resource = master.resource;
		panzer.ai_type = (int)Battle.StrategyType.Nothing;
		panzer.ai_resource = string.Empty;
		panzer.hp_current = master.hp;
		panzer.hp_max = master.hp;
		panzer.attack_total = master.attack;
		panzer.defense_total = master.defense;
		panzer.hit_total = master.hit;
		panzer.evade_total = master.evade;
		panzer.load_speed_total = master.load_speed;
		panzer.moving_force_total = master.moving_force;
		panzer.turn_speed_total = master.turn_speed;
		panzer.aptitude_uneven = master.classification == "light";
		panzer.aptitude_snowfield = false;
		panzer.aptitude_waterside = false;
		panzer.aptitude_sands = master.classification == "heavy";
		panzer.attack_range = master.attack_range;
		return panzer;
	}

	private static BattleCrewData Crew(int positionNo, int cardId, ServerCatalogue.CharaMaster master, int level)
	{
		BattleCrewData crew = new BattleCrewData();
		crew.position_no = positionNo;
		crew.position_name = ServerCatalogue.SeatNames[Math.Min(positionNo, ServerCatalogue.SeatNames.Length - 1)];
		crew.card_id = cardId;
		crew.item_id = master.item_id;
		crew.level = level;
		crew.rarity = master.rarity;
		crew.name = master.name;
		crew.short_name = master.short_name;
		crew.resource = master.resource;
		crew.resource_type = "normal";
		crew.voice_group_id = master.voice_group_id;
		if (positionNo == 1)
		{
			crew.leader_skill = LeaderSkill(master);
		}
		return crew;
	}

	/// <summary>
	/// 隊長スキル of a captain: every tank of the side attacks harder for two turns; it can be
	/// used once a turn, one turn after the battle starts.
	/// </summary>
	private static SkillData LeaderSkill(ServerCatalogue.CharaMaster master)
	{
		SkillParamData param = new SkillParamData();
		param.target_type = 1;
		param.range_type = 2;
		param.param_type = (int)ESkillAttribute.RADIO1;
		param.param1 = 2000;
		param.popup_name = "攻撃力アップ";
		SkillData skill = new SkillData();
		skill.skill_id = master.item_id;
		skill.name = master.short_name + "の号令";
		skill.description = "味方全車の攻撃力を2ターンの間20%上げる";
		skill.level = 1;
		skill.max_level = 5;
		skill.effect_turn = 2;
		skill.effect_rate = 1000;
		skill.invoke_interval = 1;
		skill.param = new SkillParamData[] { param };
		return skill;
	}

	/// <summary>
	/// バトル定数 (率・係数は1000分率、時間は秒): 命中率 = ((命中 - 回避) + 60) * 10 ‰ (最低 30%),
	/// ダメージ = (攻撃 - 防御) + 20 (最低 10).
	/// </summary>
	private static BattleConstValueData ConstValues()
	{
		BattleConstValueData values = new BattleConstValueData();
		values.damage_min = 10;
		values.hit_rate_min = 300;
		values.attack_interval_min = 300;
		values.attack_interval_base_value = 150;
		values.critical_hit_rate = 50;
		values.critical_hit_add_damage_rate = 500;
		values.damage_random_rate_min = 900;
		values.damage_random_rate_max = 1100;
		values.hitrate_calc_adjust1 = 1000;
		values.hitrate_calc_adjust2 = 60000;
		values.damage_calc_adjust1 = 1000;
		values.damage_calc_adjust2 = 1000;
		values.superior_bgm_situation_rate = 1500;
		values.inferior_bgm_situation_rate = 667;
		values.ready_polling_interval_sec = 1.0f;
		values.fatal_wait_ready_interval_sec = 60.0f;
		values.command_polling_interval_sec = 1.0f;
		values.fatal_wait_command_interval_sec = 60.0f;
		values.turn_finish_polling_interval_sec = 1.0f;
		values.fatal_wait_turn_finish_interval_sec = 60.0f;
		values.fatal_interval_app_suspend_sec = 120.0f;
		values.hitrate_attack_coefficient = Table(1000);
		values.hitrate_defense_coefficient = Table(1000);
		values.damage_attack_coefficient = Table(1000);
		values.damage_defense_coefficient = Table(1000);
		values.damage_floating_value = Table(20000);
		return values;
	}

	/// <summary>
	/// A table of one row for every value.
	/// </summary>
	private static BattleConstValueTableData[] Table(int value)
	{
		BattleConstValueTableData row = new BattleConstValueTableData();
		row.min = int.MinValue;
		row.max = int.MaxValue;
		row.value = value;
		return new BattleConstValueTableData[] { row };
	}
}
