// Part of the stand-in for the game's server: the quest routes (the map of the catalogue's areas
// and stages, each stage with its own stamina and sortie restrictions; a limited quest open in the
// current month; a quest room against the stage's NPC platoon for stamina, with a chosen companion's
// tank; stamina for stones; companions from the other accounts) and result/Init, the result of a
// finished battle, made once and granted once: experience, money, drops, the mission's reward and
// the crew's experience.
using System;
using System.Collections.Generic;
using GcLibExtension;
using LantaTec;

public static class QuestRoutes
{
	/// <summary>
	/// エリア: ステージの集まり. limited のエリアは期間限定クエスト (毎月1日から月末まで開催).
	/// </summary>
	public class Area
	{
		public int area_id;
		public string name;
		public string campaign_text = string.Empty;
		public int[] stage_ids;
		public bool limited;
	}

	/// <summary>スタミナ回復のストーン.</summary>
	public const int STAMINA_PRICE = 5;
	/// <summary>協力者の人数、もらえるフレンドポイント.</summary>
	public const int COMPANION_MAX = 10;
	public const int COMPANION_POINT_FRIEND = 10;
	public const int COMPANION_POINT_OTHER = 5;

	public static readonly Area[] Areas =
	{
		new Area { area_id = 1, name = "第1章 はじめての試合", stage_ids = new int[] { 1, 2 } },
		new Area { area_id = 2, name = "第2章 制限試合", campaign_text = "軽戦車だけで挑もう", stage_ids = new int[] { 3 } },
		new Area { area_id = 101, name = "期間限定 雪原の遭遇戦", campaign_text = "今月だけの特別試合", stage_ids = new int[] { 4 }, limited = true },
	};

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
	/// The map: the areas of the catalogue, the permanent ones or (limited) the limited quests open
	/// now, each with its stages. On the forced tutorial's quest only the first area's first stage is
	/// open.
	/// </summary>
	private static ResponseData_Base Init(ServerCall call, RequestData_QuestInit request)
	{
		ServerAccount account = call.Account;
		ResponseData_QuestInit response = new ResponseData_QuestInit();
		response.userData = account.ToUserParam(call.State.Now);
		response.setting = account.Setting;
		response.mapData = new MapData();
		response.mapData.map_id = request.limited ? 2 : 1;
		bool forced = OnForcedQuest(account);
		List<AreaData> areas = new List<AreaData>();
		foreach (Area area in Areas)
		{
			if (area.limited != request.limited || (forced && area != Areas[0]))
			{
				continue;
			}
			AreaData data = new AreaData();
			data.area_id = area.area_id;
			data.area_name = area.name;
			data.campaign_text = area.campaign_text;
			data.order_no = area.area_id;
			data.limit_sec = area.limited ? LimitedSeconds(call.State.Now) : 0;
			data.stageArray = Array.ConvertAll(forced ? new int[] { area.stage_ids[0] } : area.stage_ids, id => Stage(account, ServerCatalogue.FindStage(id)));
			areas.Add(data);
		}
		response.mapData.areaArray = areas.ToArray();
		response.platoonData = FormationRoutes.Platoons(account);
		response.charaData = FormationRoutes.Charas(account);
		response.panzerData = FormationRoutes.Panzers(account, call.State.Now);
		response.partsData = account.Parts.ConvertAll(FormationRoutes.Part).ToArray();
		response.card_num_max = account.CardMax;
		response.tank_num_max = account.TankMax;
		response.parts_num_max = account.PartsMax;
		response.stamina_vmoney_value = STAMINA_PRICE;
		response.voice = new SceneVoiceData();
		return response;
	}

	/// <summary>
	/// A new user on the forced tutorial's quest: the tutorial battle played, that quest (whose battle
	/// is the second tutorial battle) not yet.
	/// </summary>
	private static bool OnForcedQuest(ServerAccount account)
	{
		return account.Tutorials.Contains(TutorialType.BATTLE_FIRST) && !account.Tutorials.Contains(TutorialType.FORCED_QUEST);
	}

