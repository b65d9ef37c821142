// Part of the stand-in for the game's server: one user's account and what it owns (parameters,
// currencies, items, characters, tanks and their parts, platoons of teams, presents, tutorial state,
// options, repair garages, friends and friend requests).
using System;
using System.Collections.Generic;
using LantaTec;

public class ServerAccount
{
	/// <summary>所持キャラ.</summary>
	public class Card
	{
		public int card_id;				// 所持ID
		public int item_id;				// CharaMaster
		public int level = 1;
		public int exp = 0;				// 経験値 (レベル n の開始は ExpFrom(n))
		public int skill_exp = 0;
		public int awaken_step = 0;
		public bool protect;
	}

	/// <summary>所持戦車.</summary>
	public class Tank
	{
		public int tank_id;				// 所持ID
		public int item_id;				// TankMaster
		public int hp_current;
		public bool protect;
	}

	/// <summary>所持パーツ (tank_id: 付けている戦車, 0 なら外れている).</summary>
	public class Part
	{
		public int parts_id;			// 所持ID
		public int item_id;				// ServerCatalogue.PartsItemId
		public int tank_id;
		public bool protect;
	}

	/// <summary>ガレージ: 修理中の戦車と完了時刻 (tank_id 0: 空き).</summary>
	public class Garage
	{
		public int slot_no;
		public int tank_id;
		public DateTime complete;
	}

	/// <summary>戦隊: 戦車1両とそのクルー (先頭が車長).</summary>
	public class Team
	{
		public int team_no;
		public int tank_id;
		public int[] card_ids;
		public bool is_leader;
		public bool is_flag;
	}

	/// <summary>小隊: 戦隊の並び.</summary>
	public class Platoon
	{
		public int platoon_no;
		public int pvp_ai_type;
		public List<Team> teams = new List<Team>();
	}

	public const int STAMINA_MAX = 30;
	public const int STAMINA_INTERVAL = 300;

	public uint UserId;
	public string PassPhrase;
	public string AuthToken;
	public string Name;
	public string DeviceId = string.Empty;
	public string Platform = string.Empty;
	public string DeviceToken = string.Empty;
	public string FriendCode;
	public bool PushSuspend = false;

	public int Level = 1;
	public int Exp = 0;
	public int Stamina = STAMINA_MAX;
	public DateTime StaminaTime;		// Stamina was counted at this time
	public int GameMoney = 3000;
	public int FriendPoint = 0;
	public int FreeStone = 30;
	public int ChargeStone = 0;			// paid stones: only a verified purchase grants them

	public int CardMax = 50;
	public int TankMax = 20;
	public int PartsMax = 50;
	public int RepairSlotMax = 2;
	public int CardExtendCount = 0;
	public int RepairExtendCount = 0;
	public int TankExtendCount = 0;
	public int PartsExtendCount = 0;
	public const int FRIEND_MAX = 30;

	public int LoginDays = 0;			// login stamp days
	public DateTime LastStampDay = DateTime.MinValue;

	public readonly Dictionary<int, int> Items = new Dictionary<int, int>();		// item id -> count
	public readonly List<Card> Cards = new List<Card>();
	public readonly List<Tank> Tanks = new List<Tank>();
	public readonly List<Part> Parts = new List<Part>();
	public readonly List<Platoon> Platoons = new List<Platoon>();
	public readonly FormationServerSetting Setting = new FormationServerSetting();
	public readonly List<PresentBoxData> Presents = new List<PresentBoxData>();
	public readonly List<int> Tutorials = new List<int>();
	public readonly HashSet<int> ClearedStages = new HashSet<int>();
	public readonly Dictionary<int, int> StagePlays = new Dictionary<int, int>();	// stage id -> plays
	public readonly HashSet<int> ClearedMissions = new HashSet<int>();			// stage ids whose mission is cleared
	public readonly List<Garage> Garages = new List<Garage>();
	public readonly HashSet<uint> Friends = new HashSet<uint>();
	public readonly List<uint> FriendRequests = new List<uint>();		// users who asked to be friends
	public readonly Dictionary<uint, DateTime> FriendSince = new Dictionary<uint, DateTime>();			// friend -> when they became friends
	public readonly Dictionary<uint, DateTime> FriendRequestTime = new Dictionary<uint, DateTime>();	// requester -> when they asked
	public readonly HashSet<uint> FriendUnread = new HashSet<uint>();		// new friends and requests not yet seen in their list
	public DateTime LastAccess;			// the latest request of this user

	//----------------------------------------------------------------
	/// <summary>
	/// 経験値テーブル: レベル n の開始経験値は 50 * n * (n - 1).
	/// </summary>
	public static int ExpFrom(int level)
	{
		return 50 * level * (level - 1);
	}

	/// <summary>
	/// Stamina recovered up to now (one every STAMINA_INTERVAL seconds, up to the max).
	/// </summary>
	public void UpdateStamina(DateTime now)
	{
		if (Stamina >= STAMINA_MAX)
		{
			Stamina = STAMINA_MAX;
			StaminaTime = now;
			return;
		}
		int recovered = (int)((now - StaminaTime).TotalSeconds / STAMINA_INTERVAL);
		if (recovered > 0)
		{
			Stamina = Math.Min(STAMINA_MAX, Stamina + recovered);
			StaminaTime = StaminaTime.AddSeconds(recovered * STAMINA_INTERVAL);
		}
	}

