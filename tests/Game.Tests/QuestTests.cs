using DrariLia;
using UnityEngine;
using Xunit;

/// Quest by taps from My page: areas and stages, the stage check, stamina, the parts-count warning,
/// restrictions, limited quests with a companion, and the result of a won battle.
public class QuestTests : PlayerGameTest
{
	[Fact]
	public void TwoStagesOfOneAreaEachStartTheirOwnBattle()
	{
		ServerAccount account = SavedUser();
		ToQuest("1_Quest", SceneName.Quest);
		TapRow("第1章 はじめての試合");
		RunUntil(() => LabelShowing("市街地戦") != null, "the second stage");
		// Back to the area list: both areas again.
		Tap("click m_ObjBackButton");
		RunUntil(() => Player.Find("QuestTop/m_Adapter/0/QuestListItemArea(Clone)") != null && Player.Find("QuestTop/m_Adapter/1/QuestListItemArea(Clone)") != null, "both areas after Back");
		Assert.Equal("Quest:40000", Text("m_ObjCaption/title"));
		TapRow("第1章 はじめての試合");
		TapRow("練習試合");
		Assert.Equal("5", Text("QuestStageCheck/m_ActionPointLabel"));

		// Nobody else plays yet: no companion to take.
		Tap("click ButtonFriend");
		RunUntil(() => Player.Find("m_ButtonOk") != null, "the no-companion dialog");
		Tap("click m_ButtonOk");
		Frames(30);
		Sortie(account, 1, 25);

		// The app is started again before the battle begins.
		Engine.Reset();
		Engine.LoadScene(SceneName.Title);
		ToQuest("1_Quest", SceneName.Quest);
		TapRow("第1章 はじめての試合");
		TapRow("市街地戦");
		Assert.Equal("10", Text("QuestStageCheck/m_ActionPointLabel"));
		Sortie(account, 2, 15);
		lock (Server.State)
		{
			Assert.Equal(1, account.StagePlays[1]);
			Assert.Equal(1, account.StagePlays[2]);
			Assert.Empty(account.ClearedStages);
		}
		AssertNoException();
	}

	[Fact]
	public void PartsOverTheLimitAreWarnedOfBeforeASortie()
	{
		ServerAccount account = SavedUser();
		lock (Server.State)
		{
			for (int i = account.Parts.Count; i <= account.PartsMax; i++)
			{
				account.AddPart(502001);
			}
		}
		ToQuest("1_Quest", SceneName.Quest);
		RunUntil(() => Player.Find("DialogNumOver/m_ButtonNo") != null, "the parts-count warning");
		Assert.Equal("Common:26601\nCommon:26604", Text("DialogNumOver/m_LabelMessage"));
		Tap("click DialogNumOver/m_ButtonNo");
		ReachScene(SceneName.Formation);
		AssertNoException();
	}

	[Fact]
	public void AStageRefusedForStaminaIsPlayedAfterStonesRecoverIt()
	{
		ServerAccount account = SavedUser();
		lock (Server.State)
		{
			account.Stamina = 3;
			account.StaminaTime = Server.State.Now;
		}
		ToQuest("1_Quest", SceneName.Quest);
		TapRow("第1章 はじめての試合");
		TapRow("練習試合");

		Tap("click m_AttackButton");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the offer to recover stamina with stones");
		lock (Server.State)
		{
			Assert.Empty(Server.State.Battles);
		}
		Tap("click m_ButtonYes");
		RunUntil(() => Player.Find("m_ButtonOk") != null, "the recovered dialog");
		Tap("click m_ButtonOk");
		Assert.Equal("30", Text("ap/m_LabelValue"));
		Assert.Equal("25", Text("realMoney/m_LabelValue"));
		Frames(30);
		Sortie(account, 1, 25);
		lock (Server.State)
		{
			Assert.Equal(25, account.Stones);
		}
		AssertNoException();
	}

	[Fact]
	public void ARestrictedStageShowsItsRestrictionAndRefusesTheSortie()
	{
		SavedUser();
		ToQuest("1_Quest", SceneName.Quest);
		TapRow("第2章 制限試合");
		TapRow("軽戦車限定戦");
		Assert.Equal("コスト2以下", Text("QuestStageCheck/m_CostLimitLabel"));

		Tap("click m_RestrictObj");
		RunUntil(() => Player.Find("QuestAttackRestrict/m_LabelChara") != null, "the restriction");
		Assert.Equal("3/2", Text("QuestAttackRestrict/m_LabelCost"));
		Assert.Equal("桜井 葵", Text("QuestAttackRestrict/m_LabelChara"));
		Assert.Equal("IV号D", Text("QuestAttackRestrict/m_LabelPanzer"));
		Tap("click QuestAttackRestrict/m_ButtonClose");
		Frames(30);

		// The platoon breaks the restriction: the sortie is refused before the server is asked.
		Tap("click m_AttackButton");
		RunUntil(() => Player.Find("m_ButtonOk") != null, "the refusal");
		Tap("click m_ButtonOk");
		Frames(30);
		Assert.Equal(SceneName.Quest, Application.loadedLevelName);
		lock (Server.State)
		{
			Assert.Empty(Server.State.Battles);
		}
		AssertNoException();
	}

	[Fact]
	public void TheHeadersLimitedQuestButtonOpensALimitedQuestOpenNow()
	{
		ServerAccount account = SavedUser();
		ToQuest("m_LimitedQuestButton", SceneName.Quest_Limited);
		RunUntil(() => LabelShowing("期間限定 雪原の遭遇戦") != null, "the limited quest");
		// Open to the end of this month: the time left shows on the area.
		Assert.StartsWith("残り", Text("m_LimitTimer/m_LimitLabel"));
		TapRow("期間限定 雪原の遭遇戦");
		TapRow("雪原の遭遇戦");
		Assert.Equal("12", Text("QuestStageCheck/m_ActionPointLabel"));
		Sortie(account, 4, 18);
		AssertNoException();
	}

