// Part of the stand-in for the game's server: the platoon selection (common/), gacha and shop
// routes. Paid stones come only from a purchase whose receipt the billing stand-in that issued it
// verifies (payment/VerifyReceipt); that store answers unpaid unless a test's own call says otherwise.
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
	/// <summary>戦車・パーツ保管枠拡張1回で増える枠と拡張できる回数.</summary>
	public const int TANK_EXTEND_SLOTS = 5;
	public const int TANK_EXTEND_MAX = 10;

	public static void Register(GameServer server)
	{
		server.Add<RequestData_CommonPlatoonSelect>(HttpRequestDefine.COMMON_PLATOON_SELECT, true, PlatoonSelect);
		server.Add<RequestData_GachaInit>(HttpRequestDefine.GACHA_INIT, true, GachaInit);
		// the client sends these two without request data
		server.Add<RequestData_Base>(HttpRequestDefine.SHOP_EXTEND_CHARA_INVENTORY, true, ExtendCharaInventory);
		server.Add<RequestData_ShopExtendTankRepairSlot>(HttpRequestDefine.SHOP_EXTEND_TANK_REPAIR_SLOT, true, ExtendTankRepairSlot);
		server.Add<RequestData_GachaPlay>(HttpRequestDefine.GACHA_PLAY, true, GachaPlay);
		server.Add<RequestData_ShopInit>(HttpRequestDefine.SHOP_INIT, true, ShopInit);
		server.Add<RequestData_ShopList>(HttpRequestDefine.SHOP_LIST, true, ShopList);
		server.Add<RequestData_ShopUserRecoverStamina>(HttpRequestDefine.SHOP_USER_RECOVER_STAMINA, true, UserRecoverStamina);
		server.Add<RequestData_ShopExtendTankInventory>(HttpRequestDefine.SHOP_EXTEND_TANK_INVENTORY, true, ExtendTankInventory);
		server.Add<RequestData_ShopExtendTankPartsInventory>(HttpRequestDefine.SHOP_EXTEND_PARTS_INVENTORY, true, ExtendTankPartsInventory);
		server.Add<RequestData_BuyStone>(HttpRequestDefine.SHOP_BUY_STONE, true, BuyStone);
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
	/// ガチャのページ: a page of each gacha_group_id, its gachas in order (gacha[0] one draw,
	/// gacha[1] ten draws). Each button tells what the account has of its currency; the available
	/// one is the first it can pay for, else the last. Reaching the gacha finishes the forced tutorial's
	/// My page step (1040), which the client has no finish of its own for.
	/// </summary>
	private static ResponseData_Base GachaInit(ServerCall call, RequestData_GachaInit request)
	{
		ServerAccount account = call.Account;
		account.SetTutorial(TutorialType.FORCED_MYPAGE);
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
				button.item = ServerCatalogue.Item(source.item_id, source.price);
				button.confirm_text = button.item.name + "を" + source.price + "個使って" + page.draws + "回引きますか？";
				button.num = source.price;
				button.possession_count = Owned(account, source.item_id);
				button.play_count = PlayCount(account, source);
				button.play_count_min = 1;
				button.play_count_max = source.play_count;
				gacha.button[i] = button;
				if (gacha.available_button == null && button.possession_count >= button.num)
				{
					gacha.available_button = button;
				}
			}
			if (gacha.available_button == null)
			{
				gacha.available_button = gacha.button[gacha.button.Length - 1];
			}

			GachaData data = pages.Count > 0 ? pages[pages.Count - 1] : null;
			if (data == null || data.gacha_group_id != page.gacha_group_id)
			{
				data = new GachaData();
				data.gacha_group_id = page.gacha_group_id;
				data.gacha_group_name = page.name;
				data.category = page.category;
				data.start_date = 0;
				data.end_date = 0;
				data.poster = new string[] { "gacha_poster_" + page.gacha_group_id };
				data.gacha = new GachaData.Gacha[0];
				pages.Add(data);
			}
			Array.Resize(ref data.gacha, data.gacha.Length + 1);
			data.gacha[data.gacha.Length - 1] = gacha;
		}

		ResponseData_GachaInit response = new ResponseData_GachaInit();
		response.gachaList = pages.ToArray();
		response.card_manage = new CardManageData();
		response.card_manage.card_num = account.Cards.Count;
		response.card_manage.card_num_max = account.CardMax;
		response.tank_manage = new TankManageData();
		response.tank_manage.tank_num = account.Tanks.Count;
		response.tank_manage.tank_num_max = account.TankMax;
		response.tank_manage.parts_num = account.Parts.Count;
		response.tank_manage.parts_num_max = account.PartsMax;
		return response;
	}

	/// <summary>
	/// What the account has of a currency (stones: free and paid together, as the client counts them).
	/// </summary>
	private static int Owned(ServerAccount account, int itemId)
	{
		if (itemId == ServerCatalogue.ITEM_FREE_STONE || itemId == ServerCatalogue.ITEM_CHARGE_STONE)
		{
			return account.Stones;
		}
		return account.Count(itemId);
	}

	/// <summary>
	/// The plays of one press, as the client counts them: with stones, as many as the account can
	/// pay for up to the button's plays; with another currency, the button's plays.
	/// </summary>
	private static int PlayCount(ServerAccount account, ServerCatalogue.GachaButton button)
	{
		if (button.item_id == ServerCatalogue.ITEM_FREE_STONE || button.item_id == ServerCatalogue.ITEM_CHARGE_STONE)
		{
			return Math.Min(account.Stones / button.price, button.play_count);
		}
		return button.play_count;
	}

	/// <summary>
	/// 拡張 (保管枠・ガレージ): unless at its limit, the stones are paid and the slots added, and the
	/// extension counted. Gives the failure's code, or 0.
	/// </summary>
	private static int Extend(ServerAccount account, bool atLimit, int limitError, ref int max, int slots, ref int count)
	{
		if (atLimit)
		{
			return limitError;
		}
		if (!account.PayStones(EXTEND_PRICE))
		{
			return HttpResponseDefine.CODE_FAILED_VMONEY_SHORTAGE;
		}
		max += slots;
		count++;
		return 0;
	}

	/// <summary>
	/// ガレージ (修理枠) を一つ増やす: shop/ExtendTankRepairSlot and formation/BuyGarage.
	/// </summary>
	public static int ExtendGarage(ServerAccount account)
	{
		return Extend(account, account.RepairSlotMax >= REPAIR_SLOT_MAX, HttpResponseDefine.CODE_FAILED_TANK_REPAIRSLOT_MAX, ref account.RepairSlotMax, 1, ref account.RepairExtendCount);
	}

	/// <summary>
	/// キャラ保管枠拡張.
	/// </summary>
	private static ResponseData_Base ExtendCharaInventory(ServerCall call, RequestData_Base request)
	{
		ServerAccount account = call.Account;
		ResponseData_ShopExtendCharaInventory response = new ResponseData_ShopExtendCharaInventory();
		response.card_num_max_before = account.CardMax;
		int error = Extend(account, account.CardExtendCount >= CARD_EXTEND_MAX, HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_EXTEND_LIMIT, ref account.CardMax, CARD_EXTEND_SLOTS, ref account.CardExtendCount);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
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
		int error = ExtendGarage(account);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		ResponseData_ShopExtendTankRepairSlot response = new ResponseData_ShopExtendTankRepairSlot();
		response.tank_repair_num_max = account.RepairSlotMax;
		response.tank_repair_extend_vmoney_value = EXTEND_PRICE;
		response.vmoney_data = account.ToVMoney();
		return response;
	}

	/// <summary>
	/// ガチャ: play_count plays of the gacha (the count the client works out from what the account
	/// has; any other is refused), each paying the button's price in its currency and drawing the
	/// gacha's prizes from the catalogue (characters, or tanks on the tank page) with the state's random.
	/// </summary>
	private static ResponseData_Base GachaPlay(ServerCall call, RequestData_GachaPlay request)
	{
		ServerAccount account = call.Account;
		ServerCatalogue.GachaPage page = Array.Find(ServerCatalogue.Gachas, g => g.gacha_group_id == request.gacha_group_id && g.gacha_id == request.gacha_id);
		if (page == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_GACHA_MASTER_NOTFOUND);
		}
		ServerCatalogue.GachaButton button = Array.Find(page.buttons, b => b.button_id == request.button_id);
		if (button == null)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_GACHA_BUTTON_NOTFOUND);
		}
		if (request.play_count != PlayCount(account, button))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_GACHA_PLAYCOUNT_INVALID);
		}
		int count = request.play_count * page.draws;
		bool tanks = page.category == EGachaCategory.ePanzer;
		if (tanks ? account.Tanks.Count + count > account.TankMax : account.Cards.Count + count > account.CardMax)
		{
			return ServerCall.Fail(tanks ? HttpResponseDefine.CODE_FAILED_TANK_INVENTORY_FULL : HttpResponseDefine.CODE_FAILED_CARD_INVENTORY_FULL);
		}
		if (request.play_count < 1 || !Pay(account, button.item_id, button.price * request.play_count))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_GACHA_PAYITEM_SHORTAGE);
		}
		Random random = call.State.Random;
		LantaTec.GachaResultData[] prizes = new LantaTec.GachaResultData[count];
		for (int i = 0; i < prizes.Length; i++)
		{
			prizes[i] = new LantaTec.GachaResultData();
			if (tanks)
			{
				prizes[i].tank = FormationRoutes.Panzer(account, account.AddTank(ServerCatalogue.Tanks[random.Next(ServerCatalogue.Tanks.Length)].item_id), call.State.Now);
				prizes[i].tank.new_registered = true;
			}
			else
			{
				int itemId = ServerCatalogue.Charas[random.Next(ServerCatalogue.Charas.Length)].item_id;
				bool known = account.Cards.Exists(c => c.item_id == itemId);
				prizes[i].card = FormationRoutes.Chara(account, account.AddCard(itemId));
				prizes[i].card.new_registered = !known;
			}
		}
		if (request.tutorial_type > 0)
		{
			account.SetTutorial(request.tutorial_type);
		}
		ResponseData_GachaPlay response = new ResponseData_GachaPlay();
		response.prizeArray = prizes;
		response.bonusArray = new LantaTec.GachaResultData[0];
		response.voice = new LantaTec.GachaMovie.GachaMovieWordData();
		return response;
	}

	/// <summary>
	/// Pays price of an item (stones: the free ones first). False (and nothing paid) when short.
	/// </summary>
	private static bool Pay(ServerAccount account, int itemId, int price)
	{
		if (itemId == ServerCatalogue.ITEM_FREE_STONE || itemId == ServerCatalogue.ITEM_CHARGE_STONE)
		{
			return account.PayStones(price);
		}
		if (account.Count(itemId) < price)
		{
			return false;
		}
		if (itemId == ServerCatalogue.ITEM_GAME_MONEY)
		{
			account.GameMoney -= price;
		}
		else if (itemId == ServerCatalogue.ITEM_FRIEND_POINT)
		{
			account.FriendPoint -= price;
		}
		else
		{
			account.Items[itemId] -= price;
		}
		return true;
	}

	private static ResponseData_Base ShopInit(ServerCall call, RequestData_ShopInit request)
	{
		ServerAccount account = call.Account;
		ResponseData_ShopInit response = new ResponseData_ShopInit();
		response.user_data = account.ToUserParam(call.State.Now);
		response.vmoney_data = account.ToVMoney();
		response.card_manage = new ShopCardManageData();
		response.card_manage.card_num = account.Cards.Count;
		response.card_manage.card_num_max = account.CardMax;
		response.tank_manage = new ShopTankManageData();
		response.tank_manage.tank_num = account.Tanks.Count;
		response.tank_manage.tank_num_max = account.TankMax;
		response.tank_manage.parts_num = account.Parts.Count;
		response.tank_manage.parts_num_max = account.PartsMax;
		response.tank_repair_num_max = account.RepairSlotMax;
		response.stamina_vmoney_value = QuestRoutes.STAMINA_PRICE;
		response.card_extend_vmoney_value = EXTEND_PRICE;
		response.tank_extend_vmoney_value = EXTEND_PRICE;
		response.tank_parts_extend_vmoney_value = EXTEND_PRICE;
		response.tank_repair_extend_vmoney_value = EXTEND_PRICE;
		// the client reads *_extend_max as the most slots the extensions lead to, *_extend_num as
		// the slots one extension adds
		response.card_extend_max = account.CardMax + CARD_EXTEND_SLOTS * (CARD_EXTEND_MAX - account.CardExtendCount);
		response.tank_extend_max = account.TankMax + TANK_EXTEND_SLOTS * (TANK_EXTEND_MAX - account.TankExtendCount);
		response.tank_parts_extend_max = account.PartsMax + TANK_EXTEND_SLOTS * (TANK_EXTEND_MAX - account.PartsExtendCount);
		response.tank_repair_extend_max = REPAIR_SLOT_MAX;
		response.card_extend_num = CARD_EXTEND_SLOTS;
		response.tank_extend_num = TANK_EXTEND_SLOTS;
		response.tank_parts_extend_num = TANK_EXTEND_SLOTS;
		response.voice = new SceneVoiceData();
		return response;
	}

	/// <summary>
	/// The stones the account has and the store products (named after the stone item).
	/// </summary>
	private static ResponseData_Base ShopList(ServerCall call, RequestData_ShopList request)
	{
		ResponseData_ShopList response = new ResponseData_ShopList();
		response.vmoney_data = call.Account.ToVMoney();
		string stone = ServerCatalogue.Item(ServerCatalogue.ITEM_CHARGE_STONE, 1).name;
		response.productList = new ShopStoneProduct[ServerCatalogue.Products.Length];
		response.itemList = new ShopStoneItem[ServerCatalogue.Products.Length];
		for (int i = 0; i < ServerCatalogue.Products.Length; i++)
		{
			ServerCatalogue.Product product = ServerCatalogue.Products[i];
			response.productList[i] = new ShopStoneProduct { shop_goods_id = i + 1, product_id = product.product_id, name = stone + "×" + product.stones, price = product.stones };
			response.itemList[i] = new ShopStoneItem { shop_goods_id = i + 1 };
		}
		return response;
	}

	private static ResponseData_Base UserRecoverStamina(ServerCall call, RequestData_ShopUserRecoverStamina request)
	{
		ResponseData_ShopUserRecoverStamina response = new ResponseData_ShopUserRecoverStamina();
		response.stamina_before = call.Account.ToUserParam(call.State.Now).stamina;
		int error = QuestRoutes.Recover(call.State, call.Account);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		response.stamina_after = call.Account.Stamina;
		response.vmoney_data = call.Account.ToVMoney();
		return response;
	}

	private static ResponseData_Base ExtendTankInventory(ServerCall call, RequestData_ShopExtendTankInventory request)
	{
		ServerAccount account = call.Account;
		ResponseData_ShopExtendTankInventory response = new ResponseData_ShopExtendTankInventory();
		response.tank_num_max_before = account.TankMax;
		int error = Extend(account, account.TankExtendCount >= TANK_EXTEND_MAX, HttpResponseDefine.CODE_FAILED_TANK_INVENTORY_EXTEND_LIMIT, ref account.TankMax, TANK_EXTEND_SLOTS, ref account.TankExtendCount);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		response.tank_num_max_after = account.TankMax;
		response.vmoney_data = account.ToVMoney();
		return response;
	}

	private static ResponseData_Base ExtendTankPartsInventory(ServerCall call, RequestData_ShopExtendTankPartsInventory request)
	{
		ServerAccount account = call.Account;
		ResponseData_ShopExtendTankPartsInventory response = new ResponseData_ShopExtendTankPartsInventory();
		response.parts_num_max_before = account.PartsMax;
		int error = Extend(account, account.PartsExtendCount >= TANK_EXTEND_MAX, HttpResponseDefine.CODE_FAILED_TANK_PARTS_INVENTORY_EXTEND_LIMIT, ref account.PartsMax, TANK_EXTEND_SLOTS, ref account.PartsExtendCount);
		if (error != 0)
		{
			return ServerCall.Fail(error);
		}
		response.parts_num_max_after = account.PartsMax;
		response.vmoney_data = account.ToVMoney();
		return response;
	}

	/// <summary>
	/// ストーン購入: the receipt is checked with the billing stand-in that issued it (a paid
	/// purchase of this product and order), once; the product's stones are added as paid stones.
	/// </summary>
	private static ResponseData_Base BuyStone(ServerCall call, RequestData_BuyStone request)
	{
		if (string.IsNullOrEmpty(request.receipt))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_RECEIPT_STRING_EMPTY);
		}
		if (string.IsNullOrEmpty(request.signature))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_SIGNATURE_STRING_EMPTY);
		}
		int index = Array.FindIndex(ServerCatalogue.Products, p => p.product_id == request.productId);
		if (index < 0)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_SHOP_PRODUCT_NOTFOUND);
		}
		Billing.Receipt issued = Billing.Store.Verify(request.receipt, request.signature);
		if (issued == null || issued.productId != request.productId || issued.orderId != request.orderId)
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_RECEIPT_ID_INVALID);
		}
		if (!call.State.VerifiedOrders.Add(issued.orderId))
		{
			return ServerCall.Fail(HttpResponseDefine.CODE_FAILED_PAYMENT_RECEIPT_STATUS_ALREADY_DONE);
		}
		call.Account.ChargeStone += ServerCatalogue.Products[index].stones;
		ResponseData_BuyStone response = new ResponseData_BuyStone();
		response.item_list = new ShopStoneItem[] { new ShopStoneItem { shop_goods_id = index + 1 } };
		return response;
	}
}
