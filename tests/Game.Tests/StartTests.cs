using DrariLia;
using UnityEngine;
using Xunit;

/// Title, start-up and log-in, driven from the Title scene.
public class StartTests : PlayerGameTest
{
	[Fact]
	public void NewUserPlaysTheDemoBattleRegistersAndPlaysTheTutorialBattleToMypage()
	{
		StartFromTitle();
		ReachScene(SceneName.Battle);
		Assert.Equal(string.Empty, SaveDataAccessor<SDUserData>.Data.user.passPhrase);
		// The demo battle plays itself; its explanations (one a turn, while it lasts) wait for a tap.
		RunUntil(() =>
		{
			if (Application.loadedLevelName == SceneName.Battle && Player.Find("m_ObjTap") != null)
			{
				Tap("click m_ClickMaskObj");
			}
			return Application.loadedLevelName == SceneName.Tutorial;
		}, "the registration", 10000);

		ReadTutorialMessage();
		RunUntil(() => Player.Find("m_uiInputUserName") != null, "name input");
		Tap("input m_uiInputUserName Tester");
		// The policy is read before it is accepted.
		Tap("click PolicyView");
		RunUntil(() => Player.Find("WebViewDialog/ButtonClose") != null, "the policy");
		Tap("click WebViewDialog/ButtonClose");
		RunUntil(() => Player.Find("WebViewDialog") == null, "the policy closed");
		Tap("click m_uiPolicy");
		Tap("click ButtonConfirm");
		Tap("click ButtonOK");
		ReadTutorialMessage();
		ReachScene(SceneName.Battle);
		Assert.Single(Server.State.Accounts);
		Assert.False(string.IsNullOrEmpty(SaveDataAccessor<SDUserData>.Data.user.passPhrase));

		// The tutorial battle: each step's explanation, then the button its arrow points at.
		foreach (string button in new[] { "startButton", "m_OrderButtonObj", "Attack", "m_ReadyButton" })
		{
			ReadTutorialMessage();
			Tap("click " + button);
		}
		ReadTutorialMessage();
		ReadTutorialMessage();
		RunUntil(() =>
		{
			GameObject ready = Player.Find("m_ReadyButton");
			if (ready != null && ready.GetComponent<UIButton>().isEnabled)
			{
				Tap("click m_ReadyButton");
			}
			return Application.loadedLevelName == SceneName.Title;
		}, "the end of the tutorial battle", 20000);
		StartFromTitle();
		ReachScene(SceneName.Mypage);
		AssertNoException();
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
		RunUntil(() => Player.Find("m_ButtonTransferPublish") != null, "title top");
		Frames(30);
		Tap("click m_ButtonTransferPublish");
		RunUntil(() => Player.Find("m_CodeLavel") != null, "published code");
		string code = Player.Find("m_CodeLavel").GetComponent<UILabel>().text;
		Assert.False(string.IsNullOrEmpty(code));

		// Another device: a fresh data folder and a fresh start.
		string otherDevice = DataDir + "-other";
		System.Environment.SetEnvironmentVariable("GAME_DATA_DIR", otherDevice);
		SaveDataAccessor<SDUserData>.Data = null;
		Engine.Reset();
		Engine.LoadScene(SceneName.Title);
		RunUntil(() => Player.Find("m_ButtonTransferInput") != null, "title top");
		Frames(30);
		Tap("click m_ButtonTransferInput");
		RunUntil(() => Player.Find("m_Input") != null, "code input");
		Tap("input m_Input " + code);
		Tap("click CmnTransferCodeInputWindow/ButtonOK");
		RunUntil(() => Player.Find("m_ButtonOk") != null, "transfer done dialog");
		Tap("click m_ButtonOk");
		ReachScene(SceneName.Startup);

		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		SDUserData.UserData user = SaveDataAccessor<SDUserData>.Data.user;
		Assert.Equal(account.UserId, user.userID);
		Assert.Equal(Server.State.Accounts[account.UserId].PassPhrase, user.passPhrase);
		Assert.NotEqual("phrase", user.passPhrase);
		System.IO.Directory.Delete(otherDevice, true);
	}

	/// Reads the tutorial's message to its end and taps to go on.
	private void ReadTutorialMessage()
	{
		RunUntil(() => Player.Find("m_ObjTap") != null, "a tutorial message", 10000);
		Tap("click m_ClickMaskObj");
		Frames(2);
	}
}
