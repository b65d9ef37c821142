using System.Collections.Generic;
using DrariLia;
using UnityEngine;
using Xunit;

/// The game started as its players start it: the player's scene registry, the Title scene, taps
/// through the player's commands, the server stand-in in this process and a fresh data folder.
public class StartTests : ServerGameTest
{
	readonly List<string> m_Exceptions = new List<string>();

	public StartTests()
	{
		Application.logMessageReceived += OnLog;
		SaveDataAccessor<SDUserData>.Data = null;
		Player.RegisterScenes();
		Engine.LoadScene(SceneName.Title);
	}

	public override void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		SaveDataAccessor<SDUserData>.Data = null;
		base.Dispose();
	}

	void OnLog(string condition, string stackTrace, LogType type)
	{
		if (type == LogType.Exception)
		{
			m_Exceptions.Add(condition);
		}
	}

	static void Tap(string command)
	{
		Player.Execute(command, 0);
	}

	void ReachScene(string name)
	{
		RunUntil(() => Application.loadedLevelName == name && SceneBase.Instance != null && SceneBase.Instance.name == name, "scene " + name);
		Frames(30);
		Assert.True(m_Exceptions.Count == 0, string.Join("\n", m_Exceptions));
	}

	void StartFromTitle()
	{
		RunUntil(() => Player.Find("ButtonStart") != null, "title top");
		Frames(30);
		Tap("click ButtonStart");
		ReachScene(SceneName.Startup);
	}

	[Fact]
	public void NewUserPlaysTheDemoBattleThenRegistersAndKeepsAPassPhrase()
	{
		StartFromTitle();
		ReachScene(SceneName.Battle);
		Assert.Equal(string.Empty, SaveDataAccessor<SDUserData>.Data.user.passPhrase);

		RunUntil(() => BattleManager.isOperationPhase, "the first turn's operation phase");
		// The end of the demo battle, as the battle reports it.
		((BattleScene)SceneBase.Instance).NotifyBattleFinish(Battle.ResultType.Win);
		ReachScene(SceneName.Startup);
		ReachScene(SceneName.Tutorial);
		RunUntil(() => Player.Find("m_uiInputUserName") != null, "name input");
		Tap("input m_uiInputUserName Tester");
		Tap("click m_uiPolicy");
		Tap("send TurorialRegister OnClickButton_Confirm");
		Frames(10);
		Tap("send TurorialRegister OnClickButton_Decide_OK");
		RunUntil(() => ((TutorialScene)SceneBase.Instance).m_SceneParam.m_StartupEnable, "the account");
		Assert.Single(Server.State.Accounts);

		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		Assert.False(string.IsNullOrEmpty(SaveDataAccessor<SDUserData>.Data.user.passPhrase));
	}

	/// A user saved on this device as the game saves one: id, pass phrase and read tutorials.
	static void SaveUser(uint userId, string passPhrase)
	{
		SaveDataAccessor<SDUserData>.Load();
		SDUserData data = SaveDataAccessor<SDUserData>.Data;
		data.user.userID = userId;
		data.user.passPhrase = passPhrase;
		foreach (int tutorial in new[] { 1000, 1010, 1020, 1070, 1080, 1090 })
		{
			data.user.SetTutorialReadFlag(tutorial);
		}
		SaveDataAccessor<SDUserData>.Save();
		SaveDataAccessor<SDUserData>.Data = null;
	}

	[Fact]
	public void SavedUserAuthenticatesAndReachesMypage()
	{
		ServerAccount account;
		lock (Server.State)
		{
			account = Server.State.CreateAccount("Tester", "phrase", string.Empty, "android");
		}
		SaveUser(account.UserId, "phrase");

		StartFromTitle();
		ReachScene(SceneName.Mypage);
		Assert.Equal(account.UserId, HttpRequestManager.UserId);
		Assert.Equal(Server.State.Accounts[account.UserId].AuthToken, HttpRequestManager.AuthToken);
	}

	[Fact]
	public void TransferCodePublishedByOneUserBringsThatUserBackOnAFreshDataFolder()
	{
		ServerAccount account;
		lock (Server.State)
		{
			account = Server.State.CreateAccount("Tester", "phrase", string.Empty, "android");
		}
		SaveUser(account.UserId, "phrase");
		RunUntil(() => Player.Find("ButtonTransferPublish") != null, "title top");
		Frames(30);
		Tap("click ButtonTransferPublish");
		RunUntil(() => Player.Find("m_CodeLavel") != null, "published code");
		string code = Player.Find("m_CodeLavel").GetComponent<UILabel>().text;
		Assert.False(string.IsNullOrEmpty(code));

		// Another device: a fresh data folder and a fresh start.
		string otherDevice = DataDir + "-other";
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", otherDevice);
		SaveDataAccessor<SDUserData>.Data = null;
		Engine.Reset();
		Engine.LoadScene(SceneName.Title);
		RunUntil(() => Player.Find("ButtonTransferInput") != null, "title top");
		Frames(30);
		Tap("click ButtonTransferInput");
		RunUntil(() => Player.Find("m_Input") != null, "code input");
		Tap("input m_Input " + code);
		Tap("send CmnTransferCodeInputWindow OnClickOK");
		RunUntil(() => Player.Find("ButtonOk") != null, "transfer done dialog");
		Tap("click ButtonOk");
		ReachScene(SceneName.Startup);

		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		SDUserData.UserData user = SaveDataAccessor<SDUserData>.Data.user;
		Assert.Equal(account.UserId, user.userID);
		Assert.Equal(Server.State.Accounts[account.UserId].PassPhrase, user.passPhrase);
		Assert.NotEqual("phrase", user.passPhrase);
		System.IO.Directory.Delete(otherDevice, true);
	}
}
