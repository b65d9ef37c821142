using DrariLia;
using UnityEngine;
using Xunit;

/// Title, start-up and log-in, driven from the Title scene.
public class StartTests : PlayerGameTest
{
	[Fact]
	public void NewUserPlaysTheTutorialBattlesThenFollowsTheForcedTutorialsArrowsToItsEnd()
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
		// A name the server refuses as too long is revised, with the reason shown.
		Tap("input m_uiInputUserName TesterTester");
		Tap("click ButtonConfirm");
		Tap("click ButtonOK");
		RunUntil(() => Player.Find("m_objRevise/ButtonRevise") != null, "the name refused");
		Assert.Equal("Tutorial:400040", Player.Find("m_uiInfoUserName").GetComponent<UILabel>().text);
		Tap("input m_uiInputUserName Tester");
		Tap("click ButtonRevise");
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

		// The login stamp's popups, then the forced tutorial: on each screen its arrow points at what
		// to tap, with the tap mask up. Between its steps there is no mask and My page is a tap away.
		RunUntil(() => Player.Find("CmnLoginStamp") != null, "the login stamp");
		Frames(10);
		Tap("tap 240 400");
		RunUntil(() => Player.Find("CmnLoginBonus/ButtonOK") != null, "the login bonus");
		Frames(10);
		Tap("click CmnLoginBonus/ButtonOK");
		TapArrowTarget("4_Gacha");
		DrawTheForcedGacha();

		TapArrowTarget("3_Formation");
		ReachScene(SceneName.Formation);
		TapArrowTarget("m_ObjButtonPlatoon");
		TapArrowTarget("02_FormationSimpleTeamInfo");
		Click("ButtonRecommend");
		Click("FormationTeamComposition/m_ButtonDecide");
		TapArrowTarget("m_ButtonDecide");
		RunUntil(() => !Player.Find("FormationPlatoonCustom/m_ButtonDecide").GetComponent<UIButton>().isEnabled, "the platoon saved");
		ToMypage();

		// Another player, whom the quest offers as a companion.
		lock (Server.State)
		{
			Server.State.CreateAccount("Companion", "phrase2", string.Empty, "android");
		}
		TapArrowTarget("1_Quest");
		ReachScene(SceneName.Quest);
		foreach (string target in new[] { "QuestListItemArea(Clone)", "QuestListItemStage(Clone)", "m_FriendNothing", "QuestListItemFriend(Clone)", "m_AttackButton" })
		{
			TapArrowTarget(target);
		}
		ReachScene(SceneName.Battle);
		foreach (string target in new[] { "startButton", "BattleAutoOrderListItem(Clone)", "Defense", "m_ReadyButton" })
		{
			ReadTutorialMessage();
			TapArrowTarget(target);
		}
		// The rest of the second battle: its explanations and arrows, and ready when no mask is up.
		RunUntil(() =>
		{
			if (!MaskUp())
			{
				GameObject ready = Player.Find("m_ReadyButton");
				if (ready != null && ready.GetComponent<UIButton>().isEnabled)
				{
					Tap("click m_ReadyButton");
				}
			}
			else if (Player.Find("m_ObjTap") != null)
			{
				Tap("click m_ClickMaskObj");
			}
			else if (Player.Find("CmnTutorialArrowClick_parent") != null)
			{
				Tap("click " + PathOf(ArrowTarget().GetComponentInChildren<UIButton>().transform));
			}
			return Application.loadedLevelName == SceneName.Result;
		}, "the second battle's result", 20000);
		Click("ResultWinFriend/ButtonNext");
		ReadTutorialMessage();
		ReadTutorialMessage();
		TapArrowTarget("m_NextButtonObj");
		ReadTutorialMessage();
		Click("ResultTutorialWindow/ButtonClose");
		ReadTutorialMessage();
		ReachScene(SceneName.Mypage);

		TapArrowTarget("4_Gacha");
		DrawTheForcedGacha();

		// The chain has ended (9999): My page's own explanation plays once, then nothing is masked.
		ReadTutorialMessage();
		Assert.False(SaveDataAccessor<SDUserData>.Data.user.IsNeedTutorial(9999));
		lock (Server.State)
		{
			Assert.Contains(9999, Server.State.Accounts[SaveDataAccessor<SDUserData>.Data.user.userID].Tutorials);
		}
		Assert.False(MaskUp());
		Assert.Null(Player.Find("CmnTutorialArrowClick_parent"));
		// A screen's explanation shows on its first visit only.
		Click("3_Formation");
		ReachScene(SceneName.Formation);
		ReadTutorialMessage();
		ToMypage();
		Frames(60);
		Assert.Null(Player.Find("m_ObjTap"));
		Assert.False(MaskUp());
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

	/// What the tutorial's arrow points at (the arrow is put under it).
	private static Transform ArrowTarget()
	{
		return Player.Find("CmnTutorialArrowClick_parent").transform.parent;
	}

	/// Waits for the tutorial's arrow on the shown screen, checks what it points at and taps the
	/// button there.
	private static void TapArrowTarget(string name)
	{
		RunUntil(() => Player.Find("CmnTutorialArrowClick_parent") != null && Player.Find("m_FadeSprite") == null, "an arrow at " + name, 10000);
		Frames(10);
		Assert.True(MaskUp());
		Assert.Equal(name, ArrowTarget().name);
		Tap("click " + PathOf(ArrowTarget().GetComponentInChildren<UIButton>().transform));
		Frames(2);
	}

	private void ToMypage()
	{
		Click("0_Mypage");
		ReachScene(SceneName.Mypage);
	}

	/// The forced gacha step: the page's draw and its decide, the movie, then back to My page.
	private void DrawTheForcedGacha()
	{
		ReachScene(SceneName.Gacha);
		TapArrowTarget("m_ButtonL");
		TapArrowTarget("m_ObjButtonDecide");
		ReachScene(SceneName.GachaMovie);
		for (int i = 0; i < 100 && Application.loadedLevelName == SceneName.GachaMovie; i++)
		{
			Tap("tap 100 100");
			Frames(3);
		}
		ReachScene(SceneName.Gacha);
		ToMypage();
	}
}
