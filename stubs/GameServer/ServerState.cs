// Part of the stand-in for the game's server: its in-memory state. Accounts keyed by user id (made
// by login/Startup), transfer codes, battle rooms, PvP rooms waiting for players, the official match
// event, and the maintenance switch. Nothing is written to disk: a restart forgets everything.
using System;
using System.Collections.Generic;
using System.Text;
using LantaTec;

public class ServerState
{
	/// <summary>
	/// A transfer code and the account it moves.
	/// </summary>
	public class TransferCode
	{
		public string code;
		public uint user_id;
		public bool used;
	}

	/// <summary>小隊の数 (編成画面が作るページの数).</summary>
	public const int PLATOON_MAX = 5;

	private readonly Random m_Random;
	private uint m_NextUserId = 100001;
	private int m_NextBattleId = 1;
	private int m_NextMailId = 1;

	public readonly Dictionary<uint, ServerAccount> Accounts = new Dictionary<uint, ServerAccount>();
	public readonly Dictionary<string, TransferCode> TransferCodes = new Dictionary<string, TransferCode>();
	public readonly Dictionary<int, ServerBattle> Battles = new Dictionary<int, ServerBattle>();
	public readonly List<ServerRoom> Rooms = new List<ServerRoom>();
	/// <summary>
	/// Order ids of the store purchases already verified (each adds its stones once).
	/// </summary>
	public readonly HashSet<string> VerifiedOrders = new HashSet<string>();
	public readonly ServerPvsEvent PvsEvent = new ServerPvsEvent();

	/// <summary>
	/// title/CheckMaintenance answers play_enable false with this message while set.
	/// </summary>
	public bool Maintenance = false;
	public string MaintenanceMessage = string.Empty;
	public int MaintenanceType = 0;

	/// <summary>
	/// The server's clock (UTC).
	/// </summary>
	public Func<DateTime> Clock = () => DateTime.UtcNow;

	public ServerState() : this(Environment.TickCount)
	{
	}

	public ServerState(int seed)
	{
		m_Random = new Random(seed);
	}

	public DateTime Now { get { return Clock(); } }

	public Random Random { get { return m_Random; } }

	//----------------------------------------------------------------
	/// <summary>
	/// The account of a user id whose auth token matches, else null.
	/// </summary>
	public ServerAccount FindAccount(uint userId, string authToken)
	{
		ServerAccount account;
		if (string.IsNullOrEmpty(authToken) || !Accounts.TryGetValue(userId, out account) || account.AuthToken != authToken)
		{
			return null;
		}
		return account;
	}

	/// <summary>
	/// A new account with its starting characters, tanks, platoons, items and welcome presents.
	/// </summary>
	public ServerAccount CreateAccount(string name, string passPhrase, string deviceId, string platform)
	{
		ServerAccount account = NewAccount(m_NextUserId++, name);
		Accounts.Add(account.UserId, account);
		account.PassPhrase = passPhrase;
		account.AuthToken = NewToken();
		account.DeviceId = deviceId ?? string.Empty;
		account.Platform = platform ?? string.Empty;
		// プレゼント1通に添付は1つ (クライアントは最初の添付だけを出して数える)
		AddPresent(account, "運営", "ようこそ", "はじめての方へのプレゼントです。", ServerCatalogue.Item(ServerCatalogue.ITEM_FREE_STONE, 10));
		AddPresent(account, "運営", "ようこそ", "はじめての方へのプレゼントです。", ServerCatalogue.Item(ServerCatalogue.ITEM_GAME_MONEY, 1000));
		return account;
	}

