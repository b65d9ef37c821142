// Part of the stand-in for the game's server: the platoon selection (common/), gacha and shop
// routes. Stones spent here are the free ones the account was given: nothing here sells paid
// stones (a purchase stays unpaid).
using System;
using System.Collections.Generic;
using LantaTec;

public static class ShopRoutes
{
	/// <summary>保管枠拡張1回のストーンと増える枠、拡張できる回数.</summary>
	public const int EXTEND_PRICE = 10;
	public const int CARD_EXTEND_SLOTS = 5;
	public const int CARD_EXTEND_MAX = 10;
	/// <summary>ガレージ (修理枠) の上限.</summary>
	public const int REPAIR_SLOT_MAX = 5;

	public static void Register(GameServer server)
	{
		server.Add<RequestData_CommonPlatoonSelect>(HttpRequestDefine.COMMON_PLATOON_SELECT, true, PlatoonSelect);
		server.Add<RequestData_GachaInit>(HttpRequestDefine.GACHA_INIT, true, GachaInit);
		// the client sends these two without request data
		server.Add<RequestData_Base>(HttpRequestDefine.SHOP_EXTEND_CHARA_INVENTORY, true, ExtendCharaInventory);
		server.Add<RequestData_ShopExtendTankRepairSlot>(HttpRequestDefine.SHOP_EXTEND_TANK_REPAIR_SLOT, true, ExtendTankRepairSlot);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 出撃小隊とフレンド用小隊の設定: both must be platoons of the account, the sortie one with a team.
	/// </summary>
	private static ResponseData_Base PlatoonSelect(ServerCall call, RequestData_CommonPlatoonSelect request)
	{
		if (request.setting == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_SELECT_PLATOONNO_INVALID);
		}
		ServerAccount.Platoon select = call.Account.FindPlatoon(request.setting.select_platoon_no);
		if (select == null || select.teams.Count == 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_SELECT_PLATOONNO_INVALID);
		}
		if (call.Account.FindPlatoon(request.setting.friend_platoon_no) == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_FORMATION_FRIEND_PLATOONNO_INVALID);
		}
		call.Account.Setting.select_platoon_no = request.setting.select_platoon_no;
		call.Account.Setting.friend_platoon_no = request.setting.friend_platoon_no;
		return new ResponseData_CommonPlatoonSelect();
	}

	/// <summary>
	/// ガチャのページ: each button with what the account has of its currency; the available one is
	/// the first it can pay for (else the first).
	/// </summary>
	private static ResponseData_Base GachaInit(ServerCall call, RequestData_GachaInit request)
	{
		ServerAccount account = call.Account;
		List<GachaData> pages = new List<GachaData>();
		foreach (ServerCatalogue.GachaPage page in ServerCatalogue.Gachas)
		{
			GachaData.Gacha gacha = new GachaData.Gacha();
			gacha.gacha_id = page.gacha_id;
			gacha.gacha_name = page.name;
			gacha.button = new GachaData.Gacha.GachaButton[page.buttons.Length];
			for (int i = 0; i < page.buttons.Length; i++)
			{
				ServerCatalogue.GachaButton source = page.buttons[i];
				GachaData.Gacha.GachaButton button = new GachaData.Gacha.GachaButton();
				button.button_id = source.button_id;
				button.button_text = source.text;
				button.special_text = string.Empty;
				button.confirm_text = source.price + "個使って" + source.play_count + "回引きますか？";
				button.item = ServerCatalogue.Item(source.item_id, source.price);
				button.num = source.price;
				button.possession_count = account.Count(source.item_id);
				button.play_count = source.play_count;
				button.play_count_min = source.play_count;
				button.play_count_max = source.play_count;
				gacha.button[i] = button;
				if (gacha.available_button == null && button.possession_count >= button.num)
				{
					gacha.available_button = button;
				}
			}
			if (gacha.available_button == null)
			{
				gacha.available_button = gacha.button[0];
			}

			GachaData data = new GachaData();
			data.gacha_group_id = page.gacha_group_id;
			data.gacha_group_name = page.name;
			data.category = page.category;
			data.start_date = 0;
			data.end_date = 0;
			data.poster = new string[] { "gacha_poster_" + page.gacha_group_id };
			data.gacha = new GachaData.Gacha[] { gacha };
			pages.Add(data);
		}

		ResponseData_GachaInit response = new ResponseData_GachaInit();
		response.gachaList = pages.ToArray();
		response.card_manage = new CardManageData();
		response.card_manage.card_num = account.Cards.Count;
		response.card_manage.card_num_max = account.CardMax;
		response.tank_manage = new TankManageData();
		response.tank_manage.tank_num = account.Tanks.Count;
		response.tank_manage.tank_num_max = account.TankMax;
		response.tank_manage.parts_num = 0;
		response.tank_manage.parts_num_max = account.PartsMax;
		return response;
	}

	/// <summary>
	/// キャラ保管枠拡張.
	/// </summary>
	private static ResponseData_Base ExtendCharaInventory(ServerCall call, RequestData_Base request)
	{
		ServerAccount account = call.Account;
		if (account.CardExtendCount >= CARD_EXTEND_MAX)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_EXTEND_LIMIT);
		}
		if (!account.PayStones(EXTEND_PRICE))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
		}
		ResponseData_ShopExtendCharaInventory response = new ResponseData_ShopExtendCharaInventory();
		response.card_num_max_before = account.CardMax;
		account.CardMax += CARD_EXTEND_SLOTS;
		account.CardExtendCount++;
		response.card_num_max_after = account.CardMax;
		response.vmoney_data = account.ToVMoney();
		return response;
	}

	/// <summary>
	/// ガレージ追加.
	/// </summary>
	private static ResponseData_Base ExtendTankRepairSlot(ServerCall call, RequestData_ShopExtendTankRepairSlot request)
	{
		ServerAccount account = call.Account;
		if (account.RepairSlotMax >= REPAIR_SLOT_MAX)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_MAX);
		}
		if (!account.PayStones(EXTEND_PRICE))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE);
		}
		account.RepairSlotMax++;
		account.RepairExtendCount++;
		ResponseData_ShopExtendTankRepairSlot response = new ResponseData_ShopExtendTankRepairSlot();
		response.tank_repair_num_max = account.RepairSlotMax;
		response.tank_repair_extend_vmoney_value = EXTEND_PRICE;
		response.vmoney_data = account.ToVMoney();
		return response;
	}
}
