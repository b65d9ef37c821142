using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using DrariLia;
using LantaTec;
using UnityEngine;
using Xunit;

/// Friends and PvP, by taps from Title: two or three users on one server, each on a device of its own
/// (a data folder; another device gets its user through a transfer code).
public class FriendPvpTests : PlayerGameTest
{
	const string FriendRow = "FriendList/m_Adapter/0/FriendListItem(Clone)";
	const string RivalRow = "PvpMenuSelectRival/m_Adapter/0/PvpMenuUserListItem(Clone)";

	readonly List<string> m_Devices = new List<string>();

	public override void Dispose()
	{
		base.Dispose();
		foreach (string device in m_Devices)
		{
			if (Directory.Exists(device))
			{
				Directory.Delete(device, true);
			}
		}
	}

	[Fact]
	public void AFriendFoundByCodeIsRequestedAcceptedListedAndDeleted()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		ServerAccount b = NewUser("Rival");

		// B finds A by A's code and asks to be friends.
		OnDevice(b);
		OpenFriend();
		Tap("click ButtonFriendSearch");
		See("m_uiInput");
		Tap("input m_uiInput " + a.FriendCode);
		Tap("click ButtonOk");
		See(FriendRow);
		Assert.Equal("Tester", Label(FriendRow + "/m_uiUserName"));
		Tap("click " + FriendRow);
		Answer("m_ButtonYes");
		See("DialogFriend/m_ButtonOk");
		lock (Server.State)
		{
			Assert.Equal(new[] { b.UserId }, a.FriendRequests.ToArray());
		}