	/// <summary>
	/// Seconds until the limited quests close: they are held from the first to the last day of
	/// each month (UTC).
	/// </summary>
	public static int LimitedSeconds(DateTime now)
	{
		DateTime end = new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1);
		return (int)(end - now).TotalSeconds;
	}

	/// <summary>
	/// A limited quest is held (each is open the whole of every month), for the front menu's
	/// limited quest button.
	/// </summary>
	public static bool LimitedOpen()
	{
		return Array.Exists(Areas, a => a.limited);
	}

	public static StageData Stage(ServerAccount account, ServerCatalogue.Stage stage)
	{
		StageData data = new StageData();
		data.stage_id = stage.stage_id;
		data.stage_name = stage.name;
		data.order_no = stage.stage_id;
		data.rule_type = stage.rule_type;
		data.stamina_use = stage.stamina_use;
		data.cost_limit = stage.cost_limit;
		data.enable_friend = true;
		data.permanent = stage.permanent;
		data.topographical_icon = string.Empty;
		data.clear_count = account.ClearedStages.Contains(stage.stage_id) ? 1 : 0;
		int plays;
		data.play_count = account.StagePlays.TryGetValue(stage.stage_id, out plays) ? plays : 0;
		data.mission_no_clear = account.ClearedMissions.Contains(stage.stage_id) ? 1 : 0;
		data.mission_no_max = 1;
		data.mission = BattleRoutes.Mission();
		data.add_lose = new AddLoseCondition();
		data.forbidden_chara = (stage.forbidden_chara == null) ? null
			: Array.ConvertAll(stage.forbidden_chara, id => new ForbiddenCharaData { character_id = id });
		data.limit_tank = (stage.limit_tank == null) ? null
			: Array.ConvertAll(stage.limit_tank, id => new AvailablePanzerData { model_id = id });
		return data;
	}

	/// <summary>
	/// 出撃: the platoon must keep the stage's restrictions; it becomes the selected one, the
	/// stage's stamina is paid and a room opened. A chosen companion's leading tank joins the
	/// user's side, and taking it gives the friend points the companion list offers. On the forced
	/// tutorial's quest the battle is a tutorial one.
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
		int cost = 0;
		foreach (ServerAccount.Team team in platoon.teams)
		{
			ServerAccount.Tank tank = account.FindTank(team.tank_id);
			bool destroyed = tank == null || tank.hp_current <= 0;
			error = (destroyed && team.is_leader) ? HttpResponseDefine.CODE_FAILED_QUEST_LEADERTEAM_BADLY_DAMAGED
				: (destroyed && team.is_flag && error == 0) ? HttpResponseDefine.CODE_FAILED_QUEST_FLAGTEAM_BADLY_DAMAGED : error;
			if (tank == null)
			{
				continue;
			}
			cost += ServerCatalogue.FindTank(tank.item_id).rarity;
			if (stage.limit_tank != null && Array.IndexOf(stage.limit_tank, tank.item_id) < 0 && error == 0)
			{
				error = HttpResponseDefine.CODE_FAILED_QUEST_INVALID_FORMATION;
			}
			foreach (int cardId in team.card_ids)
			{
				ServerAccount.Card card = account.FindCard(cardId);
				if (card != null && stage.forbidden_chara != null && Array.IndexOf(stage.forbidden_chara, card.item_id) >= 0 && error == 0)
				{
					error = HttpResponseDefine.CODE_FAILED_QUEST_EXISTS_FORBIDDEN_CHARACTER;
				}
			}
		}
		if (error == 0 && stage.cost_limit > 0 && cost > stage.cost_limit)
		{
			error = HttpResponseDefine.CODE_FAILED_QUEST_INVALID_FORMATION;
		}
		ServerAccount companion = null;
		if (error == 0 && request.friend_user_id != 0)
		{
			error = (request.friend_user_id == (int)account.UserId) ? HttpResponseDefine.CODE_FAILED_QUEST_ACCOMPANY_MYSELF
				: !call.State.Accounts.TryGetValue((uint)request.friend_user_id, out companion) ? HttpResponseDefine.CODE_FAILED_QUEST_COMPANION_UPDATE : 0;
		}
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		account.UpdateStamina(call.State.Now);
		if (account.Stamina < stage.stamina_use)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_QUEST_STAMINA_SHORTAGE);
		}
		if (account.Stamina >= ServerAccount.STAMINA_MAX)
		{
			account.StaminaTime = call.State.Now;
		}
		account.Stamina -= stage.stamina_use;
		account.Setting.select_platoon_no = platoon.platoon_no;
		int plays;
		account.StagePlays.TryGetValue(stage.stage_id, out plays);
		account.StagePlays[stage.stage_id] = plays + 1;
		ServerBattle battle = call.State.CreateBattle(stage, OnForcedQuest(account), account);
		if (companion != null)
		{
			JoinCompanion(battle, companion);
			battle.FriendPoint = account.Friends.Contains(companion.UserId) ? COMPANION_POINT_FRIEND : COMPANION_POINT_OTHER;
			account.FriendPoint += battle.FriendPoint;
		}
		ResponseData_QuestCreateRoom response = new ResponseData_QuestCreateRoom();
		response.battle_id = battle.BattleId;
		return response;
	}

	/// <summary>
	/// The companion's leading tank (with its crew) joins the user's side after the user's tanks.
	/// </summary>
	private static void JoinCompanion(ServerBattle battle, ServerAccount companion)
	{
		BattleEntryUserData entry = BattleRoutes.PlayerEntry(companion, 1);
		BattlePanzerData leader = Array.Find(entry.platoon_data, p => p.is_leader);
		if (leader == null)
		{
			return;
		}
		leader.is_leader = false;
		leader.is_flag = false;
		leader.order_no = battle.Init.entry_users[0].platoon_data.Length + 1;
		entry.platoon_data = new BattlePanzerData[] { leader };
		List<BattleEntryUserData> entries = new List<BattleEntryUserData>(battle.Init.entry_users);
		entries.Insert(1, entry);
		battle.Init.entry_users = entries.ToArray();
		battle.Companion = companion.UserId;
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
	/// リザルト: the battle the user has sent a result for, made on the first call and answered the
	/// same afterwards. Before is the platoon as it entered the battle, after as it is now. A win's
	/// experience and money (given by battle/Result) are shown; a win also gives the drop of each
	/// enemy tank the user destroyed, the mission's reward the first time no tank of the user is
	/// lost, and the crew of the platoon the stage's crew experience. A companion who is not a
	/// friend yet, or the other player of a battle of two, is offered as a friend. A battle of the
	/// official match event has its grade page (ServerPvsEvent.Result).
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
		ResponseData_ResultInit response;
		if (battle.ResultData.TryGetValue(account.UserId, out response))
		{
			return response;
		}
		ServerAccount.Platoon platoon = account.SelectedPlatoon;
		bool win = result == (int)Battle.ResultType.Win;
		BattleEntryUserData entry = Array.Find(battle.Init.entry_users, e => e.user_id == account.UserId);

		response = new ResponseData_ResultInit();
		response.before_platoon_data = FormationRoutes.Platoon(platoon);
		response.before_chara_data = Charas(account);
		response.before_panzer_data = FormationRoutes.Panzers(account, call.State.Now);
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
		common.friend_point = battle.FriendPoint;
		common.chara_exp = 0;
		List<DropItemData> drops = new List<DropItemData>();
		bool missionClear = false;
		if (win)
		{
			BattleResultDefeatPanzerData[] defeats;
			battle.Defeats.TryGetValue(account.UserId, out defeats);
			foreach (BattleDropItemData drop in battle.Init.drop_items)
			{
				if (defeats != null && Array.Exists(defeats, d => d.user_id == drop.user_id && d.tank_id == drop.tank_id))
				{
					drops.Add(Drop(account, drop.rarity));
				}
			}
			missionClear = !account.ClearedMissions.Contains(battle.Stage.stage_id) && entry != null
				&& Array.TrueForAll(entry.platoon_data, p => account.FindTank(p.tank_id) == null || account.FindTank(p.tank_id).hp_current > 0);
			if (missionClear)
			{
				account.ClearedMissions.Add(battle.Stage.stage_id);
				foreach (ItemData reward in BattleRoutes.Mission().rewardArray)
				{
					account.Give(reward.item_id, reward.num);
				}
			}
			common.chara_exp = battle.Stage.chara_exp;
			foreach (ServerAccount.Team team in platoon.teams)
			{
				foreach (int cardId in team.card_ids)
				{
					ServerAccount.Card card = account.FindCard(cardId);
					if (card != null)
					{
						AddCharaExp(card, common.chara_exp);
					}
				}
			}
		}
		common.get_item = drops.ToArray();
		int levelBefore = 1;
		while (account.Exp - common.user_exp >= ServerAccount.ExpFrom(levelBefore + 1))
		{
			levelBefore++;
		}
		common.before_user_data = new UserLevelData { level = levelBefore, stamina_max = ServerAccount.STAMINA_MAX, friend_max = ServerAccount.FRIEND_MAX };
		common.after_user_data = new UserLevelData { level = account.Level, stamina_max = ServerAccount.STAMINA_MAX, friend_max = ServerAccount.FRIEND_MAX };
		common.diff_expert_data = new CharaData[0];
		ServerAccount other;
		uint otherId = (battle.Companion != 0) ? battle.Companion : battle.Players.Find(p => p != account.UserId);
		if (otherId != 0 && call.State.Accounts.TryGetValue(otherId, out other))
		{
			common.friend_data = FriendRoutes.Profile<FriendProfileInfoData>(other);
			common.friend_data.is_friend = account.Friends.Contains(otherId);
			common.friend_data.is_request = other.FriendRequests.Contains(account.UserId);
		}
		response.common_data = common;
		response.after_platoon_data = FormationRoutes.Platoon(platoon);
		response.after_chara_data = Charas(account);
		response.after_panzer_data = FormationRoutes.Panzers(account, call.State.Now);

		response.single_data = new ResultSingleData();
		response.single_data.stage = Stage(account, battle.Stage);
		response.single_data.mission = BattleRoutes.Mission();
		response.single_data.mission_clear = missionClear;
		response.shadow_data = call.State.PvsEvent.Result(call.State, account, battle.BattleId) ?? new ResultShadowData();
		response.sync_data = new ResultSyncData();
		battle.ResultData.Add(account.UserId, response);
		return response;
	}

	/// <summary>
	/// A drop of an enemy tank: bonds, as many as the rarity of its container.
	/// </summary>
	private static DropItemData Drop(ServerAccount account, int rarity)
	{
		ItemData item = ServerCatalogue.Item(ServerCatalogue.ITEM_BOND, rarity);
		account.Give(item.item_id, item.num);
		DropItemData drop = new DropItemData();
		ServerCatalogue.CopyItem(item, drop);
		drop.container_rarity = rarity;
		return drop;
	}

	/// <summary>
	/// Crew experience: the level goes up at each ExpFrom of the next level, up to the card's max.
	/// </summary>
	private static void AddCharaExp(ServerAccount.Card card, int exp)
	{
		card.exp = Math.Max(card.exp, ServerAccount.ExpFrom(card.level)) + exp;
		while (card.level < FormationRoutes.CHARA_LEVEL_MAX + 10 * card.awaken_step && card.exp >= ServerAccount.ExpFrom(card.level + 1))
		{
			card.level++;
		}
	}

	/// <summary>
	/// The account's characters with their experience.
	/// </summary>
	private static CharaData[] Charas(ServerAccount account)
	{
		CharaData[] charas = FormationRoutes.Charas(account);
		for (int i = 0; i < charas.Length; i++)
		{
			charas[i].exp = Math.Max(charas[i].exp_from, account.Cards[i].exp);
		}
		return charas;
	}
}