	/// <summary>
	/// An account with the starting characters, tanks, platoons and items, not kept (the demo
	/// battle's player is one).
	/// </summary>
	public ServerAccount NewAccount(uint userId, string name)
	{
		ServerAccount account = new ServerAccount();
		account.UserId = userId;
		account.Name = name;
		account.FriendCode = (account.UserId * 7919u % 1000000000u).ToString("D9");
		account.StaminaTime = Now;
		account.LastAccess = Now;

		foreach (ServerCatalogue.CharaMaster chara in ServerCatalogue.Charas)
		{
			if (chara.rarity < 4)
			{
				account.AddCard(chara.item_id);
			}
		}
		account.AddTank(501001);
		account.AddTank(501002);
		account.Items[ServerCatalogue.ITEM_GACHA_TICKET] = 1;
		account.Items[ServerCatalogue.ITEM_BOND] = 10;

		// 小隊1: 戦隊1 (IV号、クルー3人、リーダー・フラッグ) と戦隊2 (38(t)、クルー2人)
		ServerAccount.Platoon platoon = new ServerAccount.Platoon();
		platoon.platoon_no = 1;
		platoon.teams.Add(new ServerAccount.Team { team_no = 1, tank_id = 1, card_ids = new int[] { 1, 2, 3 }, is_leader = true, is_flag = true });
		platoon.teams.Add(new ServerAccount.Team { team_no = 2, tank_id = 2, card_ids = new int[] { 4, 5 } });
		account.Platoons.Add(platoon);
		// 小隊2〜5は空 (編成画面は5小隊をページにする)
		for (int no = 2; no <= PLATOON_MAX; no++)
		{
			ServerAccount.Platoon spare = new ServerAccount.Platoon();
			spare.platoon_no = no;
			account.Platoons.Add(spare);
		}
		account.Setting.select_platoon_no = 1;
		account.Setting.friend_platoon_no = 1;
		return account;
	}

	/// <summary>
	/// A new random auth token.
	/// </summary>
	public string NewToken()
	{
		byte[] bytes = new byte[16];
		m_Random.NextBytes(bytes);
		return Convert.ToHexString(bytes).ToLowerInvariant();
	}

	/// <summary>
	/// The account's unused transfer code, or a new one (10 letters and digits).
	/// </summary>
	public string IssueTransferCode(ServerAccount account)
	{
		foreach (TransferCode existing in TransferCodes.Values)
		{
			if (existing.user_id == account.UserId && !existing.used)
			{
				return existing.code;
			}
		}
		const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		string code;
		do
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < 10; i++)
			{
				builder.Append(letters[m_Random.Next(letters.Length)]);
			}
			code = builder.ToString();
		}
		while (TransferCodes.ContainsKey(code));
		TransferCode transfer = new TransferCode();
		transfer.code = code;
		transfer.user_id = account.UserId;
		TransferCodes.Add(code, transfer);
		return code;
	}

	/// <summary>
	/// Puts a present (mail with its one attachment) in the account's present box.
	/// </summary>
	public PresentBoxData AddPresent(ServerAccount account, string sender, string subject, string body, ItemData item)
	{
		PresentBoxData mail = new PresentBoxData();
		mail.mail_id = m_NextMailId++;
		mail.type = "personal";
		mail.sender_id = 0;
		mail.sender_name = sender;
		mail.subject = subject;
		mail.body = body;
		mail.valid_days = 30;
		mail.sent_date = UnixTime(Now);
		mail.valid_to = UnixTime(Now.AddDays(mail.valid_days));
		mail.receive_limit_text = Now.AddDays(mail.valid_days).ToString("yyyy/MM/dd");
		PresentAttachmentData attachment = new PresentAttachmentData();
		ServerCatalogue.CopyItem(item, attachment);
		attachment.mail_id = mail.mail_id;
		attachment.data_type = item.category;
		attachment.data_id = item.item_id;
		mail.attachment = new PresentAttachmentData[] { attachment };
		account.Presents.Add(mail);
		return mail;
	}

	/// <summary>
	/// Opens a battle room for the players against the stage's NPC platoon.
	/// </summary>
	public ServerBattle CreateBattle(ServerCatalogue.Stage stage, bool isTutorial, params ServerAccount[] players)
	{
		return CreateBattle(NewBattleId(), stage, isTutorial, players);
	}

	/// <summary>
	/// A battle id not used yet (a PvP room takes it before its battle is opened).
	/// </summary>
	public int NewBattleId()
	{
		return m_NextBattleId++;
	}

	/// <summary>
	/// Opens a battle room under an id taken with NewBattleId.
	/// </summary>
	public ServerBattle CreateBattle(int battleId, ServerCatalogue.Stage stage, bool isTutorial, params ServerAccount[] players)
	{
		ServerBattle battle = new ServerBattle();
		battle.BattleId = battleId;
		battle.Created = Now;
		battle.Stage = stage;
		foreach (ServerAccount player in players)
		{
			battle.Players.Add(player.UserId);
		}
		battle.Init = BattleRoutes.CreateInit(this, battle.BattleId, stage, isTutorial, players);
		Battles.Add(battle.BattleId, battle);
		return battle;
	}

	public static int UnixTime(DateTime time)
	{
		return (int)new DateTimeOffset(time, TimeSpan.Zero).ToUnixTimeSeconds();
	}
}
