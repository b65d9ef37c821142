// Part of the stand-in for the game's server: the formation routes (platoons, selling, protection,
// tank parts, repairs in the garages, the frame shop, skill growth, awakening and the album). Also
// the account's characters, tanks, parts and platoons as the client reads them (used by the quest,
// PvP and result routes too).
using System;
using System.Collections.Generic;
using LantaTec;

/// <summary>
/// Binds each formation request type to a handler on the GameServer in Register. Each handler reads
/// and changes call.Account and answers with a response object, or with ServerCall.Fail and a code.
/// Most handlers check every id they are given before changing anything, so a failed request leaves
/// the account as it was; Update, for example, builds all the new platoons before replacing any.
/// The public builders (Platoons, Charas, Panzers, Part, Album, Garages) turn account records plus
/// catalogue masters into the data the client reads. InPlatoon ties the platoon list to the checks
/// for selling, removing parts, skill growth and awakening. A repair's finish time is the state's
/// Now plus REPAIR_SEC_PER_HP seconds per missing hp, and remaining times are reported against that
/// same clock, never below 0.
/// </summary>
public static class FormationRoutes
{
	/// <summary>修理: 減ったHP1につき秒数、即時修理のストーン.</summary>
	public const int REPAIR_SEC_PER_HP = 6;
	public const int REPAIR_QUICK_PRICE = 1;
	/// <summary>スキル: 素材1枚の経験値、1レベルの経験値、最大レベル.</summary>
	public const int SKILL_EXP_PER_CARD = 100;
	public const int SKILL_LEVEL_EXP = 100;
	public const int SKILL_LEVEL_MAX = 10;
	/// <summary>キャラの最大レベル (覚醒1段階ごとに +10).</summary>
	public const int CHARA_LEVEL_MAX = 50;
	public const int AWAKEN_STEP_MAX = 2;
	/// <summary>売却額と戦車フレームの価格 (レア度あたり).</summary>
	public const int CHARA_SELL_PRICE = 100;
	public const int TANK_SELL_PRICE = 500;
	public const int PARTS_SELL_PRICE = 200;
	public const int FRAME_PRICE = 1000;
	/// <summary>スキル強化: 素材1枚あたりの費用 (レア度あたり).</summary>
	public const int SKILL_POWERUP_COST = 50;

	/// <summary>
	/// The protect requests have no constructor without arguments: the server reads them into this.
	/// </summary>
	public class ProtectRequest
	{
		public int card_id;
		public int tank_id;
		public int parts_id;
		public bool protect;
	}

	public static void Register(GameServer server)
	{
		server.Add<RequestData_FormationInit>(HttpRequestDefine.FORMATION_INIT, true, Init);
		server.Add<RequestData_FormationUpdate>(HttpRequestDefine.FORMATION_UPDATE, true, Update);
		server.Add<RequestData_FormationSellChara>(HttpRequestDefine.FORMATION_SELL_CHARA, true, SellChara);
		server.Add<RequestData_FormationSellPanzer>(HttpRequestDefine.FORMATION_SELL_PANZER, true, SellPanzer);
		server.Add<RequestData_FormationSellParts>(HttpRequestDefine.FORMATION_SELL_PARTS, true, SellParts);
		server.Add<RequestData_FormationEquipParts>(HttpRequestDefine.FORMATION_EQUIP_PARTS, true, EquipParts);
		server.Add<RequestData_FormationRemoveParts>(HttpRequestDefine.FORMATION_REMOVE_PARTS, true, RemoveParts);
		server.Add<RequestData_FormationRemovePartsAll>(HttpRequestDefine.FORMATION_REMOVE_PARTS_ALL, true, RemovePartsAll);
		server.Add<RequestData_FormationBuyGarage>(HttpRequestDefine.FORMATION_BUY_GARAGE, true, BuyGarage);
		server.Add<RequestData_FormationRepairStart>(HttpRequestDefine.FORMATION_REPAIR_START, true, RepairStart);
		server.Add<RequestData_FormationRepairComplete>(HttpRequestDefine.FORMATION_REPAIR_COMPLETE, true, RepairComplete);
		server.Add<RequestData_FormationRepairQuick>(HttpRequestDefine.FORMATION_REPAIR_QUICK, true, RepairQuick);
		server.Add<RequestData_FormationGetFrameShop>(HttpRequestDefine.FORMATION_GET_FRAME_SHOP, true, GetFrameShop);
		server.Add<RequestData_FormationBuyFrame>(HttpRequestDefine.FORMATION_BUY_FRAME, true, BuyFrame);
		server.Add<RequestData_FormationSkillUpPreview>(HttpRequestDefine.FORMATION_SKILLUP_PREVIEW, true, SkillUpPreview);
		server.Add<RequestData_FormationSkillUp>(HttpRequestDefine.FORMATION_SKILLUP, true, SkillUp);
		server.Add<RequestData_FormationAwake>(HttpRequestDefine.FORMATION_AWAKE, true, Awake);
		server.Add<ProtectRequest>(HttpRequestDefine.FORMATION_PROTECT_CHARA, true, ProtectChara);
		server.Add<ProtectRequest>(HttpRequestDefine.FORMATION_PROTECT_PANZER, true, ProtectPanzer);
		server.Add<ProtectRequest>(HttpRequestDefine.FORMATION_PROTECT_PARTS, true, ProtectParts);
		server.Add<RequestData_FormationGetAlbumCharaList>(HttpRequestDefine.FORMATION_GET_ALBUM_CHARA_LIST, true, GetAlbumCharaList);
		server.Add<RequestData_FormationGetAlbumChara>(HttpRequestDefine.FORMATION_GET_ALBUM_CHARA, true, GetAlbumChara);
	}

