/*
 * Drives Formation's menus the way a player does: taps by object path, waits with RunUntil for the
 * object or label that shows each step is done, then checks the server's account inside lock
 * (Server.State), as every server read or change in this file is done. Each test starts in
 * OpenFormation, which marks the saved user's tutorial as finished, lets a setup change the server
 * account, then goes from the title through My page to Formation's top. Lists are reached through
 * Row, which scans the index-named clones for a label text and an enabled button. Text reads a
 * label or gives null, so waits can poll for labels that do not exist yet.
 */
using System;
using System.Linq;
using DrariLia;
using UnityEngine;
using Xunit;

/// Formation's menus by taps: platoons and teams, crew and tank composition, parts, repair, frames,
/// selling, skill-up and awakening through their movies, the album and a catalogue's sort.
public class FormationTests : PlayerGameTest
{
	[Fact]
	public void ACrewMemberSeatedAndATankSwappedAreKeptAfterAReload()
	{
		// The one added crew member is the one seated below; the assert on card_ids expects it as
		// card 6.
		ServerAccount account = OpenFormation(a => a.AddCard(401006));
		OpenTeam1();
		// The 04 icon is team 1's fourth seat, checked below as card_ids[3].
		Tap("click 0/FormationTeamCompositionListItem(Clone)/m_Grid/04_FormationCharaIcon/m_ObjEmpty");
		RunUntil(() => Player.Find("FormationCharaComposition/m_ButtonDecide") != null, "crew composition");
		// Row 0 of the crew list is the remove choice, so the crew members start at row 1.
		Assert.NotNull(Player.Find("0/FormationCharaCompositionListItem(Clone)/m_ObjRemove"));
		// Row returns only the row's path, so the button's path is added again to make the tap
		// target.
		Tap("click " + Row("FormationCharaCompositionListItem", "m_LabelName", "黒川 澪", "m_ObjChara/m_ButtonSelect") + "/m_ObjChara/m_ButtonSelect");
		Tap("click FormationCharaComposition/m_ButtonDecide");
		RunUntil(() => Player.Find("FormationTeamComposition") != null, "team composition");
		Tap("click 0/FormationTeamCompositionListItem(Clone)/m_ObjPanzer");
		RunUntil(() => Player.Find("FormationPanzerComposition/m_ButtonDecide") != null, "tank composition");
		// The tap is kept in a variable because the same tank is chosen twice, before and after
		// the refine.
		string tank38t = "click " + Row("FormationPanzerCompositionListItem", "m_PanzerIcon/m_NameLabel", "38(t)", "m_ButtonSelect") + "/m_ButtonSelect";
		Tap(tank38t);
		// Another refine rebuilds the list with nothing chosen, so decide is off until a tank is.
		Tap("click FormationPanzerComposition/ButtonSort");
		Tap("click Refine1");
		Tap("click CmnSort/m_ButtonDecide");
		// Five frames let the sorted list rebuild before decide's state is read.
		Frames(5);
		Assert.False(Player.Find("FormationPanzerComposition/m_ButtonDecide").GetComponent<UIButton>().isEnabled);
		Tap(tank38t);
		Tap("click FormationPanzerComposition/m_ButtonDecide");
		RunUntil(() => Player.Find("FormationTeamComposition/m_ButtonDecide") != null, "team composition");
		Tap("click FormationTeamComposition/m_ButtonDecide");
		RunUntil(() => Player.Find("FormationPlatoonCustom") != null, "platoon");
		Tap("click FormationPlatoonCustom/m_ButtonDecide");
		// Decide turning disabled is the sign that the platoon's save finished.
		RunUntil(() => !Player.Find("FormationPlatoonCustom/m_ButtonDecide").GetComponent<UIButton>().isEnabled, "the platoon saved");
		lock (Server.State)
		{
			// Team 1 now holds tank 2 and the new crew member, while team 2 still holds tank 1.
			ServerAccount.Team team1 = account.FindPlatoon(1).teams.Find(t => t.team_no == 1);
			Assert.Equal(2, team1.tank_id);
			Assert.Equal(6, team1.card_ids[3]);
			Assert.Equal(1, account.FindPlatoon(1).teams.Find(t => t.team_no == 2).tank_id);
		}

		// Leaving for My page and coming back shows what Formation reads again, so the labels
		// below prove the change was kept.
		Tap("click 0_Mypage");
		ReachScene(SceneName.Mypage);
		Tap("click 3_Formation");
		ReachScene(SceneName.Formation);
		RunUntil(() => Player.Find("FormationTop") != null, "formation top");
		Tap("click m_ObjButtonPlatoon");
		// The child name m_GirdTeam is used as the scene spells it.
		string team = "0/FormationPlatoonCustomListItem(Clone)/m_GirdTeam/01_FormationSimpleTeamInfo/";
		RunUntil(() => Player.Find(team + "m_PanzerIcon/m_NameLabel") != null, "platoon");
		Assert.Equal("38(t)", Text(team + "m_PanzerIcon/m_NameLabel"));
		Assert.Equal("黒川 澪", Text(team + "m_ObjTeam/Chara4/m_LabelCharaName"));
		AssertNoException();
	}

