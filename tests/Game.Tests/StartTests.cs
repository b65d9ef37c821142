using DrariLia;
using UnityEngine;
using Xunit;

/// Title, start-up and log-in, driven from the Title scene.
public class StartTests : PlayerGameTest
{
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

	[Fact]
	public void SavedUserAuthenticatesAndReachesMypage()
	{
		ServerAccount account = SavedUser();

		StartFromTitle();
		ReachScene(SceneName.Mypage);
		Assert.Equal(account.UserId, HttpRequestManager.UserId);
		Assert.Equal(Server.State.Accounts[account.UserId].AuthToken, HttpRequestManager.AuthToken);
	}

	[Fact]
	public void TransferCodePublishedByOneUserBringsThatUserBackOnAFreshDataFolder()
	{
		ServerAccount account = SavedUser();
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
		Tap("click CmnTransferCodeInputWindow/ButtonOK");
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
