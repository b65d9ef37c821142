using Battle;
using DrariLia;
using LantaTec;
using UnityEngine;
using Xunit;

/// Battles as a player plays them: the start and ready buttons, orders, map taps, the pause menu,
/// the captain skill, continue and resume.
public class BattleTests : PlayerGameTest
{
	[Fact]
	public void AMoveOrderAndReadyMoveTheTankToTheTappedHex()
	{
		EnterQuestBattle();
		BattlePanzer tank = BattleManager.Instance.GetPanzers(Group.Left)[0];
		Vector2i target = new Vector2i(tank.currentPos.x + 3, tank.currentPos.y);

		// The manual order makes the tank selectable; a map tap sets its target and route.
		// The other tank's order window is opened, then closed by a tap on the list.
		Tap("click BattleAutoOrder_Left/m_ListItemAdapter/1/BattleAutoOrderListItem(Clone)/m_OrderButtonObj");
		RunUntil(() => Player.Find("OrderSelectWindow") != null, "order window");
		Tap("click BattleAutoOrder_Left/EnemyList");
		RunUntil(() => Player.Find("OrderSelectWindow") == null, "order window closed");
		Tap("click m_OrderButtonObj");
		RunUntil(() => Player.Find("OrderSelectWindow") != null, "order window");
		Tap("click Nothing");
		Frames(10);
		TapHex(target);
		RunUntil(() => Player.Find("BattleCourceArrow") != null, "facing arrows");
		Tap("click Right");
		Assert.Equal(target, tank.targetPos);

		Tap("click m_ReadyButton");
		RunUntil(() => BattleData.currentTurn == 2 && BattleManager.isOperationPhase, "the next turn");
		Assert.Equal(target, tank.currentPos);
		AssertNoException();
	}