	[Fact]
	public void ATeamWithAnEmptyCaptainSeatIsRefused()
	{
		ServerAccount account = OpenFormation();
		OpenTeam1();
		// Team 2's captain moves to team 1's loader seat, leaving team 2 without a captain.
		Tap("click 0/FormationTeamCompositionListItem(Clone)/m_Grid/04_FormationCharaIcon/m_ObjEmpty");
		RunUntil(() => Player.Find("FormationCharaComposition/m_ButtonDecide") != null, "crew composition");
		Tap("click " + Row("FormationCharaCompositionListItem", "m_LabelName", "早川 凛", "m_ObjChara/m_ButtonSelect") + "/m_ObjChara/m_ButtonSelect");
		Tap("click FormationCharaComposition/m_ButtonDecide");
		RunUntil(() => Player.Find("FormationTeamComposition/m_ButtonDecide") != null, "team composition");
		// Team 2's empty captain seat (its 01 icon, row 1) shows the required mark.
		Assert.Equal("必須", Text("1/FormationTeamCompositionListItem(Clone)/m_Grid/01_FormationCharaIcon/m_ObjEmpty/Label"));
		Tap("click FormationTeamComposition/m_ButtonDecide");
		RunUntil(() => Player.Find("FormationPlatoonCustom") != null, "platoon");
		Tap("click FormationPlatoonCustom/m_ButtonDecide");
		RunUntil(() => Player.Find("DialogEmptySeat") != null, "the empty seat dialog");
		// Ten frames pass after the dialog so the server check runs after anything else the tap
		// set off.
		Frames(10);
		lock (Server.State)
		{
			// Team 2 still holds its two crew members on the server, so the refused platoon was
			// not saved.
			Assert.Equal(new[] { 4, 5 }, account.FindPlatoon(1).teams.Find(t => t.team_no == 2).card_ids);
		}
		AssertNoException();
	}

