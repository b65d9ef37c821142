// Part of the stand-in for the game's server: its small master data (the server's own, not the
// game's): currencies and items, tanks and their parts, characters and schools, stages, shop products
// and gacha pages.
using System;
using LantaTec;

public static class ServerCatalogue
{
	public class TankMaster
	{
		public int item_id;
		public string name;
		public string short_name;
		public string resource;
		public string classification;	// EPanzerClassification name
		public int rarity;
		public int hp;
		public int attack;
		public int defense;
		public int hit;
		public int evade;
		public int load_speed;
		public int moving_force;		// pixels a second on the battle map (a hex is 64 pixels wide)
		public int turn_speed;			// degrees a second
		public string attack_range;		// x,y pairs facing right
	}

	public class CharaMaster
	{
		public int item_id;
		public string name;
		public string short_name;
		public string resource;
		public int rarity;
		public int voice_group_id;
		public int school_id;			// SchoolNames
		public int attack;
		public int evade;
		public int hit;
		public int defense;
		public int load_speed;
		public string skill;			// チームスキルの名前
	}

	public class Stage
	{
		public int stage_id;
		public string name;
		public int rule_type;			// RuleType: 1 flag, 2 extermination
		public int turn_limit;
		public string resource_map;		// Resources/MapData/<name>
		public string resource_place;
		public int exp;
		public int game_money;
		public int chara_exp;			// 勝利でクルーが得る経験値
		public int[] enemy_tanks;		// TankMaster item ids
		public int[] enemy_crews;		// CharaMaster item ids, the first is each enemy tank's captain
		public int ai_type;				// Battle.StrategyType
		public int stamina_use;			// 出撃に使うスタミナ
		public int cost_limit;			// 小隊のコスト上限 (0: 制限なし)
		public int[] forbidden_chara;	// 搭乗できないキャラ (CharaMaster item ids), null: 制限なし
		public int[] limit_tank;		// 出撃できる戦車 (TankMaster item ids), null: 制限なし
		public bool permanent = true;	// 常設 (false: 期間限定クエストのステージ)
	}

	public class Product
	{
		public string product_id;
		public int stones;
	}

	public class GachaButton
	{
		public int button_id;
		public string text;
		public int item_id;				// the currency paid
		public int price;				// the price of one play
		public int play_count;			// the plays one press makes (at most)
	}

	/// <summary>A gacha of a page: the entries with one gacha_group_id make one page, in order (one draw, ten draws).</summary>
	public class GachaPage
	{
		public int gacha_group_id;
		public int gacha_id;
		public string name;
		public EGachaCategory category;
		public GachaButton[] buttons;	// the first the account can pay for is offered, else the last
		public int draws = 1;			// prizes of one play
	}

	// currencies and items
	public const int ITEM_GAME_MONEY	= 101001;
	public const int ITEM_FRIEND_POINT	= 102001;
	public const int ITEM_CHARGE_STONE	= 201001;
	public const int ITEM_FREE_STONE	= 202001;
	public const int ITEM_BOND			= 302001;
	public const int ITEM_GACHA_TICKET	= 303001;

	/// <summary>NPC の user_id (実在のユーザーは 100001 から).</summary>
	public const uint NPC_USER_ID = 0;
	/// <summary>クルーの席の名前 (ESeatType の順).</summary>
	public static readonly string[] SeatNames = { "", "車長", "操縦手", "砲手", "装填手", "通信手" };
	/// <summary>学校の名前 (CharaMaster.school_id の順. 0 は全校).</summary>
	public static readonly string[] SchoolNames = { "全校", "桜ヶ丘女子", "白峰学園", "北陵高校" };
	/// <summary>戦車パーツの種類. パーツの item_id は 種類 * 1000 + 車種 (TankMaster) の item_id の下3桁で、能力は車種の値を分けて持つ.</summary>
	public static readonly ItemCategory[] PartsCategories = { ItemCategory.ePartsWeapon, ItemCategory.ePartsArmor, ItemCategory.ePartsDrive };
	public static readonly string[] PartsNames = { "の主砲", "の装甲", "の駆動系" };

	public static readonly ItemData[] Items =
	{
		NewItem(ITEM_GAME_MONEY, ItemCategory.eGameMoney, "軍資金", "item_money"),
		NewItem(ITEM_FRIEND_POINT, ItemCategory.eFriendPoint, "フレンドポイント", "item_friend_point"),
		NewItem(ITEM_CHARGE_STONE, ItemCategory.eChargeStone, "戦車の魂(有償)", "item_stone"),
		NewItem(ITEM_FREE_STONE, ItemCategory.eFreeStone, "戦車の魂", "item_stone"),
		NewItem(ITEM_BOND, ItemCategory.ePossession, "ボンド", "item_bond"),
		NewItem(ITEM_GACHA_TICKET, ItemCategory.eGachaTicket, "ガチャ券", "item_gacha_ticket"),
	};