	[Fact]
	public void RetireFromThePauseMenuEndsTheBattleOnTheServerAndGoesToMypage()
	{
		ServerAccount account = EnterQuestBattle();
		Tap("click m_MenuButton");
		RunUntil(() => Player.Find("m_ButtonRetire") != null, "pause window");
		// The pause window's setup button opens the options.
		Tap("click ButtonSetup");
		RunUntil(() => Player.Find("CmnOptionMenu/m_BGM") != null, "the options");
		Tap("click CmnOptionMenu/ButtonClose");
		RunUntil(() => Player.Find("CmnOptionMenu") == null, "the options closed");
		Tap("click m_ButtonRetire");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "retire dialog");
		Tap("click m_ButtonYes");
		ReachScene(SceneName.Mypage);
		lock (Server.State)
		{
			Assert.Equal((int)ResultType.Retire, Server.State.Battles[RuntimeData.CurrentBattleId].Results[account.UserId]);
		}
		AssertNoException();
	}

	[Fact]
	public void TheCaptainSkillChosenOnAFullGaugeRaisesTheAttackOfEveryTank()
	{
		EnterQuestBattle();
		BattlePanzer tank = BattleManager.Instance.GetPanzers(Group.Left)[1];
		int attack = tank.parameter.attack;
		Assert.False(Player.Find("m_ButtonAction").GetComponent<UIButton>().isEnabled);

		// The gauge fills by the turn; the skill is chosen with its toggle and runs with the turn.
		Tap("click m_ReadyButton");
		RunUntil(() => BattleData.currentTurn == 2 && BattleManager.isOperationPhase, "the next turn");
		Tap("click m_ButtonAction");
		Assert.True(Player.Find("m_ButtonAction").GetComponent<UIToggle>().value);
		Tap("click m_ReadyButton");
		RunUntil(() => Player.Find("BattleFontBuff/Label") != null, "the skill's popup");
		Assert.Equal("攻撃力アップ", Player.Find("BattleFontBuff/Label").GetComponent<UILabel>().text);
		RunUntil(() => BattleManager.isActionPhaseFinish == false, "the action phase");
		Assert.Equal(attack * 120 / 100, tank.parameter.attack);
		Assert.False(Player.Find("m_ButtonAction").GetComponent<UIToggle>().value);
		AssertNoException();
	}

	[Fact]
	public void ContinueAfterALossSpendsStonesAndBringsTheTanksBack()
	{
		// Tanks one hit from wrecked lose the city stage for sure, and stones for one go.
		ServerAccount account = EnterQuestBattle(a =>
		{
			a.FreeStone = 10;
			a.Tanks.ForEach(t => t.hp_current = 1);
		}, "市街地戦");
		string tanks = Player.Find("m_LabelLeftPanzerNum").GetComponent<UILabel>().text;
		string hit = null;
		ReadyEachTurnUntil(() =>
		{
			GameObject popup = Player.Find("BattleDamagePopup/m_UILabel");
			hit = (popup != null) ? popup.GetComponent<UILabel>().text : hit;
			return Player.Find("BattleContinue") != null;
		}, "the continue dialog after a loss");
		// A hit showed its damage; its popup went when its clip ended.
		Assert.Matches("^[0-9]+$", hit);
		Assert.Null(Player.Find("BattleDamagePopup"));
		Assert.Equal("10", Player.Find("m_AllowHasVMoneyLabel").GetComponent<UILabel>().text);
		Assert.Equal("0", Player.Find("m_LabelLeftPanzerNum").GetComponent<UILabel>().text);
		int turn = BattleData.currentTurn;

		Tap("click ButtonYes");
		RunUntil(() => BattleData.currentTurn == turn + 1 && BattleManager.isOperationPhase, "the next turn");
		Assert.Equal(tanks, Player.Find("m_LabelLeftPanzerNum").GetComponent<UILabel>().text);
		lock (Server.State)
		{
			Assert.Equal(10 - BattleRoutes.CONTINUE_PRICE, Server.State.Accounts[account.UserId].Stones);
			Assert.Empty(Server.State.Battles[RuntimeData.CurrentBattleId].Results);
		}
		AssertNoException();
	}

	[Fact]
	public void AfterARestartTheSavedBattleIsOfferedAndGoesOnAtItsTurn()
	{
		EnterQuestBattle();
		Tap("click m_ReadyButton");
		RunUntil(() => BattleData.currentTurn == 2 && BattleManager.isOperationPhase, "the next turn");
		BattlePanzer tank = BattleManager.Instance.GetPanzers(Group.Left)[0];
		Vector2i position = tank.currentPos;
		int life = tank.parameter.currentLife;

		// The game starts again on this device.
		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDBattleInitData>.Data = null;
		SaveDataAccessor<SDBattleData>.Data = null;
		RuntimeData.CurrentBattleId = 0;
		Engine.Reset();
		Engine.LoadScene(SceneName.Title);
		StartFromTitle();
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the resume dialog");
		Assert.Equal("Battle:50900", Player.Find("m_LabelMessage").GetComponent<UILabel>().text);
		Tap("click m_ButtonYes");
		ReachScene(SceneName.Battle);
		RunUntil(() => BattleManager.isOperationPhase, "the resumed turn");
		Assert.Equal(2, BattleData.currentTurn);
		tank = BattleManager.Instance.GetPanzers(Group.Left)[0];
		Assert.Equal(position, tank.currentPos);
		Assert.Equal(life, tank.parameter.currentLife);
		AssertNoException();
	}

	//----------------------------------------------------------------
	/// A saved user's battle on a stage of the first area (the first stage unless one is named),
	/// entered by taps from My page through Quest and started with its start button.
	private ServerAccount EnterQuestBattle(System.Action<ServerAccount> prepare = null, string stage = "練習試合")
	{
		ServerAccount account = SavedUser();
		lock (Server.State)
		{
			prepare?.Invoke(account);
		}
		StartFromTitle();
		ReachScene(SceneName.Mypage);
		RunUntil(() => Player.Find("MypageTop") != null, "my page");
		Frames(30);
		Tap("click 1_Quest");
		ReachScene(SceneName.Quest);
		TapRow("第1章 はじめての試合");
		TapRow(stage);
		Tap("click m_AttackButton");
		ReachScene(SceneName.Battle);
		RunUntil(() => Player.Find("startButton") != null, "start menu");
		Tap("click startButton");
		RunUntil(() => BattleManager.isOperationPhase, "the first turn");
		return account;
	}

	/// A finger on the hex, where the map shows it.
	private void TapHex(Vector2i hex)
	{
		MEMapControl map = BattleManager.mapControl;
		float pixel = UIRoot.GetPixelSizeAdjustment(map.gameObject);
		Vector2 pos = map.GetHex2Pos(hex);
		Vector2 screen = new Vector2((pos.x * map.GetScale().x - map.GetPosition().x) / pixel + Screen.width / 2f,
			(pos.y * map.GetScale().y - map.GetPosition().y) / pixel + Screen.height / 2f);
		Tap("tap " + screen.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + screen.y.ToString(System.Globalization.CultureInfo.InvariantCulture));
		Frames(3);
	}
}