	[Fact]
	public void APartIsEquippedAndOneSold()
	{
		// The two added parts match the later asserts: the saved user holds six parts, so these
		// become parts 7 and 8.
		ServerAccount account = OpenFormation(a => { a.AddPart(502001); a.AddPart(502001); });
		Tap("click ButtonPanzerCatalog");
		RunUntil(() => Player.Find("PanzerCatalogListItem(Clone)") != null, "tank catalogue");
		Tap("click " + Row("PanzerCatalogListItem", "m_PanzerIcon/m_NameLabel", "IV号D", "m_ButtonListItem") + "/m_ButtonListItem");
		RunUntil(() => Player.Find("CmnPanzerDetailInfo/m_ObjGroupDetail/m_ObjRemodel") != null, "tank detail");
		Tap("click m_ObjRemodel");
		Tap("click m_ObjPartsChange/ButtonWeapon");
		RunUntil(() => Player.Find("PanzerPartsChangeCustom/m_ButtonDecide") != null, "parts change");
		// As in the crew list, row 0 of the parts list is the remove choice.
		Assert.NotNull(Player.Find("0/CmnPanzerPartsCatalogListItem(Clone)/m_ObjRemove"));
		// Sort0 is the later parts first: the part added last (8) comes first after the remove row.
		Tap("click PanzerPartsChangeCustom/ButtonSort");
		Tap("click Sort0");
		Tap("click CmnSort/m_ButtonDecide");
		Frames(5);
		// Row 1 is the first part after the remove row, which is part 8 after Sort0.
		Tap("click 1/CmnPanzerPartsCatalogListItem(Clone)/m_ButtonListItem");
		Tap("click PanzerPartsChangeCustom/m_ButtonDecide");
		RunUntil(() => Player.Find("CmnPanzerDetailInfo/m_ObjPartsChange") != null, "back at the tank");
		lock (Server.State)
		{
			// Part 1 left the tank (tank_id 0) and part 8 is now on tank 1.
			Assert.Equal(0, account.FindPart(1).tank_id);
			Assert.Equal(1, account.FindPart(8).tank_id);
		}

		ReloadFormation();
		Tap("click ButtonPartsCatalog");
		RunUntil(() => Player.Find("CmnPanzerPartsCatalogListItem(Clone)") != null, "parts catalogue");
		Tap("click PanzerPartsCatalog/ButtonMode");
		// ButtonMode switches the catalogue to the mode where a chosen row is offered in the sell
		// menu; Row takes the first matching row whose button is enabled.
		Tap("click " + Row("CmnPanzerPartsCatalogListItem", "m_LabelName", "IV号Dの主砲", "m_ButtonListItem") + "/m_ButtonListItem");
		Tap("click m_ObjSellMenu/m_ButtonSell");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the sell dialog");
		Tap("click m_ButtonYes");
		// 7/50 is the eight parts less the one sold.
		RunUntil(() => Text("PanzerPartsCatalog/m_LabelNum") == "7/50", "a part fewer");
		lock (Server.State)
		{
			Assert.Equal(7, account.Parts.Count);
			Assert.Equal(3000 + FormationRoutes.PARTS_SELL_PRICE * 2, account.GameMoney);
		}
		AssertNoException();
	}

	[Fact]
	public void ATankDamagedInABattleIsRepaired()
	{
		ServerAccount account = OpenFormation();
		// The battle runs first so the repair list has a tank with lost hit points.
		ServerAccount.Tank tank = PlayAQuestBattle(account);
		ServerCatalogue.TankMaster master = ServerCatalogue.FindTank(tank.item_id);
		Tap("click ButtonRepair");
		RunUntil(() => Player.Find("0/PanzerRepairFactoryListItem(Clone)") != null, "the garage");
		Tap("click 0/PanzerRepairFactoryListItem(Clone)/m_ObjButtonSelect");
		RunUntil(() => Player.Find("0/PanzerRepairSelectPanzerListItem(Clone)") != null, "the damaged tanks");
		// The repair list shows the damaged tank's current endurance as the server holds it.
		Assert.Equal(tank.hp_current.ToString(), Text("0/PanzerRepairSelectPanzerListItem(Clone)/m_PanzerIcon/m_EnduranceValueLabel"));
		Tap("click 0/PanzerRepairSelectPanzerListItem(Clone)");
		Tap("click m_ObjRepairButton");
		RunUntil(() => Text("0/PanzerRepairFactoryListItem(Clone)/m_ObjPanzer/m_LabelPanzerName") == master.short_name, "the tank in the garage");
		int stones;
		lock (Server.State)
		{
			// Garage slots are numbered from 1 on the server, while the list rows count from 0.
			Assert.Equal(tank.tank_id, account.Garages.Single(g => g.slot_no == 1).tank_id);
			// The stones are read here so the quick repair's price can be checked below.
			stones = account.Stones;
		}

		// The repair takes time; the quick completion pays stones.
		Tap("click 0/PanzerRepairFactoryListItem(Clone)/m_ObjButtonSelect");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the quick repair dialog");
		Tap("click m_ButtonYes");
		RunUntil(() => Player.Find("CompleteRepairDialog") != null, "the repair done");
		lock (Server.State)
		{
			// The repaired tank is back at its catalogue hit points and the garage slot is freed.
			Assert.Equal(master.hp, tank.hp_current);
			Assert.Empty(account.Garages);
			Assert.Equal(stones - FormationRoutes.REPAIR_QUICK_PRICE, account.Stones);
			Assert.Equal(account.Stones.ToString(), Text("m_CtrlUserInfo/realMoney/m_LabelValue"));
		}
		AssertNoException();
	}