	public static readonly TankMaster[] Tanks =
	{
		new TankMaster { item_id = 501001, name = "IV号戦車D型", short_name = "IV号D", resource = "panzer_501001", classification = "medium", rarity = 2,
			hp = 300, attack = 80, defense = 60, hit = 70, evade = 40, load_speed = 50, moving_force = 32, turn_speed = 60, attack_range = "1,0,2,0,3,0" },
		new TankMaster { item_id = 501002, name = "38(t)戦車B/C型", short_name = "38(t)", resource = "panzer_501002", classification = "light", rarity = 1,
			hp = 200, attack = 50, defense = 40, hit = 60, evade = 60, load_speed = 70, moving_force = 40, turn_speed = 90, attack_range = "1,0,2,0" },
		new TankMaster { item_id = 501003, name = "ティーガーI", short_name = "ティーガー", resource = "panzer_501003", classification = "heavy", rarity = 4,
			hp = 500, attack = 120, defense = 110, hit = 75, evade = 20, load_speed = 35, moving_force = 24, turn_speed = 45, attack_range = "1,0,2,0,3,0,4,0" },
		new TankMaster { item_id = 501004, name = "M4シャーマン", short_name = "シャーマン", resource = "panzer_501004", classification = "medium", rarity = 2,
			hp = 320, attack = 75, defense = 65, hit = 70, evade = 35, load_speed = 55, moving_force = 32, turn_speed = 60, attack_range = "1,0,2,0,3,0" },
	};

	public static readonly CharaMaster[] Charas =
	{
		new CharaMaster { item_id = 401001, name = "桜井 葵", short_name = "葵", resource = "chara_401001", rarity = 3, voice_group_id = 1,
			school_id = 1, attack = 60, evade = 40, hit = 55, defense = 45, load_speed = 50, skill = "連携射撃" },
		new CharaMaster { item_id = 401002, name = "北条 茜", short_name = "茜", resource = "chara_401002", rarity = 2, voice_group_id = 2,
			school_id = 1, attack = 45, evade = 55, hit = 40, defense = 50, load_speed = 45, skill = "機動防御" },
		new CharaMaster { item_id = 401003, name = "水野 栞", short_name = "栞", resource = "chara_401003", rarity = 2, voice_group_id = 3,
			school_id = 2, attack = 50, evade = 45, hit = 60, defense = 40, load_speed = 55, skill = "精密照準" },
		new CharaMaster { item_id = 401004, name = "早川 凛", short_name = "凛", resource = "chara_401004", rarity = 1, voice_group_id = 4,
			school_id = 2, attack = 40, evade = 50, hit = 45, defense = 55, load_speed = 60, skill = "速射装填" },
		new CharaMaster { item_id = 401005, name = "白石 楓", short_name = "楓", resource = "chara_401005", rarity = 1, voice_group_id = 5,
			school_id = 3, attack = 35, evade = 60, hit = 50, defense = 45, load_speed = 40, skill = "索敵支援" },
		new CharaMaster { item_id = 401006, name = "黒川 澪", short_name = "澪", resource = "chara_401006", rarity = 4, voice_group_id = 6,
			school_id = 3, attack = 70, evade = 35, hit = 65, defense = 60, load_speed = 45, skill = "一斉砲撃" },
	};

	public static readonly Stage[] Stages =
	{
		new Stage { stage_id = 1, name = "練習試合", rule_type = 1, turn_limit = 30, resource_map = "stage_0001_map", resource_place = "stage_0001_place",
			exp = 30, game_money = 300, enemy_tanks = new int[] { 501002 }, enemy_crews = new int[] { 401004 }, ai_type = 1,
			stamina_use = 5, chara_exp = 100 },
		new Stage { stage_id = 2, name = "市街地戦", rule_type = 2, turn_limit = 20, resource_map = "stage_0002_map", resource_place = "stage_0002_place",
			exp = 60, game_money = 600, enemy_tanks = new int[] { 501004, 501001, 501003 }, enemy_crews = new int[] { 401006, 401002, 401003 }, ai_type = 3,
			stamina_use = 10, chara_exp = 150 },
		new Stage { stage_id = 3, name = "軽戦車限定戦", rule_type = 2, turn_limit = 15, resource_map = "stage_0002_map", resource_place = "stage_0002_place",
			exp = 80, game_money = 800, enemy_tanks = new int[] { 501002, 501002 }, enemy_crews = new int[] { 401004, 401005 }, ai_type = 1,
			stamina_use = 8, cost_limit = 2, forbidden_chara = new int[] { 401001 }, limit_tank = new int[] { 501002 }, chara_exp = 120 },
		new Stage { stage_id = 4, name = "雪原の遭遇戦", rule_type = 1, turn_limit = 15, resource_map = "stage_0001_map", resource_place = "stage_0001_place",
			exp = 120, game_money = 1000, enemy_tanks = new int[] { 501004 }, enemy_crews = new int[] { 401003 }, ai_type = 1,
			stamina_use = 12, chara_exp = 200, permanent = false },
	};

	public static readonly Product[] Products =
	{
		new Product { product_id = "stone_001", stones = 1 },
		new Product { product_id = "stone_012", stones = 12 },
		new Product { product_id = "stone_060", stones = 60 },
	};