	/// <summary>
	/// Adds experience; the level goes up at each ExpFrom of the next level.
	/// </summary>
	public void AddExp(int exp)
	{
		Exp += exp;
		while (Exp >= ExpFrom(Level + 1))
		{
			Level++;
			Stamina = Math.Max(Stamina, STAMINA_MAX);
		}
	}

	/// <summary>
	/// The player's parameters as the client reads them.
	/// </summary>
	public UserParamData ToUserParam(DateTime now)
	{
		UpdateStamina(now);
		UserParamData data = new UserParamData();
		data.name = Name;
		data.level = Level;
		data.exp = Exp;
		data.exp_from = ExpFrom(Level);
		data.exp_to = ExpFrom(Level + 1);
		data.stamina = Stamina;
		data.stamina_max = STAMINA_MAX;
		data.stamina_recover_interval = STAMINA_INTERVAL;
		data.stamina_recover_value = 1;
		data.stamina_recover_next = (Stamina >= STAMINA_MAX) ? STAMINA_INTERVAL : STAMINA_INTERVAL - (int)(now - StaminaTime).TotalSeconds;
		data.game_money = GameMoney;
		data.real_money = Stones;
		return data;
	}

	/// <summary>
	/// 所持ストーン (有償 + 無償).
	/// </summary>
	public int Stones { get { return ChargeStone + FreeStone; } }

	public ShopVMoneyData ToVMoney()
	{
		ShopVMoneyData data = new ShopVMoneyData();
		data.vmoney_charge = ChargeStone;
		data.vmoney_free = FreeStone;
		return data;
	}

	/// <summary>
	/// Pays stones, the free ones first. False (and nothing paid) when short.
	/// </summary>
	public bool PayStones(int price)
	{
		if (Stones < price)
		{
			return false;
		}
		int free = Math.Min(FreeStone, price);
		FreeStone -= free;
		ChargeStone -= price - free;
		return true;
	}

	/// <summary>
	/// How many of an item (currencies included) the account has.
	/// </summary>
	public int Count(int itemId)
	{
		switch (itemId)
		{
			case ServerCatalogue.ITEM_GAME_MONEY:	return GameMoney;
			case ServerCatalogue.ITEM_FRIEND_POINT:	return FriendPoint;
			case ServerCatalogue.ITEM_FREE_STONE:	return FreeStone;
			case ServerCatalogue.ITEM_CHARGE_STONE:	return ChargeStone;
		}
		int count;
		return Items.TryGetValue(itemId, out count) ? count : 0;
	}

	/// <summary>
	/// Gives num of an item: currencies, characters and tanks (one each), else counted items.
	/// Paid stones are never given.
	/// </summary>
	public void Give(int itemId, int num)
	{
		switch (itemId)
		{
			case ServerCatalogue.ITEM_GAME_MONEY:	GameMoney += num; return;
			case ServerCatalogue.ITEM_FRIEND_POINT:	FriendPoint += num; return;
			case ServerCatalogue.ITEM_FREE_STONE:	FreeStone += num; return;
			case ServerCatalogue.ITEM_CHARGE_STONE:	return;
		}
		for (int i = 0; i < num; i++)
		{
			if (ServerCatalogue.FindChara(itemId) != null)
			{
				AddCard(itemId);
			}
			else if (ServerCatalogue.FindTank(itemId) != null)
			{
				AddTank(itemId);
			}
			else
			{
				Items[itemId] = Count(itemId) + 1;
			}
		}
	}

	public Card AddCard(int itemId)
	{
		Card card = new Card();
		card.card_id = (Cards.Count == 0) ? 1 : Cards[Cards.Count - 1].card_id + 1;
		card.item_id = itemId;
		Cards.Add(card);
		return card;
	}

	/// <summary>
	/// A tank of a model, with its parts (weapon, armor, drive) on it unless withParts is false.
	/// </summary>
	public Tank AddTank(int itemId, bool withParts = true)
	{
		Tank tank = new Tank();
		tank.tank_id = (Tanks.Count == 0) ? 1 : Tanks[Tanks.Count - 1].tank_id + 1;
		tank.item_id = itemId;
		tank.hp_current = ServerCatalogue.FindTank(itemId).hp;
		Tanks.Add(tank);
		foreach (ItemCategory category in withParts ? ServerCatalogue.PartsCategories : new ItemCategory[0])
		{
			AddPart(ServerCatalogue.PartsItemId(itemId, category)).tank_id = tank.tank_id;
		}
		return tank;
	}

	public Part AddPart(int itemId)
	{
		Part part = new Part();
		part.parts_id = (Parts.Count == 0) ? 1 : Parts[Parts.Count - 1].parts_id + 1;
		part.item_id = itemId;
		Parts.Add(part);
		return part;
	}

	public Part FindPart(int partsId)
	{
		return Parts.Find(p => p.parts_id == partsId);
	}

	public Card FindCard(int cardId)
	{
		return Cards.Find(c => c.card_id == cardId);
	}

	public Tank FindTank(int tankId)
	{
		return Tanks.Find(t => t.tank_id == tankId);
	}

	public Platoon FindPlatoon(int platoonNo)
	{
		return Platoons.Find(p => p.platoon_no == platoonNo);
	}

	/// <summary>
	/// 出撃に選んでいる小隊.
	/// </summary>
	public Platoon SelectedPlatoon
	{
		get { return FindPlatoon(Setting.select_platoon_no) ?? Platoons[0]; }
	}

	public void SetTutorial(int tutorialType)
	{
		if (!Tutorials.Contains(tutorialType))
		{
			Tutorials.Add(tutorialType);
		}
	}
}