	[Fact]
	public void AFrameIsBoughtAndAGarageSlot()
	{
		// The three added parts take ids above 6, which the assert below finds on the bought tank
		// 3.
		ServerAccount account = OpenFormation(a => { a.AddPart(502001); a.AddPart(503001); a.AddPart(504001); });
		Tap("click ButtonFrameBuy");
		RunUntil(() => Player.Find("0/PanzerFrameBuyListItem(Clone)") != null, "the frame shop");
		Assert.Equal("IV号D", Text("0/PanzerFrameBuyListItem(Clone)/m_LabelPanzerName"));
		Tap("click 0/PanzerFrameBuyListItem(Clone)");
		RunUntil(() => Player.Find("PanzerWindowFrameBuy") != null, "the buy dialog");
		Tap("click PanzerWindowFrameBuy/ButtonDecide");
		// 3/20 is the two saved tanks plus the bought one.
		RunUntil(() => Text("PanzerFrameBuy/m_LabelNum") == "3/20", "a tank more");
		lock (Server.State)
		{
			Assert.Equal(3, account.Tanks.Count);
			Assert.Equal(3, account.Parts.Count(p => p.tank_id == 3 && p.parts_id > 6));
			Assert.Equal(3000 - FormationRoutes.FRAME_PRICE * 2, account.GameMoney);
		}
		// A second tap on the same decide button leaves the shop for the bought tank's detail.
		Tap("click PanzerWindowFrameBuy/ButtonDecide");
		RunUntil(() => Text("CmnPanzerDetailInfo/m_LabelName") == "IV号D", "the bought tank");

		ReloadFormation();
		Tap("click ButtonRepair");
		// Row 2 is the third garage slot, beyond the two in use, whose select opens the slot
		// purchase.
		RunUntil(() => Player.Find("2/PanzerRepairFactoryListItem(Clone)") != null, "the garage");
		Tap("click 2/PanzerRepairFactoryListItem(Clone)/m_ObjButtonSelect");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the garage buy dialog");
		Tap("click m_ButtonYes");
		// Either result window counts as done, since the wait accepts both.
		RunUntil(() => Player.Find("DialogBuyGarageResult") != null || Player.Find("CompleteRepairDialog") != null, "the garage bought");
		lock (Server.State)
		{
			Assert.Equal(3, account.RepairSlotMax);
			// The saved user starts with 30 stones, so one extension's price is all that was
			// spent.
			Assert.Equal(30 - ShopRoutes.EXTEND_PRICE, account.Stones);
		}
		AssertNoException();
	}