	public static readonly GachaPage[] Gachas =
	{
		new GachaPage { gacha_group_id = 1, gacha_id = 101, name = "キャラクターガチャ", category = EGachaCategory.eChara, buttons = new GachaButton[]
		{
			new GachaButton { button_id = 3, text = "ガチャ券で引く", item_id = ITEM_GACHA_TICKET, price = 1, play_count = 1 },
			new GachaButton { button_id = 1, text = "1回引く", item_id = ITEM_FREE_STONE, price = 5, play_count = 1 },
		} },
		new GachaPage { gacha_group_id = 1, gacha_id = 102, name = "キャラクターガチャ", category = EGachaCategory.eChara, draws = 10, buttons = new GachaButton[]
		{
			new GachaButton { button_id = 2, text = "10回引く", item_id = ITEM_FREE_STONE, price = 50, play_count = 1 },
		} },
		new GachaPage { gacha_group_id = 2, gacha_id = 201, name = "戦車ガチャ", category = EGachaCategory.ePanzer, buttons = new GachaButton[]
		{
			new GachaButton { button_id = 1, text = "1回引く", item_id = ITEM_FREE_STONE, price = 5, play_count = 1 },
		} },
		new GachaPage { gacha_group_id = 2, gacha_id = 202, name = "戦車ガチャ", category = EGachaCategory.ePanzer, draws = 10, buttons = new GachaButton[]
		{
			new GachaButton { button_id = 2, text = "10回引く", item_id = ITEM_FREE_STONE, price = 50, play_count = 1 },
		} },
		new GachaPage { gacha_group_id = 3, gacha_id = 301, name = "フレンドガチャ", category = EGachaCategory.eFriend, buttons = new GachaButton[]
		{
			new GachaButton { button_id = 1, text = "200ptで引く", item_id = ITEM_FRIEND_POINT, price = 200, play_count = 1 },
		} },
		new GachaPage { gacha_group_id = 3, gacha_id = 302, name = "フレンドガチャ", category = EGachaCategory.eFriend, draws = 10, buttons = new GachaButton[]
		{
			new GachaButton { button_id = 2, text = "2000ptで10回引く", item_id = ITEM_FRIEND_POINT, price = 2000, play_count = 1 },
		} },
	};

	//----------------------------------------------------------------
	public static TankMaster FindTank(int itemId)
	{
		return Array.Find(Tanks, t => t.item_id == itemId);
	}

	public static CharaMaster FindChara(int itemId)
	{
		return Array.Find(Charas, c => c.item_id == itemId);
	}

	/// <summary>
	/// The item id of a tank model's part of a category.
	/// </summary>
	public static int PartsItemId(int tankItemId, ItemCategory category)
	{
		return (int)category * 1000 + tankItemId % 1000;
	}

	/// <summary>
	/// The tank model a part's item id belongs to; null if unknown.
	/// </summary>
	public static TankMaster FindPartsModel(int partsItemId)
	{
		return Array.IndexOf(PartsCategories, (ItemCategory)(partsItemId / 1000)) < 0 ? null : FindTank((int)ItemCategory.ePanzerBody * 1000 + partsItemId % 1000);
	}

	public static Stage FindStage(int stageId)
	{
		return Array.Find(Stages, s => s.stage_id == stageId);
	}

	/// <summary>
	/// The item as ItemData (num 1), for any item id of the catalogue; null if unknown.
	/// </summary>
	public static ItemData Item(int itemId, int num)
	{
		ItemData item = null;
		ItemData found = Array.Find(Items, i => i.item_id == itemId);
		TankMaster tank = FindTank(itemId);
		CharaMaster chara = FindChara(itemId);
		if (found != null)
		{
			item = NewItem(found.item_id, (ItemCategory)found.category, found.name, found.resource);
		}
		else if (tank != null)
		{
			item = NewItem(tank.item_id, ItemCategory.ePanzerBody, tank.name, tank.resource);
			item.short_name = tank.short_name;
			item.rarity = tank.rarity;
		}
		else if (chara != null)
		{
			item = NewItem(chara.item_id, ItemCategory.eChara, chara.name, chara.resource);
			item.short_name = chara.short_name;
			item.rarity = chara.rarity;
			item.resource_type = "normal";
		}
		if (item != null)
		{
			item.num = num;
		}
		return item;
	}

	/// <summary>
	/// Copies an item's fields into data that is an item (an attachment, a drop, a reward, a frame…).
	/// </summary>
	public static void CopyItem(ItemData item, ItemData data)
	{
		data.item_id = item.item_id;
		data.category = item.category;
		data.rarity = item.rarity;
		data.name = item.name;
		data.short_name = item.short_name;
		data.num = item.num;
		data.resource = item.resource;
		data.resource_type = item.resource_type;
	}

	private static ItemData NewItem(int itemId, ItemCategory category, string name, string resource)
	{
		ItemData item = new ItemData();
		item.item_id = itemId;
		item.category = (int)category;
		item.rarity = 1;
		item.name = name;
		item.short_name = name;
		item.num = 1;
		item.resource = resource;
		item.resource_type = string.Empty;
		return item;
	}
}