		// A accepts: B is a new friend on both sides. A lists B, then deletes B.
		OnDevice(null);
		OpenFriend();
		See("m_objRequestNew");
		Tap("click ButtonFriendOffer");
		See(FriendRow + "/m_objNew");
		Assert.Equal("Rival", Label(FriendRow + "/m_uiUserName"));
		Tap("click " + FriendRow);
		Answer("m_ButtonYes");
		See("FriendList/m_ObjNothing");
		Answer("m_ButtonOk");
		Tap("click m_ObjBackButton");
		See("m_objFriendNew");
		Tap("click ButtonFriendList");
		See(FriendRow + "/m_objNew");
		Assert.Equal("Rival", Label(FriendRow + "/m_uiUserName"));
		Assert.Equal("1/30", Label("FriendList/m_LabelNum"));
		lock (Server.State)
		{
			Assert.Contains(a.UserId, b.Friends);
			Assert.Empty(a.FriendUnread);
		}
		Tap("click " + FriendRow);
		Answer("m_ButtonYes");
		See("FriendList/m_ObjNothing");
		Assert.Equal("0/30", Label("FriendList/m_LabelNum"));
		lock (Server.State)
		{
			Assert.Empty(a.Friends);
			Assert.Empty(b.Friends);
		}
		AssertNoException();
	}

	[Fact]
	public void AnUnknownCodeOrOnesOwnIsWarnedAndTheSearchStaysOpen()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		OnDevice(null);
		OpenFriend();
		Tap("click ButtonFriendSearch");
		See("m_uiInput");
		foreach (string code in new[] { "000000000", a.FriendCode })
		{
			Tap("input m_uiInput " + code);
			Tap("click ButtonOk");
			See("m_uiErrorLabel");
			Assert.Equal("Friend:130650", Label("m_uiErrorLabel"));
			Assert.True(Player.Find("FriendCodeSerch") != null);
		}
		Assert.Equal(SceneName.Friend, Application.loadedLevelName);
		AssertNoException();
	}

	[Fact]
	public void APasswordRoomIsEnteredByASecondDeviceAndBothReadyStartTheBattle()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		ServerAccount b = NewUser("Rival");

		// A makes a room: "ab" is refused by the game, "abcd" makes it.
		OnDevice(null);
		OpenPvp();
		Tap("click ButtonPersonal");
		See("ButtonRight");
		Tap("click ButtonRight");
		See("PvpMenuWindowStageMake/m_uiInput");
		Tap("input PvpMenuWindowStageMake/m_uiInput ab");
		Tap("click PvpMenuWindowStageMake/ButtonOk");
		Answer("DialogWindowYesNo/m_ButtonOk");
		lock (Server.State)
		{
			Assert.Empty(Server.State.Rooms);
		}
		Tap("input PvpMenuWindowStageMake/m_uiInput abcd");
		Tap("click PvpMenuWindowStageMake/ButtonOk");
		See("PvpMenuVs/m_objRivalWait");
		Assert.Equal("abcd", Label("PvpMenuVs/m_uiPassward"));

		// B, on a device of its own running beside A's, enters the room by the password and is ready.
		using (OtherDevice other = new OtherDevice(DataDir + "-" + b.UserId, Server.Port))
		{
			m_Devices.Add(DataDir + "-" + b.UserId);
			other.Transfer(TransferCode(b), Both);
			other.Tap("click m_PvPEnableButton", "ButtonPractice", Both);
			other.Tap("click ButtonPractice", "ButtonPersonal", Both);
			other.Tap("click ButtonPersonal", "ButtonLeft", Both);
			other.Tap("click ButtonLeft", "PvpMenuWindowPassword", Both);
			other.Tap("input PvpMenuWindowPassword/m_uiInput abcd", null, Both);
			other.Tap("click PvpMenuWindowPassword/ButtonOk", "PvpMenuUserListItem(Clone) [button]", Both);
			other.Tap("click " + RivalRow, "m_uiButtonOK [button]", Both);
			other.Tap("click m_uiButtonOK", "CmnOperationWait", Both);

			// A sees B come in, and is ready too: both go to the battle.
			Both(() => Player.Find("PvpMenuVs/m_uiButtonOK") != null, "B in the room");
			Assert.Equal("Rival", Label("PvpMenuVs/m_uiRivalName"));
			Tap("click PvpMenuVs/m_uiButtonOK");
			Both(() => Application.loadedLevelName == SceneName.Battle && other.Sees("\nBattle\n"), "both in the battle");
			other.AssertNoException();
		}
		lock (Server.State)
		{
			ServerBattle battle = Server.State.Rooms[0].Battle;
			Assert.Equal(new[] { a.UserId, b.UserId }, battle.Players.ToArray());
			Assert.Subset(battle.Ready, new HashSet<uint> { a.UserId, b.UserId });
		}
		AssertNoException();
	}

	[Fact]
	public void APublicRoomIsFoundByTheDefaultSearchAndEntered()
	{
		LoggedInToday(SavedUser());
		ServerAccount b = NewUser("Rival");

		// A makes a public room with the default conditions, and waits.
		OnDevice(null);
		OpenPvp();
		Tap("click ButtonNational");
		See("ButtonRight");
		Tap("click ButtonRight");
		Answer("PvpMenuWindowSelectCondition/ButtonOk");
		See("PvpMenuVs/m_objRivalWait");

		// B looks for rooms with the default search (both rules, every recruit), finds A's and enters.
		OnDevice(b);
		OpenPvp();
		Tap("click ButtonNational");
		See("ButtonLeft");
		Tap("click ButtonLeft");
		See(RivalRow);
		Assert.Equal("Tester", Label(RivalRow + "/m_uiUserName"));
		Tap("click " + RivalRow);
		See("PvpMenuVs/m_uiButtonOK");
		Assert.Equal("Tester", Label("PvpMenuVs/m_uiPlayerName"));
		Assert.Equal("Rival", Label("PvpMenuVs/m_uiRivalName"));
		lock (Server.State)
		{
			Assert.NotNull(Server.State.Rooms[0].Battle);
		}
		AssertNoException();
	}

	[Fact]
	public void AHostWhoStopsWaitingClosesTheRoom()
	{
		LoggedInToday(SavedUser());
		ServerAccount b = NewUser("Rival");
		OnDevice(null);
		OpenPvp();
		Tap("click ButtonNational");
		See("ButtonRight");
		Tap("click ButtonRight");
		Answer("PvpMenuWindowSelectCondition/ButtonOk");
		See("PvpMenuVs/m_uiButtonStop");
		Tap("click PvpMenuVs/m_uiButtonStop");
		See("ButtonNational");
		Assert.True(Player.Find("PvpMenuVs") == null, "the VS screen left open");
		RunUntil(() => { lock (Server.State) { return Server.State.Rooms.Count == 0; } }, "the room closed");

		OnDevice(b);
		OpenPvp();
		Tap("click ButtonNational");
		See("ButtonLeft");
		Tap("click ButtonLeft");
		See("PvpMenuSelectRival/m_objNonData");
		Assert.True(Player.Find(RivalRow) == null, "a closed room listed");
		AssertNoException();
	}

	[Fact]
	public void TheHistoryShowsWhoWon()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		ServerAccount b = NewUser("Rival");
		// A battle of A against B, that A won.
		lock (Server.State)
		{
			ServerBattle battle = Server.State.CreateBattle(ServerCatalogue.Stages[0], false, a, b);
			battle.Results[a.UserId] = (int)Battle.ResultType.Win;
			battle.Results[b.UserId] = (int)Battle.ResultType.Lose;
		}
		foreach (ServerAccount user in new[] { a, b })
		{
			OnDevice(user == a ? null : user);
			OpenPvp();
			Tap("click ButtonLog");
			See(RivalRow);
			Assert.Equal(user == a ? "Rival" : "Tester", Label(RivalRow + "/m_uiUserName"));
			Assert.Equal(user == a ? "mrk_icon_win" : "mrk_icon_lose", Player.Find(RivalRow + "/m_uiLogResult").GetComponent<UISprite>().spriteName);
		}
		AssertNoException();
	}

	[Fact]
	public void TheEventIsJoinedWithMunitionThenShowsItsRankingAndRewards()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		NewUser("Rival");
		PlayEventBattle(a);

		OnDevice(null);
		OpenEvent();
		Assert.Equal("一等兵", Label("m_UserInfo/m_gradeValueLabel"));
		Assert.Equal("100pt", Label("m_UserInfo/m_gradePointValueLabel"));
		Assert.Equal("1位", Label("m_UserInfo/m_RankValueLabel"));

		Tap("click m_RankButton");
		See("PvpMenuRankingAround/List/0");
		Assert.Equal("Tester", Label("PvpMenuRankingAround/List/0/PvpMenuRankingItem(Clone)/m_FirstItem/m_UserNameLabel"));
		Assert.Equal("1位", Label("PvpMenuRankingAround/List/0/PvpMenuRankingItem(Clone)/m_FirstItem/m_EventRankLabel"));
		Tap("click m_ObjBackButton");

		// Grades from the highest: 二等兵 and 一等兵 reached.
		See("m_GradeRewardButton");
		Tap("click m_GradeRewardButton");
		See("PvpMenuGradeReward/m_Adapter/0");
		Tap("drag PvpMenuGradeReward/m_Adapter 0 400");
		See("PvpMenuGradeReward/m_Adapter/3/PvpMenuGradeRewardItem(Clone)/m_objAchieve");
		Assert.Equal("二等兵", Label("PvpMenuGradeReward/m_Adapter/3/PvpMenuGradeRewardItem(Clone)/m_objAchieve/m_uiAchGradeNumLabel"));
		Assert.Equal("一等兵", Label("PvpMenuGradeReward/m_Adapter/2/PvpMenuGradeRewardItem(Clone)/m_objAchieve/m_uiAchGradeNumLabel"));
		Assert.Equal("100pt", Label("PvpMenuGradeReward/m_Adapter/2/PvpMenuGradeRewardItem(Clone)/m_objAchieve/m_uiAchGradePoint"));
		Assert.True(Player.Find("PvpMenuGradeReward/m_Adapter/1/PvpMenuGradeRewardItem(Clone)/m_objNonAchieve") != null, "軍曹 not reached");
		// The grades explained, then back to the entrance.
		Tap("click PvpMenuGradeReward/ButtonGrade");
		See("CmnMessageMenu/m_MessageLabel");
		Assert.Equal("PvpMenu:181600", Label("m_ObjCaption/title"));
		Assert.Equal("PvpMenu:181601", Label("CmnMessageMenu/m_MessageLabel"));
		Tap("click m_ObjBackButton");

		// The ranking reward of the first place is A's.
		See("m_RankRewardButton");
		Tap("click m_RankRewardButton");
		See("PvpMenuRankingReward/m_Adapter/0/PvpMenuRankingRewardItem(Clone)/m_objNow");
		Assert.Equal("1位", Label("PvpMenuRankingReward/m_Adapter/0/PvpMenuRankingRewardItem(Clone)/m_objNow/m_uiNowRankingNumLabel"));
		Assert.Equal("ガチャ券", Label("PvpMenuRankingReward/m_Adapter/0/PvpMenuRankingRewardItem(Clone)/m_objNow/m_GridNow/m_objNowItem2Parent/m_uiNowItem2Name"));
		AssertNoException();
	}

	[Fact]
	public void WithTooLittleAmmunitionTheEventOffersARecoveryForStones()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		NewUser("Rival");
		lock (Server.State)
		{
			a.Stamina = 3;
			a.StaminaTime = Server.State.Now;
		}
		OnDevice(null);
		OpenEvent();
		Tap("click m_JoinButton");
		See("m_objStone1Parent");
		Tap("click m_objStone1Parent");
		See("m_ButtonYes");
		Assert.Equal("Quest:40430", Label("DialogWindowYesNo/m_LabelTitle"));
		Tap("click m_ButtonYes");
		See("DialogWindowYesNo/m_ButtonOk");
		Assert.Equal("30", Label("m_CtrlUserInfo/ap/m_LabelValue"));
		lock (Server.State)
		{
			Assert.Equal(ServerAccount.STAMINA_MAX, a.Stamina);
			Assert.Equal(30 - QuestRoutes.STAMINA_PRICE, a.FreeStone);
			Assert.Empty(Server.State.PvsEvent.Battles);
		}
		Assert.Equal(SceneName.PvpMenu, Application.loadedLevelName);
		AssertNoException();
	}

	[Fact]
	public void ThePvsResultWindowAfterAnEndedEvent()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		NewUser("Rival");
		PlayEventBattle(a);

		// The event's results are over: My page shows A's place and grade, then the rewards of the place.
		lock (Server.State)
		{
			DateTime ended = Server.State.PvsEvent.End.AddHours(1);
			Server.State.Clock = () => ended;
			a.LastStampDay = ended;
		}
		OnDevice(null);
		See("CmnEventResult/ButtonOk");
		Assert.Equal("1位", Label("CmnEventResult/m_PositionRareValueLabel"));
		Assert.Equal("一等兵", Label("CmnEventResult/m_RankValueLabel"));
		Tap("click CmnEventResult/ButtonOk");
		See("CmnPvsResultWindow/ButtonOk");
		Assert.Equal("1位", Label("CmnPvsResultWindow/m_TitleLabel"));
		Assert.Equal("戦車の魂", Label("CmnPvsResultWindow/Item1/m_NameLabel"));
		Assert.Equal("30", Label("CmnPvsResultWindow/Item1/m_NumLabel"));
		Assert.Equal("ガチャ券", Label("CmnPvsResultWindow/Item2/m_NameLabel"));
		Assert.True(Player.Find("CmnPvsResultWindow/Item3") == null, "a third reward");
		Tap("click CmnPvsResultWindow/ButtonOk");
		RunUntil(() => Player.Find("CmnPvsResultWindow") == null, "the window closed");
		lock (Server.State)
		{
			// 30 stones and a ticket for the place, the rewards of 二等兵 and 一等兵.
			Assert.Equal(4, a.Presents.FindAll(p => p.subject.StartsWith("公式戦")).Count);
		}

		// The present box opened next lists them.
		Tap("click m_ButtonMail");
		See("MypageWindowPresentBox/m_AllObj");
		Tap("drag MypageWindowPresentBox 0 800");
		See("MypageWindowPresentBox/m_Adapter/5/MypageListItemPresentBox(Clone)");
		Assert.Equal("公式戦 段位報酬", Label("MypageWindowPresentBox/m_Adapter/5/MypageListItemPresentBox(Clone)/m_SubjectLabel"));
		AssertNoException();
	}

	[Fact]
	public void AWonEventBattleShowsItsPointsThenThePromotionAndItsReward()
	{
		ServerAccount a = LoggedInToday(SavedUser());
		NewUser("Rival");
		PlayEventBattle(a);

		// 100 points from 0: 二等兵 to 一等兵, whose reward is 5 stones.
		See("ResultPvs/m_userInfoObj/m_getGradePoint");
		Assert.Equal("+100pt", Label("ResultPvs/m_userInfoObj/m_getGradePoint"));
		Assert.Equal("1戦1勝", Label("ResultPvs/m_userInfoObj/m_BattleCountLabel"));
		See("ResultPvs/m_rewardObj");
		Assert.Equal("二等兵", Label("ResultPvs/m_gradeUpObj/m_gradePreLabel"));
		Assert.Equal("一等兵", Label("ResultPvs/m_gradeUpObj/m_gradeNowLabel"));
		Assert.Equal("戦車の魂", Label("ResultPvs/m_rewardObj/m_rewardNameLabel"));
		Assert.Equal("×5", Label("ResultPvs/m_rewardObj/m_rewardNumLabel"));
		See("ResultPvs/m_nextButton");
		Assert.Equal("100pt", Label("ResultPvs/m_userInfoObj/m_gradePointValueLabel"));
		Assert.Equal("200pt", Label("ResultPvs/m_userInfoObj/m_gradeNextValueLabel"));
		lock (Server.State)
		{
			Assert.Equal(100, Server.State.PvsEvent.User(Server.State, a).point);
		}
		Tap("click ResultPvs/m_nextButton");
		ReachScene(SceneName.PvpMenu);
		AssertNoException();
	}

	//----------------------------------------------------------------
	/// A user on the server who has played the tutorial and already logged in today (My page shows no
	/// stamp card).
	ServerAccount NewUser(string name)
	{
		lock (Server.State)
		{
			ServerAccount account = Server.State.CreateAccount(name, "phrase", string.Empty, "android");
			foreach (int tutorial in EveryTutorial())
			{
				account.SetTutorial(tutorial);
			}
			return LoggedInToday(account);
		}
	}

	ServerAccount LoggedInToday(ServerAccount account)
	{
		lock (Server.State)
		{
			account.LastStampDay = Server.State.Now;
		}
		return account;
	}

	string TransferCode(ServerAccount user)
	{
		lock (Server.State)
		{
			return Server.State.IssueTransferCode(user);
		}
	}

	/// The game started afresh on a device, from Title to My page: the first device (user null) with
	/// its saved user, or another device that gets the user through the user's transfer code.
	void OnDevice(ServerAccount user)
	{
		string device = DataDir;
		if (user != null)
		{
			device = DataDir + "-" + user.UserId;
			m_Devices.Add(device);
		}
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", device);
		SaveDataAccessor<SDUserData>.Data = null;
		Engine.Reset();
		Engine.LoadScene(SceneName.Title);
		if (user == null)
		{
			StartFromTitle();
		}
		else
		{
			See("m_ButtonTransferInput");
			Frames(30);
			Tap("click m_ButtonTransferInput");
			See("m_Input");
			Tap("input m_Input " + TransferCode(user));
			Tap("click CmnTransferCodeInputWindow/ButtonOK");
			Answer("m_ButtonOk");
		}
		ReachScene(SceneName.Mypage);
	}

	/// The app menu's friend entry, up to the friend top.
	void OpenFriend()
	{
		See("6_AppMenu");
		Tap("click 6_AppMenu");
		ReachScene(SceneName.AppMenu);
		See("m_ButtonFriend");
		Tap("click m_ButtonFriend");
		ReachScene(SceneName.Friend);
		See("ButtonFriendSearch");
	}

	/// The footer's PvP entry, then practice, up to the choice of room.
	void OpenPvp()
	{
		See("m_PvPEnableButton");
		Tap("click m_PvPEnableButton");
		ReachScene(SceneName.PvpMenu);
		See("ButtonPractice");
		Tap("click ButtonPractice");
		See("ButtonPersonal");
	}

	/// The footer's PvP entry, then the official match, up to its entrance.
	void OpenEvent()
	{
		See("m_PvPEnableButton");
		Tap("click m_PvPEnableButton");
		ReachScene(SceneName.PvpMenu);
		See("ButtonTournament");
		Tap("click ButtonTournament");
		See("m_JoinButton");
	}

	/// The user, with a heavy tank leading, joins the official match by its first stage (5 AP) and
	/// wins it against the other user's platoon, readying each turn.
	void PlayEventBattle(ServerAccount user)
	{
		lock (Server.State)
		{
			user.SelectedPlatoon.teams[0].tank_id = user.AddTank(501003).tank_id;
		}
		OnDevice(null);
		OpenEvent();
		Tap("click m_JoinButton");
		See("m_objStone1Parent");
		Assert.Equal("5", Label("m_uiStone1Num"));
		Tap("click m_objStone1Parent");
		See("PvpMenuVs/m_objRivalPVS");
		Assert.Equal("Rival", Label("PvpMenuVs/m_uiRivalName"));
		ReachScene(SceneName.Battle);
		lock (Server.State)
		{
			Assert.Equal(ServerAccount.STAMINA_MAX - 5, user.Stamina);
		}
		int battleId;
		lock (Server.State)
		{
			battleId = new List<int>(Server.State.PvsEvent.Battles.Keys)[0];
		}
		RunUntil(() => Player.Find("BattleStartMissonInfo") != null && BattleData.battleID == battleId, "the battle's start");
		Frames(10);
		Tap("click startButton");
		ReadyEachTurnUntil(() => { lock (Server.State) { return Server.State.Battles[battleId].Results.ContainsKey(user.UserId); } }, "the result sent");
		lock (Server.State)
		{
			Assert.Equal((int)Battle.ResultType.Win, Server.State.Battles[battleId].Results[user.UserId]);
		}
		ReachScene(SceneName.Result);
	}

	/// Runs frames until the object at the path shows, then a few more (as a player looks before tapping).
	void See(string path)
	{
		RunUntil(() => Player.Find(path) != null, path);
		Frames(10);
	}

	/// Taps a button of a window once it shows.
	void Answer(string button)
	{
		See(button);
		Tap("click " + button);
		Frames(10);
	}

	static string Label(string path)
	{
		GameObject go = Player.Find(path);
		Assert.True(go != null, "no " + path + "\n" + Player.Screen());
		return go.GetComponent<UILabel>().text;
	}

	/// Runs this device's frames at the game's pace, while another device runs beside it, until the
	/// condition holds.
	static void Both(Func<bool> condition, string what)
	{
		Stopwatch clock = Stopwatch.StartNew();
		bool done;
		while (!(done = condition()) && clock.Elapsed.TotalSeconds < 60)
		{
			Frames(1);
			Thread.Sleep(1000 / 30);
		}
		Assert.True(done, "never: " + what);
	}

	/// Another device: the player program in a process of its own, on its own data folder, on the same
	/// server. It takes the player's commands; its screen is read with "screen".
	sealed class OtherDevice : IDisposable
	{
		readonly Process m_Process;
		readonly StringBuilder m_Screen = new StringBuilder();
		readonly StringBuilder m_Log = new StringBuilder();
		DateTime m_Asked = DateTime.MinValue;

		public OtherDevice(string folder, int port)
		{
			string dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet";
			ProcessStartInfo start = new ProcessStartInfo(dotnet, Path.Combine(AppContext.BaseDirectory, "player.dll"));
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			start.Environment["GAME_DATA_DIR"] = folder;
			start.Environment[HttpMsgPackRequest.PORT_ENVIRONMENT] = port.ToString();
			m_Process = Process.Start(start);
			m_Process.OutputDataReceived += (sender, e) => { lock (m_Screen) { m_Screen.Append(e.Data).Append('\n'); } };
			m_Process.ErrorDataReceived += (sender, e) => { lock (m_Log) { m_Log.Append(e.Data).Append('\n'); } };
			m_Process.BeginOutputReadLine();
			m_Process.BeginErrorReadLine();
		}

		public void Do(string command)
		{
			m_Process.StandardInput.WriteLine(command);
			m_Process.StandardInput.Flush();
		}

		/// Whether the device's screen shows the text (asks for the screen, and answers from the last one).
		public bool Sees(string text)
		{
			if ((DateTime.Now - m_Asked).TotalMilliseconds < 150)
			{
				return false;
			}
			bool seen;
			lock (m_Screen)
			{
				seen = m_Screen.ToString().Contains(text);
				m_Screen.Clear();
			}
			m_Asked = DateTime.Now;
			Do("screen");
			return seen;
		}

		/// A tap on this device, then the wait, with the other device's frames running, until what it
		/// leads to shows.
		public void Tap(string command, string then, Action<Func<bool>, string> wait)
		{
			Do(command);
			if (then != null)
			{
				wait(() => Sees(then), "other device: " + then);
				Look(200, wait);
			}
		}

		/// A while for the device's frames to run (as a player looks before tapping).
		static void Look(int milliseconds, Action<Func<bool>, string> wait)
		{
			Stopwatch clock = Stopwatch.StartNew();
			wait(() => clock.ElapsedMilliseconds >= milliseconds, "a look");
		}

		/// From Title to My page with the user's transfer code.
		public void Transfer(string code, Action<Func<bool>, string> wait)
		{
			wait(() => Sees("m_ButtonTransferInput"), "other device: title");
			// The title opens over its own frames, which a busy machine runs slower than the clock.
			Do("frames 30");
			Look(1000, wait);
			Tap("click m_ButtonTransferInput", "m_Input", wait);
			Do("input m_Input " + code);
			Tap("click CmnTransferCodeInputWindow/ButtonOK", "m_ButtonOk", wait);
			Tap("click m_ButtonOk", "MypageTop", wait);
		}

		public void AssertNoException()
		{
			lock (m_Log)
			{
				Assert.DoesNotContain("[Exception]", m_Log.ToString());
			}
		}

		public void Dispose()
		{
			Do("quit");
			if (!m_Process.WaitForExit(5000))
			{
				m_Process.Kill();
			}
			m_Process.WaitForExit();
			m_Process.Dispose();
		}
	}
}