	[Fact]
	public void TwoCrewMembersAreSold()
	{
		ServerAccount account = OpenFormation(a => { a.AddCard(401004); a.AddCard(401005); });
		Tap("click ButtonCharaCatalog");
		RunUntil(() => Player.Find("CharaCatalogListItem(Clone)") != null, "crew catalogue");
		// 7/50 is the five saved crew members plus the two added.
		Assert.Equal("7/50", Text("CharaCatalog/m_LabelNum"));
		Tap("click m_ObjModeButton");
		Tap("click " + Row("CharaCatalogListItem", "m_LabelName", "早川 凛", "m_ButtonListItem") + "/m_ButtonListItem");
		Tap("click " + Row("CharaCatalogListItem", "m_LabelName", "白石 楓", "m_ButtonListItem") + "/m_ButtonListItem");
		// The sell menu counts the two chosen crew members out of at most ten.
		Assert.Equal("2/10", Text("m_ObjSellMenu/m_LabelSellNum"));
		Tap("click m_ObjSellMenu/m_ButtonSell");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the sell dialog");
		Tap("click m_ButtonYes");
		RunUntil(() => Text("CharaCatalog/m_LabelNum") == "5/50", "two crew fewer");
		lock (Server.State)
		{
			// Only cards 1 to 5 remain: the two added ones, 6 and 7, were sold.
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, account.Cards.Select(c => c.card_id));
			Assert.Equal(3000 + FormationRoutes.CHARA_SELL_PRICE * 2, account.GameMoney);
		}
		AssertNoException();
	}

	[Fact]
	public void SkillUpGoesThroughItsMovieToItsResult()
	{
		// The two added crew members are the materials chosen below.
		ServerAccount account = OpenFormation(a => { a.AddCard(401004); a.AddCard(401005); });
		Tap("click ButtonCharaSkillUp");
		RunUntil(() => Player.Find("CharaCatalogListItem(Clone)") != null, "skill-up catalogue");
		Tap("click " + Row("CharaCatalogListItem", "m_LabelName", "桜井 葵", "m_ButtonListItem") + "/m_ButtonListItem");
		RunUntil(() => Player.Find("CharaMaterialSelect/m_ButtonDecide") != null, "material select");
		Tap("click " + Row("CharaCatalogListItem", "m_LabelName", "早川 凛", "m_ButtonListItem") + "/m_ButtonListItem");
		Tap("click " + Row("CharaCatalogListItem", "m_LabelName", "白石 楓", "m_ButtonListItem") + "/m_ButtonListItem");
		// The two materials together give 200 skill experience.
		Assert.Equal("200", Text("CharaMaterialSelect/m_LabelExp"));
		Tap("click CharaMaterialSelect/m_ButtonDecide");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the skill-up dialog");
		Tap("click m_ButtonYes");
		ReachScene(SceneName.CharaSkillUpMovie);
		Assert.Equal("連携射撃", Text("m_GroupSkillName/m_LabelValue"));
		TapThroughMovie();
		RunUntil(() => Player.Find("CharaSkillUpResult") != null, "skill-up result");
		// The label uses color codes: level 3 in red, then the maximum of 10 in white.
		Assert.Equal("[FF0000]3[FFFFFF]/10", Text("CharaSkillUpResult/m_GroupSkillLevel/m_LabelValue"));
		lock (Server.State)
		{
			Assert.Equal(200, account.FindCard(1).skill_exp);
			Assert.Equal(5, account.Cards.Count);
			Assert.Equal(3000 - 2 * FormationRoutes.SKILL_POWERUP_COST * 3, account.GameMoney);
		}
		AssertNoException();
	}

	[Fact]
	public void AwakeningGoesThroughItsMovieToItsResult()
	{
		// The one added card, 6, is used up as the awakening material.
		ServerAccount account = OpenFormation(a => a.AddCard(401001));
		Tap("click ButtonCharaAwake");
		RunUntil(() => Player.Find("CharaCatalogListItem(Clone)") != null, "awake catalogue");
		Tap("click " + Row("CharaCatalogListItem", "m_LabelName", "桜井 葵", "m_ButtonListItem") + "/m_ButtonListItem");
		RunUntil(() => Player.Find("CharaMaterialSelect/m_ButtonDecide") != null, "material select");
		Tap("click 0/CharaCatalogListItem(Clone)/m_ButtonListItem");
		// The label shows the awakening step after the material, out of a maximum of 2.
		Assert.Equal("1/2", Text("CharaMaterialSelect/m_LabelAfter"));
		Tap("click CharaMaterialSelect/m_ButtonDecide");
		RunUntil(() => Player.Find("m_ButtonYes") != null, "the awake dialog");
		Tap("click m_ButtonYes");
		ReachScene(SceneName.CharaAwakeMovie);
		TapThroughMovie();
		RunUntil(() => Player.Find("CharaAwakeResult") != null, "awake result");
		Assert.Equal("1", Text("CharaAwakeResult/m_GroupAwake/m_LabelValue"));
		lock (Server.State)
		{
			Assert.Equal(1, account.FindCard(1).awaken_step);
			// Card 6 no longer exists on the server because it was used up.
			Assert.Null(account.FindCard(6));
		}
		AssertNoException();
	}

	[Fact]
	public void TheAlbumAndACatalogueAreSorted()
	{
		OpenFormation();
		Tap("click ButtonCharaAlbum");
		RunUntil(() => Player.Find("5/CharaAlbumListItem(Clone)") != null, "the album");
		// Five of the six crew members in the album have been obtained.
		Assert.Equal("取得生徒人数 5/6", Text("CharaAlbum/m_LabelListItemCount"));
		Tap("click CharaAlbum/ButtonSort");
		Tap("click Sort2");
		Tap("click m_ButtonDecide");
		Frames(5);
		// Sort2 in the album narrows it to one school, so only rows 0 and 1 remain.
		Assert.Equal("白峰学園", Text("CharaAlbum/m_LabelSortButton"));
		Assert.NotNull(Player.Find("1/CharaAlbumListItem(Clone)"));
		Assert.Null(Player.Find("2/CharaAlbumListItem(Clone)"));
		Tap("click 0/CharaAlbumListItem(Clone)/m_ButtonListItem");
		RunUntil(() => Player.Find("CharaRegister") != null, "the registered crew member");
		Assert.Equal("白峰学園", Text("CharaRegister/m_GroupSchool/m_LabelValue"));

		ReloadFormation();
		Tap("click ButtonCharaCatalog");
		RunUntil(() => Player.Find("CharaCatalogListItem(Clone)") != null, "crew catalogue");
		Tap("click CharaCatalog/ButtonSort");
		Tap("click Sort2");
		Tap("click m_ButtonDecide");
		Frames(5);
		// Sort2 is the third choice: rank from the highest, then the later crew first.
		Assert.Equal(new[] { "桜井 葵", "水野 栞", "北条 茜", "白石 楓", "早川 凛" },
			Enumerable.Range(0, 5).Select(i => Text(i + "/CharaCatalogListItem(Clone)/m_LabelName")));
		AssertNoException();
	}

	/// A saved user past the forced tutorial (the server holding what the setup gives, as a gacha or
	/// a drop would leave it), at Formation's top.
	ServerAccount OpenFormation(Action<ServerAccount> setup = null)
	{
		ServerAccount account = SavedUser();
		SaveDataAccessor<SDUserData>.Load();
		// The tutorial flag is written to the local save so the game skips the forced tutorial
		// after the title.
		SaveDataAccessor<SDUserData>.Data.user.SetTutorialReadFlag(LantaTec.TutorialType.FORCED_FINISH_ALL);
		SaveDataAccessor<SDUserData>.Save();
		// Clearing the cached data makes the game read the saved file again when it starts.
		SaveDataAccessor<SDUserData>.Data = null;
		// The setup runs under the server lock, like every other change to the server state in
		// this file.
		if (setup != null)
		{
			lock (Server.State)
			{
				setup(account);
			}
		}
		StartFromTitle();
		ReachScene(SceneName.Mypage);
		RunUntil(() => Player.Find("MypageTop") != null, "my page");
		ReloadFormation();
		return account;
	}

	/// The city stage (three enemies, a heavy tank among them) played from Formation's footer to its
	/// end, readying each turn and declining a continue, then back to Formation: a tank the enemy hit.
	ServerAccount.Tank PlayAQuestBattle(ServerAccount account)
	{
		Tap("click 1_Quest");
		ReachScene(SceneName.Quest);
		TapRow("第1章 はじめての試合");
		TapRow("市街地戦");
		Tap("click m_AttackButton");
		ReachScene(SceneName.Battle);
		RunUntil(() => Player.Find("startButton") != null, "the start menu");
		Tap("click startButton");
		// The battle ends either in a loss, with the continue dialog, or in a win, with the result
		// scene.
		ReadyEachTurnUntil(() => Player.Find("BattleContinue/ButtonNo") != null || Application.loadedLevelName == SceneName.Result, "the end of the battle");
		if (Player.Find("BattleContinue/ButtonNo") != null)
		{
			// Ten frames before each tap give the dialog time to become tappable.
			Frames(10);
			// Declining takes two taps: no to the continue, then yes to confirm.
			Tap("click BattleContinue/ButtonNo");
			RunUntil(() => Player.Find("BattleContinueCancel/ButtonYes") != null, "the continue declined");
			Frames(10);
			Tap("click BattleContinueCancel/ButtonYes");
		}
		ReachScene(SceneName.Result);
		ReloadFormation();
		lock (Server.State)
		{
			// First throws if every tank is still at full hit points, which fails the test.
			return account.Tanks.First(t => t.hp_current < ServerCatalogue.FindTank(t.item_id).hp);
		}
	}

	/// Formation opened again from the footer (its data read again from the server).
	void ReloadFormation()
	{
		Tap("click 3_Formation");
		ReachScene(SceneName.Formation);
		RunUntil(() => Player.Find("FormationTop") != null, "formation top");
	}

	/// Platoon 1's team 1 in the team composition.
	void OpenTeam1()
	{
		Tap("click m_ObjButtonPlatoon");
		RunUntil(() => Player.Find("0/FormationPlatoonCustomListItem(Clone)") != null, "platoon");
		Tap("click 0/FormationPlatoonCustomListItem(Clone)/m_GirdTeam/01_FormationSimpleTeamInfo/ButtonTeam");
		RunUntil(() => Player.Find("0/FormationTeamCompositionListItem(Clone)") != null, "team composition");
	}

	/// A movie scene's taps: the first skips, the second ends it.
	void TapThroughMovie()
	{
		// Both taps fall at the same screen point.
		Tap("tap 100 100");
		Frames(5);
		Tap("tap 100 100");
		ReachScene(SceneName.Formation);
	}

	static string Text(string path)
	{
		GameObject go = Player.Find(path);
		// Text is null when the object or its label is missing, so a wait can poll for a label
		// that is not shown yet.
		UILabel label = go != null ? go.GetComponent<UILabel>() : null;
		return label != null ? label.text : null;
	}

	/// The shown row of a list (index/Prefab(Clone)) whose label reads the text and whose button is enabled.
	static string Row(string prefab, string label, string text, string button)
	{
		// Only rows 0 to 19 are searched; a row further down is not found.
		for (int i = 0; i < 20; i++)
		{
			string row = i + "/" + prefab + "(Clone)";
			GameObject go = Player.Find(row + "/" + button);
			// The label is checked first; the button must also exist and be enabled, so a
			// greyed-out row with the same name is passed over.
			if (Text(row + "/" + label) == text && go != null && go.GetComponent<UIButton>().isEnabled)
			{
				return row;
			}
		}
		// No match fails the test with the text that was looked for.
		throw new Xunit.Sdk.XunitException("no row " + text);
	}
}