	[Fact]
	public void AWonBattlesResultShowsWhatTheServerGranted()
	{
		ServerAccount other;
		lock (Server.State)
		{
			other = Server.State.CreateAccount("Companion", "phrase2", string.Empty, "android");
		}
		ServerAccount account = SavedUser();
		ToQuest("1_Quest", SceneName.Quest);
		TapRow("第1章 はじめての試合");
		TapRow("練習試合");

		// A companion who is not a friend yet lends a tank for the friend points the list offers.
		Tap("click ButtonFriend");
		RunUntil(() => LabelShowing("Companion") != null, "the companion list");
		Assert.Equal("5pt", Text("m_uiPointLabel"));
		TapRow("Companion");
		RunUntil(() => Player.Find("m_FriendExist") != null, "the chosen companion");
		Frames(30);
		Sortie(account, 1, 25);
		RunUntil(() => Player.Find("startButton") != null, "the start menu");
		Assert.Contains(BattleManager.Instance.GetPanzers(Battle.Group.Left), p => p.userID == other.UserId);

		// Start, then ready each turn until the enemy is beaten: a win offers no continue.
		Frames(30);
		Tap("click startButton");
		ReadyEachTurnUntil(() => Application.loadedLevelName == SceneName.Result, "the enemy beaten");
		ReachScene(SceneName.Result);

		// The companion, offered as a friend, and the friend points.
		RunUntil(() => Player.Find("ResultWinFriend/ButtonNext") != null, "the companion");
		Assert.Equal("Companion", Text("ResultWinFriend/m_FriendNameLavel"));
		Assert.Equal("5", Text("ResultWinFriend/m_FriendPointValLavel"));
		Tap("click ResultWinFriend/ButtonNext");

		// The mission (no tank lost) and its reward.
		RunUntil(() => Player.Find("ResultClearReward/ButtonNext") != null, "the mission reward");
		Assert.Equal("戦車の魂", Text("ResultClearReward/m_ItemNameLabel"));
		Assert.Equal("1", Text("ResultClearReward/m_ItemNumLabel"));
		Tap("click ResultClearReward/ButtonNext");

		// Experience, money and the enemy tank's drop; a tap opens the drops.
		RunUntil(() => Player.Find("ResultTrainingReward/m_UserExpLabel") != null, "the rewards");
		Assert.Equal("30", Text("ResultTrainingReward/m_UserExpLabel"));
		Assert.Equal("300", Text("ResultTrainingReward/m_MoneyLabel"));
		Assert.Equal("ボンド", Text("ResultListItemDrop(Clone)/m_ItemNameLabel"));
		Tap("tap 160 240");
		Frames(2);
		Tap("click m_NextButtonObj");

		// The crew's experience and the level-up of the leading team's crew.
		RunUntil(() => Player.Find("ResultPlatoonInfo/m_LeftButtonObj") != null, "the platoon");
		Assert.Equal("100", Text("ResultPlatoonInfo/m_CharaExpLabel"));
		Assert.Equal("2", Text("01_ResultTeamInfo/m_ExistObj/m_LevelUp/m_CharaIcon/m_GroupLevel/m_LabelValue"));
		lock (Server.State)
		{
			Assert.Equal(30, account.Exp);
			Assert.Equal(3300, account.GameMoney);
			Assert.Equal(11, account.Count(ServerCatalogue.ITEM_BOND));
			Assert.Equal(31, account.FreeStone);
			Assert.Equal(QuestRoutes.COMPANION_POINT_OTHER, account.FriendPoint);
			Assert.Contains(1, account.ClearedMissions);
			Assert.All(account.SelectedPlatoon.teams, t => Assert.All(t.card_ids, id => Assert.Equal(2, account.FindCard(id).level)));
		}

		// The team's crew, each with the level before and after.
		Tap("click 01_ResultTeamInfo");
		RunUntil(() => Player.Find("ResultStudentLvUpInfo/01_ResultCharaInfo/m_LevelUpObj") != null, "the team's crew");
		Assert.Equal("2", Text("ResultStudentLvUpInfo/01_ResultCharaInfo/m_NowLevelLabel"));
		Tap("click ResultStudentLvUpInfo/ButtonClose");
		RunUntil(() => Player.Find("ResultStudentLvUpInfo") == null, "the crew closed");

		// Continue goes back to the quest.
		Tap("click ResultPlatoonInfo/m_LeftButtonObj");
		ReachScene(SceneName.Quest);
		AssertNoException();
	}

	//----------------------------------------------------------------
	/// From Title to the quest scene by a front menu button.
	void ToQuest(string button, string scene)
	{
		StartFromTitle();
		ReachScene(SceneName.Mypage);
		RunUntil(() => Player.Find("MypageTop") != null, "my page");
		Frames(30);
		Tap("click " + button);
		ReachScene(scene);
	}

	/// Sorties from the stage check: the battle scene opens on the server's room for the stage,
	/// which took the stage's stamina.
	ServerBattle Sortie(ServerAccount account, int stageId, int staminaLeft)
	{
		Tap("click m_AttackButton");
		ReachScene(SceneName.Battle);
		lock (Server.State)
		{
			ServerBattle battle = Server.State.Battles[LantaTec.RuntimeData.CurrentBattleId];
			Assert.Equal(stageId, battle.Stage.stage_id);
			Assert.Equal(staminaLeft, account.Stamina);
			return battle;
		}
	}

	static string Text(string path)
	{
		return Player.Find(path).GetComponent<UILabel>().text;
	}
}