	//----------------------------------------------------------------
	private static ResponseData_Base Init(ServerCall call, RequestData_FormationInit request)
	{
		ServerAccount account = call.Account;
		ResponseData_FormationInit response = new ResponseData_FormationInit();
		response.setting = account.Setting;
		response.platoonList = Platoons(account);
		response.panzerList = Panzers(account, call.State.Now);
		response.partsList = account.Parts.ConvertAll(p => Part(p)).ToArray();
		response.charaList = Charas(account);
		response.garageList = Garages(call.State, account);
		response.albumList = Album(account);
		response.card_num_max = account.CardMax;
		response.tank_num_max = account.TankMax;
		response.parts_num_max = account.PartsMax;
		response.voice = new SceneVoiceData();
		response.sort_index = new AlbumSortParam[ServerCatalogue.SchoolNames.Length];
		for (int i = 0; i < response.sort_index.Length; i++)
		{
			response.sort_index[i] = new AlbumSortParam { school_id = i, short_name = ServerCatalogue.SchoolNames[i] };
		}
		return response;
	}

	/// <summary>
	/// 編成の保存: each sent platoon replaces the account's one of that number; its tanks and cards
	/// must be the account's, each used once in the platoon.
	/// </summary>
	private static ResponseData_Base Update(ServerCall call, RequestData_FormationUpdate request)
	{
		ServerAccount account = call.Account;
		List<ServerAccount.Platoon> platoons = new List<ServerAccount.Platoon>();
		foreach (PlatoonServerData sent in request.platoon ?? new PlatoonServerData[0])
		{
			if (sent == null)
			{
				continue;
			}
			if (account.FindPlatoon(sent.platoon_no) == null)
			{
				return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_PLATOONNO_INVALID);
			}
			ServerAccount.Platoon platoon = new ServerAccount.Platoon();
			platoon.platoon_no = sent.platoon_no;
			platoon.pvp_ai_type = sent.pvp_ai_type;
			HashSet<int> tanks = new HashSet<int>();
			HashSet<int> cards = new HashSet<int>();
			foreach (TeamServerData team in sent.team ?? new TeamServerData[0])
			{
				if (account.FindTank(team.tank_id) == null)
				{
					return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_DATA_NOTFOUND);
				}
				if (!tanks.Add(team.tank_id))
				{
					return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_TANKID_DUPLICATE);
				}
				int[] cardIds = new int[ServerCatalogue.SeatNames.Length - 1];
				foreach (TeamCharaServerData crew in team.crew ?? new TeamCharaServerData[0])
				{
					if (crew == null || crew.card_id == 0)
					{
						continue;
					}
					if (crew.seat_type < 1 || crew.seat_type > cardIds.Length)
					{
						return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_POSITIONNO_INVALID);
					}
					if (account.FindCard(crew.card_id) == null)
					{
						return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_DATA_NOTFOUND);
					}
					if (!cards.Add(crew.card_id))
					{
						return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_CARDID_DUPLICATE);
					}
					cardIds[crew.seat_type - 1] = crew.card_id;
				}
				if (cardIds[0] == 0)
				{
					return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_INDISPENSABLE_CREW_NOTFOUND);
				}
				platoon.teams.Add(new ServerAccount.Team { team_no = team.team_no, tank_id = team.tank_id, card_ids = cardIds,
					is_leader = team.team_no == sent.leader_team_no, is_flag = team.team_no == sent.flag_team_no });
			}
			platoons.Add(platoon);
		}
		foreach (ServerAccount.Platoon platoon in platoons)
		{
			account.Platoons[account.Platoons.FindIndex(p => p.platoon_no == platoon.platoon_no)] = platoon;
		}
		if (account.FindPlatoon(request.select_platoon_no) != null)
		{
			account.Setting.select_platoon_no = request.select_platoon_no;
		}
		if (account.FindPlatoon(request.friend_platoon_no) != null)
		{
			account.Setting.friend_platoon_no = request.friend_platoon_no;
		}
		if (request.tutorial_type > 0)
		{
			account.SetTutorial(request.tutorial_type);
		}
		return new ResponseData_FormationUpdate();
	}

	/// <summary>
	/// 売却: the things of the ids (found by find) are sold when there are some and each can be (check gives 0,
	/// else the failure's code); the sum of their prices is added to the money. Gives the failure's code, or 0.
	/// </summary>
	private static int Sell<T>(ServerAccount account, int[] ids, int emptyError, Func<int, T> find, Func<T, int> check, Func<T, int> price, out int total)
	{
		total = 0;
		if (ids == null || ids.Length == 0)
		{
			return emptyError;
		}
		foreach (int id in ids)
		{
			T thing = find(id);
			int error = check(thing);
			if (error != 0)
			{
				return error;
			}
			total += price(thing);
		}
		account.GameMoney += total;
		return 0;
	}

	private static ResponseData_Base SellChara(ServerCall call, RequestData_FormationSellChara request)
	{
		ServerAccount account = call.Account;
		int price;
		int error = Sell(account, request.cardIDArray, HttpResponseDefine.CODE_FAILED_CARD_ID_EMPTY, account.FindCard,
			card => (card == null) ? HttpResponseDefine.CODE_FAILED_CARD_DATA_NOTFOUND
				: card.protect ? HttpResponseDefine.CODE_FAILED_CARD_PROTECTED
				: InPlatoon(account, card.card_id, 0) ? HttpResponseDefine.CODE_FAILED_CARD_SELL_FORMEDCARD : 0,
			card => CHARA_SELL_PRICE * ServerCatalogue.FindChara(card.item_id).rarity, out price);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		account.Cards.RemoveAll(c => Array.IndexOf(request.cardIDArray, c.card_id) >= 0);
		ResponseData_FormationSellChara response = new ResponseData_FormationSellChara();
		response.cardIDArray = request.cardIDArray;
		response.sell_price = price;
		response.game_money = account.GameMoney;
		return response;
	}

	private static ResponseData_Base SellPanzer(ServerCall call, RequestData_FormationSellPanzer request)
	{
		ServerAccount account = call.Account;
		int price;
		int error = Sell(account, request.tankIDArray, HttpResponseDefine.CODE_FAILED_TANK_ID_EMPTY, account.FindTank,
			tank => (tank == null) ? HttpResponseDefine.CODE_FAILED_TANK_DATA_NOTFOUND
				: tank.protect ? HttpResponseDefine.CODE_FAILED_TANK_PROTECTED
				: InPlatoon(account, 0, tank.tank_id) ? HttpResponseDefine.CODE_FAILED_TANK_EQUIP_FORMEDTANK
				: account.Garages.Exists(g => g.tank_id == tank.tank_id) ? HttpResponseDefine.CODE_FAILED_TANK_REPAIRING : 0,
			tank => TANK_SELL_PRICE * ServerCatalogue.FindTank(tank.item_id).rarity, out price);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		account.Tanks.RemoveAll(t => Array.IndexOf(request.tankIDArray, t.tank_id) >= 0);
		account.Parts.ForEach(p => p.tank_id = Array.IndexOf(request.tankIDArray, p.tank_id) >= 0 ? 0 : p.tank_id);
		ResponseData_FormationSellPanzer response = new ResponseData_FormationSellPanzer();
		response.tankIDArray = request.tankIDArray;
		response.sell_price = price;
		response.game_money = account.GameMoney;
		return response;
	}

	/// <summary>
	/// パーツ売却: parts on no tank and not protected.
	/// </summary>
	private static ResponseData_Base SellParts(ServerCall call, RequestData_FormationSellParts request)
	{
		ServerAccount account = call.Account;
		int price;
		int error = Sell(account, request.partsIDArray, HttpResponseDefine.CODE_FAILED_TANK_PARTS_ID_EMPTY, account.FindPart,
			part => (part == null) ? HttpResponseDefine.CODE_FAILED_TANK_PARTS_DATA_NOTFOUND
				: part.protect ? HttpResponseDefine.CODE_FAILED_TANK_PARTS_PROTECTED
				: part.tank_id != 0 ? HttpResponseDefine.CODE_FAILED_TANK_SELL_FORMEDTANKPARTS : 0,
			part => PARTS_SELL_PRICE * ServerCatalogue.FindPartsModel(part.item_id).rarity, out price);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		account.Parts.RemoveAll(p => Array.IndexOf(request.partsIDArray, p.parts_id) >= 0);
		ResponseData_FormationSellParts response = new ResponseData_FormationSellParts();
		response.partsIDArray = request.partsIDArray;
		response.sell_price = price;
		response.game_money = account.GameMoney;
		return response;
	}

	/// <summary>
	/// パーツ装着: parts of the tank's model take the place of its parts of their kinds; the part
	/// taken off goes free, or onto the tank the new part came from (the two tanks swap).
	/// </summary>
	private static ResponseData_Base EquipParts(ServerCall call, RequestData_FormationEquipParts request)
	{
		ServerAccount account = call.Account;
		ServerAccount.Tank tank = account.FindTank(request.tank_id);
		if (tank == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_DATA_NOTFOUND);
		}
		foreach (int partsId in request.partsIDArray ?? new int[0])
		{
			ServerAccount.Part part = account.FindPart(partsId);
			if (part == null)
			{
				return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_PARTS_DATA_NOTFOUND);
			}
			if (ServerCatalogue.FindPartsModel(part.item_id).item_id != tank.item_id)
			{
				return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_DIFFERENT_MODEL);
			}
			if (part.tank_id == tank.tank_id)
			{
				return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_ALREADY_EQUIPED);
			}
		}
		foreach (int partsId in request.partsIDArray ?? new int[0])
		{
			ServerAccount.Part part = account.FindPart(partsId);
			ServerAccount.Part before = account.Parts.Find(p => p.tank_id == tank.tank_id && p.item_id == part.item_id);
			if (before != null)
			{
				before.tank_id = part.tank_id;
			}
			part.tank_id = tank.tank_id;
		}
		ResponseData_FormationEquipParts response = new ResponseData_FormationEquipParts();
		response.tank_id = request.tank_id;
		response.partsIDArray = request.partsIDArray ?? new int[0];
		return response;
	}

	/// <summary>
	/// パーツ脱着: the tank's parts go free; a tank in a platoon keeps them.
	/// </summary>
	private static ResponseData_Base RemoveParts(ServerCall call, RequestData_FormationRemoveParts request)
	{
		ServerAccount account = call.Account;
		if (account.FindTank(request.tank_id) == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_DATA_NOTFOUND);
		}
		if (InPlatoon(account, 0, request.tank_id))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_EQUIP_FORMEDTANK);
		}
		foreach (int partsId in request.partsIDArray ?? new int[0])
		{
			ServerAccount.Part part = account.FindPart(partsId);
			if (part == null || part.tank_id != request.tank_id)
			{
				return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_ALREADY_REMOVED);
			}
		}
		account.Parts.ForEach(p => p.tank_id = Array.IndexOf(request.partsIDArray ?? new int[0], p.parts_id) >= 0 ? 0 : p.tank_id);
		ResponseData_FormationRemoveParts response = new ResponseData_FormationRemoveParts();
		response.tank_id = request.tank_id;
		response.partsIDArray = request.partsIDArray ?? new int[0];
		return response;
	}

	private static ResponseData_Base RemovePartsAll(ServerCall call, RequestData_FormationRemovePartsAll request)
	{
		ServerAccount account = call.Account;
		if (account.FindTank(request.tank_id) == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_DATA_NOTFOUND);
		}
		if (InPlatoon(account, 0, request.tank_id))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_EQUIP_FORMEDTANK);
		}
		account.Parts.ForEach(p => p.tank_id = (p.tank_id == request.tank_id) ? 0 : p.tank_id);
		ResponseData_FormationRemovePartsAll response = new ResponseData_FormationRemovePartsAll();
		response.tank_id = request.tank_id;
		return response;
	}

	/// <summary>
	/// ガレージの鍵: one more repair slot, as shop/ExtendTankRepairSlot.
	/// </summary>
	private static ResponseData_Base BuyGarage(ServerCall call, RequestData_FormationBuyGarage request)
	{
		ServerAccount account = call.Account;
		int error = ShopRoutes.ExtendGarage(account);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		ResponseData_FormationBuyGarage response = new ResponseData_FormationBuyGarage();
		response.slot_no = account.RepairSlotMax;
		response.price = ShopRoutes.EXTEND_PRICE;
		return response;
	}

	/// <summary>
	/// 修理開始: a damaged tank goes into a free unlocked slot until REPAIR_SEC_PER_HP per missing hp have passed.
	/// </summary>
	private static ResponseData_Base RepairStart(ServerCall call, RequestData_FormationRepairStart request)
	{
		ServerAccount account = call.Account;
		ServerAccount.Tank tank = account.FindTank(request.tank_id);
		if (request.slot_no < 1 || request.slot_no > account.RepairSlotMax)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_NOTFOUND);
		}
		if (account.Garages.Exists(g => g.slot_no == request.slot_no))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_USED);
		}
		if (tank == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_TANK_NOTFOUND);
		}
		if (account.Garages.Exists(g => g.tank_id == tank.tank_id))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRING);
		}
		int missing = ServerCatalogue.FindTank(tank.item_id).hp - tank.hp_current;
		if (missing <= 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_NONEED);
		}
		ServerAccount.Garage garage = new ServerAccount.Garage { slot_no = request.slot_no, tank_id = tank.tank_id, complete = call.State.Now.AddSeconds(missing * REPAIR_SEC_PER_HP) };
		account.Garages.Add(garage);
		ResponseData_FormationRepairStart response = new ResponseData_FormationRepairStart();
		response.slot_no = garage.slot_no;
		response.tank_id = garage.tank_id;
		response.complete_date = garage.complete.ToString("yyyy/MM/dd HH:mm:ss");
		response.complete_sec = missing * REPAIR_SEC_PER_HP;
		return response;
	}

	/// <summary>
	/// 修理完了: once the time has passed, or at once for REPAIR_QUICK_PRICE stones (use_item).
	/// </summary>
	private static ResponseData_Base RepairComplete(ServerCall call, RequestData_FormationRepairComplete request)
	{
		ServerAccount account = call.Account;
		ServerAccount.Garage garage = account.Garages.Find(g => g.slot_no == request.slot_no);
		if (garage == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_NOTFOUND);
		}
		if (!request.use_item && garage.complete > call.State.Now)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_YET_FINISHED);
		}
		if (request.use_item && !account.PayStones(REPAIR_QUICK_PRICE))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
		}
		Repair(account, garage.tank_id);
		ResponseData_FormationRepairComplete response = new ResponseData_FormationRepairComplete();
		response.slot_no = request.slot_no;
		response.use_item = request.use_item;
		return response;
	}

	private static ResponseData_Base RepairQuick(ServerCall call, RequestData_FormationRepairQuick request)
	{
		ServerAccount account = call.Account;
		ServerAccount.Tank tank = account.FindTank(request.tank_id);
		if (tank == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_TANK_NOTFOUND);
		}
		if (tank.hp_current >= ServerCatalogue.FindTank(tank.item_id).hp)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIR_NONEED);
		}
		if (!account.PayStones(REPAIR_QUICK_PRICE))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
		}
		Repair(account, tank.tank_id);
		ResponseData_FormationRepairQuick response = new ResponseData_FormationRepairQuick();
		response.tank_id = tank.tank_id;
		return response;
	}

	private static void Repair(ServerAccount account, int tankId)
	{
		ServerAccount.Tank tank = account.FindTank(tankId);
		if (tank != null)
		{
			tank.hp_current = ServerCatalogue.FindTank(tank.item_id).hp;
		}
		account.Garages.RemoveAll(g => g.tank_id == tankId);
	}

	/// <summary>
	/// フレームショップ: every tank of the catalogue for game money.
	/// </summary>
	private static ResponseData_Base GetFrameShop(ServerCall call, RequestData_FormationGetFrameShop request)
	{
		ResponseData_FormationGetFrameShop response = new ResponseData_FormationGetFrameShop();
		response.goodsList = new FrameShopGoodsData[ServerCatalogue.Tanks.Length];
		for (int i = 0; i < ServerCatalogue.Tanks.Length; i++)
		{
			ServerCatalogue.TankMaster master = ServerCatalogue.Tanks[i];
			FrameShopGoodsData goods = new FrameShopGoodsData();
			goods.tank_shop_id = i + 1;
			goods.tank_item = new PanzerFrameData();
			FillFrame(goods.tank_item, master);
			goods.pay_item = ServerCatalogue.Item(ServerCatalogue.ITEM_GAME_MONEY, FRAME_PRICE * master.rarity);
			response.goodsList[i] = goods;
		}
		return response;
	}

	private static ResponseData_Base BuyFrame(ServerCall call, RequestData_FormationBuyFrame request)
	{
		ServerAccount account = call.Account;
		if (request.tank_shop_id < 1 || request.tank_shop_id > ServerCatalogue.Tanks.Length)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_BUY_SHOP_NOTFOUND);
		}
		if (account.Tanks.Count >= account.TankMax)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_INVENTORY_FULL);
		}
		ServerCatalogue.TankMaster master = ServerCatalogue.Tanks[request.tank_shop_id - 1];
		int price = FRAME_PRICE * master.rarity;
		ServerAccount.Part[] parts = Array.ConvertAll(ServerCatalogue.PartsCategories, category =>
			account.Parts.Find(p => p.tank_id == 0 && p.item_id == ServerCatalogue.PartsItemId(master.item_id, category)));
		if (account.GameMoney < price || Array.IndexOf(parts, null) >= 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_BUY_NOT_FULFILLED_CONDITION);
		}
		account.GameMoney -= price;
		ServerAccount.Tank tank = account.AddTank(master.item_id, false);
		Array.ForEach(parts, p => p.tank_id = tank.tank_id);
		ResponseData_FormationBuyFrame response = new ResponseData_FormationBuyFrame();
		response.panzer = Panzer(account, tank, call.State.Now);
		response.panzer.new_registered = true;
		return response;
	}

	private static ResponseData_Base SkillUpPreview(ServerCall call, RequestData_FormationSkillUpPreview request)
	{
		ResponseData_FormationSkillUpPreview response = new ResponseData_FormationSkillUpPreview();
		response.skill_exp = request.skill_exp;
		response.result = SkillLevel(request.skill_exp);
		response.description = string.Empty;
		return response;
	}

	/// <summary>
	/// スキル成長: the material cards (not in a platoon, not protected) give SKILL_EXP_PER_CARD each and are used up.
	/// </summary>
	private static ResponseData_Base SkillUp(ServerCall call, RequestData_FormationSkillUp request)
	{
		ServerAccount account = call.Account;
		ServerAccount.Card source = account.FindCard(request.srcCardID);
		if (source == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_BASE_NOTFOUND);
		}
		if (request.dstCardIDArray == null || request.dstCardIDArray.Length == 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_MATERIAL_NOTFOUND);
		}
		if (Array.IndexOf(request.dstCardIDArray, source.card_id) >= 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_BASE_EXISTS_IN_MATERIAL);
		}
		if (SkillLevel(source.skill_exp).level >= SKILL_LEVEL_MAX)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_SKILL_LEVEL_MAX);
		}
		int cost = SkillPowerUpCost(source) * request.dstCardIDArray.Length;
		if (account.GameMoney < cost)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_GMONEY_SHORTAGE);
		}
		foreach (int cardId in request.dstCardIDArray)
		{
			ServerAccount.Card card = account.FindCard(cardId);
			int error = (card == null) ? HttpResponseDefine.CODE_FAILED_CARD_PU_MATERIAL_NOTFOUND
				: card.protect ? HttpResponseDefine.CODE_FAILED_CARD_PROTECTED
				: InPlatoon(account, cardId, 0) ? HttpResponseDefine.CODE_FAILED_CARD_PU_FORMEDCARD : 0;
			if (error != 0)
			{
				return ServerCall.Fail(error);
			}
		}
		account.Cards.RemoveAll(c => Array.IndexOf(request.dstCardIDArray, c.card_id) >= 0);
		account.GameMoney -= cost;
		source.skill_exp = Math.Min(source.skill_exp + SKILL_EXP_PER_CARD * request.dstCardIDArray.Length, SKILL_LEVEL_EXP * (SKILL_LEVEL_MAX - 1));

		ResponseData_FormationSkillUp response = new ResponseData_FormationSkillUp();
		response.srcCardID = source.card_id;
		response.dstCardIDArray = request.dstCardIDArray;
		response.level_data = SkillLevel(source.skill_exp);
		response.skill_level = response.level_data.level;
		response.skill_exp = source.skill_exp;
		response.description = string.Empty;
		response.voice = new SceneVoiceData();
		return response;
	}

	/// <summary>
	/// 覚醒: a card of the same character is used up and the level cap rises.
	/// </summary>
	private static ResponseData_Base Awake(ServerCall call, RequestData_FormationAwake request)
	{
		ServerAccount account = call.Account;
		ServerAccount.Card source = account.FindCard(request.srcCardID);
		ServerAccount.Card material = account.FindCard(request.dstCardID);
		if (source == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_BASE_NOTFOUND);
		}
		if (source.awaken_step >= AWAKEN_STEP_MAX)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_AWAKEN_STEP_MAX);
		}
		if (material == null || material == source || material.item_id != source.item_id || material.protect || InPlatoon(account, material.card_id, 0))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_PU_AWAKEN_MATERIAL_INVALID);
		}
		ResponseData_FormationAwake response = new ResponseData_FormationAwake();
		response.level_max = CHARA_LEVEL_MAX + 10 * source.awaken_step;
		account.Cards.Remove(material);
		source.awaken_step++;
		response.srcCardID = source.card_id;
		response.dstCardID = request.dstCardID;
		response.resultChara = Chara(account, source);
		response.awaken_step = source.awaken_step;
		response.voice = new SceneVoiceData();
		return response;
	}

	private static ResponseData_Base ProtectChara(ServerCall call, ProtectRequest request)
	{
		ServerAccount.Card card = call.Account.FindCard(request.card_id);
		if (card == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_DATA_NOTFOUND);
		}
		card.protect = request.protect;
		ResponseData_FormationProtectChara response = new ResponseData_FormationProtectChara();
		response.card_id = card.card_id;
		return response;
	}

	private static ResponseData_Base ProtectPanzer(ServerCall call, ProtectRequest request)
	{
		ServerAccount.Tank tank = call.Account.FindTank(request.tank_id);
		if (tank == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_DATA_NOTFOUND);
		}
		tank.protect = request.protect;
		ResponseData_FormationProtectPanzer response = new ResponseData_FormationProtectPanzer();
		response.tank_id = tank.tank_id;
		return response;
	}

	private static ResponseData_Base ProtectParts(ServerCall call, ProtectRequest request)
	{
		ServerAccount.Part part = call.Account.FindPart(request.parts_id);
		if (part == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_PARTS_DATA_NOTFOUND);
		}
		part.protect = request.protect;
		ResponseData_FormationProtectParts response = new ResponseData_FormationProtectParts();
		response.parts_id = part.parts_id;
		return response;
	}

	private static ResponseData_Base GetAlbumCharaList(ServerCall call, RequestData_FormationGetAlbumCharaList request)
	{
		ResponseData_FormationGetAlbumCharaList response = new ResponseData_FormationGetAlbumCharaList();
		response.chara_list = Album(call.Account);
		response.chara_num_all = response.chara_list.Length;
		response.chara_num = Array.FindAll(response.chara_list, c => c.registered).Length;
		return response;
	}

	private static ResponseData_Base GetAlbumChara(ServerCall call, RequestData_FormationGetAlbumChara request)
	{
		AlbumCharaData chara = Array.Find(Album(call.Account), c => c.character_id == request.character_id);
		if (chara == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_MASTER_NOTFOUND);
		}
		ResponseData_FormationGetAlbumChara response = new ResponseData_FormationGetAlbumChara();
		response.chara_list = new AlbumCharaData[] { chara };
		return response;
	}

	//----------------------------------------------------------------
	/// <summary>
	/// A card (cardId) or tank (tankId) is in one of the account's platoons.
	/// </summary>
	public static bool InPlatoon(ServerAccount account, int cardId, int tankId)
	{
		return account.Platoons.Exists(p => p.teams.Exists(t => (tankId != 0 && t.tank_id == tankId) || (cardId != 0 && Array.IndexOf(t.card_ids, cardId) >= 0)));
	}

	public static LevelData SkillLevel(int skillExp)
	{
		LevelData data = new LevelData();
		data.level = Math.Min(SKILL_LEVEL_MAX, 1 + skillExp / SKILL_LEVEL_EXP);
		data.exp_from = SKILL_LEVEL_EXP * (data.level - 1);
		data.exp_to = SKILL_LEVEL_EXP * data.level;
		return data;
	}

	public static PlatoonServerData[] Platoons(ServerAccount account)
	{
		return account.Platoons.ConvertAll(p => Platoon(p)).ToArray();
	}

	public static PlatoonServerData Platoon(ServerAccount.Platoon platoon)
	{
		PlatoonServerData data = new PlatoonServerData();
		data.platoon_no = platoon.platoon_no;
		data.pvp_ai_type = platoon.pvp_ai_type;
		data.team = new TeamServerData[platoon.teams.Count];
		for (int i = 0; i < platoon.teams.Count; i++)
		{
			ServerAccount.Team team = platoon.teams[i];
			data.leader_team_no = team.is_leader ? team.team_no : data.leader_team_no;
			data.flag_team_no = team.is_flag ? team.team_no : data.flag_team_no;
			List<TeamCharaServerData> crew = new List<TeamCharaServerData>();
			for (int seat = 0; seat < team.card_ids.Length; seat++)
			{
				if (team.card_ids[seat] != 0)
				{
					crew.Add(new TeamCharaServerData { card_id = team.card_ids[seat], seat_type = seat + 1 });
				}
			}
			data.team[i] = new TeamServerData { team_no = team.team_no, tank_id = team.tank_id, crew = crew.ToArray() };
		}
		return data;
	}

	public static CharaData[] Charas(ServerAccount account)
	{
		return account.Cards.ConvertAll(c => Chara(account, c)).ToArray();
	}

	public static CharaData Chara(ServerAccount account, ServerAccount.Card card)
	{
		ServerCatalogue.CharaMaster master = ServerCatalogue.FindChara(card.item_id);
		CharaData data = new CharaData();
		FillAlbum(data, master, true);
		data.card_id = card.card_id;
		data.level = card.level;
		data.level_real = card.level;
		data.level_max = CHARA_LEVEL_MAX + 10 * card.awaken_step;
		data.exp_from = ServerAccount.ExpFrom(card.level);
		data.exp = data.exp_from;
		data.exp_to = ServerAccount.ExpFrom(card.level + 1);
		LevelData skill = SkillLevel(card.skill_exp);
		data.team_skill_level = skill.level;
		data.team_skill_exp = card.skill_exp;
		data.team_skill_exp_from = skill.exp_from;
		data.team_skill_exp_to = skill.exp_to;
		data.provide_skill_exp = SKILL_EXP_PER_CARD;
		data.skill_powerup_cost = SkillPowerUpCost(card);
		data.team_skill = new SkillData { skill_id = master.item_id, name = master.skill, description = string.Empty, level = skill.level, max_level = SKILL_LEVEL_MAX };
		data.attack = master.attack;
		data.evade = master.evade;
		data.hit = master.hit;
		data.defense = master.defense;
		data.load_speed = master.load_speed;
		data.awaken_step = card.awaken_step;
		data.awaken_step_max = AWAKEN_STEP_MAX;
		data.awaken_level_max = CHARA_LEVEL_MAX + 10 * AWAKEN_STEP_MAX;
		data.sell_price = CHARA_SELL_PRICE * master.rarity;
		data.protect = card.protect;
		data.affiliationPlatoon = InPlatoon(account, card.card_id, 0);
		return data;
	}

	public static PanzerData[] Panzers(ServerAccount account, DateTime now)
	{
		return account.Tanks.ConvertAll(t => Panzer(account, t, now)).ToArray();
	}

	public static PanzerData Panzer(ServerAccount account, ServerAccount.Tank tank, DateTime now)
	{
		ServerCatalogue.TankMaster master = ServerCatalogue.FindTank(tank.item_id);
		PanzerData data = new PanzerData();
		FillFrame(data, master);
		data.tank_id = tank.tank_id;
		data.hp_current = tank.hp_current;
		data.hp_max = master.hp;
		data.attack = master.attack;
		data.defense = master.defense;
		data.hit = master.hit;
		data.evade = master.evade;
		data.load_speed = master.load_speed;
		data.protect = tank.protect;
		data.sell_price = TANK_SELL_PRICE * master.rarity;
		ServerAccount.Part[] parts = Array.ConvertAll(ServerCatalogue.PartsCategories, category =>
			account.Parts.Find(p => p.tank_id == tank.tank_id && p.item_id == ServerCatalogue.PartsItemId(tank.item_id, category)));
		data.parts_id_weapon = (parts[0] == null) ? 0 : parts[0].parts_id;
		data.parts_id_armor = (parts[1] == null) ? 0 : parts[1].parts_id;
		data.parts_id_drive = (parts[2] == null) ? 0 : parts[2].parts_id;
		ServerAccount.Garage garage = account.Garages.Find(g => g.tank_id == tank.tank_id);
		data.in_warehouse = garage != null;
		data.repair_time = (garage == null) ? 0 : Math.Max(0, (int)(garage.complete - now).TotalSeconds);
		data.repair_expected_time = (master.hp - tank.hp_current) * REPAIR_SEC_PER_HP;
		data.affiliationPlatoon = InPlatoon(account, 0, tank.tank_id);
		return data;
	}

	/// <summary>
	/// A part as the client reads it: the stats of its model's kind (weapon: attack, hit, loading and
	/// range; armor: defense; drive: evade, movement and turning).
	/// </summary>
	public static PanzerPartsData Part(ServerAccount.Part part)
	{
		ServerCatalogue.TankMaster master = ServerCatalogue.FindPartsModel(part.item_id);
		ItemCategory category = (ItemCategory)(part.item_id / 1000);
		PanzerPartsData data = new PanzerPartsData(part.parts_id);
		data.item_id = part.item_id;
		data.category = (int)category;
		data.rarity = master.rarity;
		data.name = master.name + ServerCatalogue.PartsNames[Array.IndexOf(ServerCatalogue.PartsCategories, category)];
		data.short_name = master.short_name + ServerCatalogue.PartsNames[Array.IndexOf(ServerCatalogue.PartsCategories, category)];
		data.num = 1;
		data.resource = master.resource;
		data.resource_type = string.Empty;
		data.model_id = master.item_id;
		data.model_resource = master.resource;
		data.classification = master.classification;
		data.attack_range = string.Empty;
		switch (category)
		{
			case ItemCategory.ePartsWeapon:
				data.attack = master.attack;
				data.hit = master.hit;
				data.load_speed = master.load_speed;
				data.attack_range_id = master.item_id;
				data.attack_range = master.attack_range;
				break;
			case ItemCategory.ePartsArmor:
				data.defense = master.defense;
				break;
			case ItemCategory.ePartsDrive:
				data.evade = master.evade;
				data.moving_force = master.moving_force;
				data.turn_speed = master.turn_speed;
				break;
		}
		data.sell_price = PARTS_SELL_PRICE * master.rarity;
		data.protect = part.protect;
		data.equip_tank_id = part.tank_id;
		return data;
	}

	private static int SkillPowerUpCost(ServerAccount.Card card)
	{
		return SKILL_POWERUP_COST * ServerCatalogue.FindChara(card.item_id).rarity;
	}

	private static void FillFrame(PanzerFrameData data, ServerCatalogue.TankMaster master)
	{
		ServerCatalogue.CopyItem(ServerCatalogue.Item(master.item_id, 1), data);
		data.model_id = master.item_id;
		data.model_resource = master.resource;
		data.classification = master.classification;
		data.cost = master.rarity;
		data.hp = master.hp;
		data.name_model = master.name;
		data.short_name_model = master.short_name;
		data.made_in = string.Empty;
		data.sell_price = TANK_SELL_PRICE * master.rarity;
		data.crew = new SeatData[ServerCatalogue.SeatNames.Length - 1];
		for (int i = 1; i < ServerCatalogue.SeatNames.Length; i++)
		{
			data.crew[i - 1] = new SeatData { position_no = i, position_name = ServerCatalogue.SeatNames[i], indispensable = (i == 1) };
		}
	}

	/// <summary>
	/// Every character of the catalogue; registered when the account has one.
	/// </summary>
	public static AlbumCharaData[] Album(ServerAccount account)
	{
		return Array.ConvertAll(ServerCatalogue.Charas, master =>
		{
			AlbumCharaData data = new AlbumCharaData();
			FillAlbum(data, master, account.Cards.Exists(c => c.item_id == master.item_id));
			return data;
		});
	}

	private static void FillAlbum(AlbumCharaData data, ServerCatalogue.CharaMaster master, bool registered)
	{
		ServerCatalogue.CopyItem(ServerCatalogue.Item(master.item_id, 1), data);
		data.character_id = master.item_id;
		data.level = 1;
		data.voice_resource = string.Empty;
		data.registered = registered;
		data.school_id = master.school_id;
		data.school_name = ServerCatalogue.SchoolNames[master.school_id];
		data.blood_type = string.Empty;
		data.home_city = string.Empty;
		data.favorite_tank = string.Empty;
		data.expert_name = string.Empty;
		data.expert_resource = string.Empty;
		data.expert_resource_type = string.Empty;
	}

	/// <summary>
	/// The garage slots: the unlocked ones (with their repairs), then the next one for sale and the rest locked.
	/// </summary>
	public static GarageData[] Garages(ServerState state, ServerAccount account)
	{
		GarageData[] slots = new GarageData[ShopRoutes.REPAIR_SLOT_MAX];
		for (int no = 1; no <= slots.Length; no++)
		{
			ServerAccount.Garage garage = account.Garages.Find(g => g.slot_no == no);
			GarageData data = new GarageData();
			data.slot_no = no;
			data.locked = no > account.RepairSlotMax;
			data.sale = no == account.RepairSlotMax + 1;
			data.price = ShopRoutes.EXTEND_PRICE;
			data.complete_date = string.Empty;
			if (garage != null)
			{
				data.tank_id = garage.tank_id;
				data.complete_date = garage.complete.ToString("yyyy/MM/dd HH:mm:ss");
				data.complete_sec = Math.Max(0, (int)(garage.complete - state.Now).TotalSeconds);
			}
			slots[no - 1] = data;
		}
		return slots;
	}
}
