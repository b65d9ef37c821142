/*
 * Drives the gacha and shop screens by taps from Title for a saved user, then checks both the
 * screen and the server's account. Every test begins with Start, which sets the user's free stones
 * and walks the footer to the scene. Draw, Extend, Confirm and Buy each chain the taps of one
 * action, and Label reads a UILabel's text. Account fields are read inside lock (Server.State), so
 * the reads don't interleave with the server's own changes.
 */
using System;
using Billing;
using DrariLia;
using UnityEngine;
using Xunit;

/// Gacha and shop by taps with a saved user: draws through the movie to their result, the shop's
/// extensions and stone purchases through the billing stand-in.
public class GachaShopTests : PlayerGameTest
{
	/// <summary>
	/// Page 0 of the two-button view holds the character gacha and page 1 the tank gacha; the tests
	/// use m_ButtonL for a single draw and m_ButtonR for the ten draw.
	/// </summary>
	const string CharaPage = "0/GachaPageListItem(Clone)/GachaContent/m_TwoButton/";
	const string TankPage = "1/GachaPageListItem(Clone)/GachaContent/m_TwoButton/";

	[Fact]
	public void TwoDrawsACharacterAndATankEachSpendWhatTheServerCharges()
	{
		// With 30 stones, a gacha ticket pays the character draw and 5 stones pay the tank draw,
		// so 30 − 5 = 25 remain at the end.
		ServerAccount account = Start(SceneName.Gacha, 30);
		int cards = account.Cards.Count, tanks = account.Tanks.Count;

		Assert.Equal("ガチャ券で引く", Label(CharaPage + "m_ButtonL/m_LabelName"));
		Draw(CharaPage + "m_ButtonL");
		RunUntil(() => Player.Find("CmnChrDetailInfo/m_LabelName") != null, "the character's detail");
		lock (Server.State)
		{
			// The newest card is the one just drawn, so its catalogue name must match the detail
			// panel's label.
			Assert.Equal(ServerCatalogue.FindChara(account.Cards[account.Cards.Count - 1].item_id).name, Label("CmnChrDetailInfo/m_LabelName"));
		}
		// Switches the view to the tank page before its single draw.
		Click("m_ObjTwoGachaButtonRight");
		Assert.Equal("1回引く", Label(TankPage + "m_ButtonL/m_LabelName"));
		Draw(TankPage + "m_ButtonL");
		RunUntil(() => Player.Find("CmnPanzerDetailInfo/m_LabelName") != null, "the tank's detail");
		lock (Server.State)
		{
			Assert.Equal(ServerCatalogue.FindTank(account.Tanks[account.Tanks.Count - 1].item_id).short_name, Label("CmnPanzerDetailInfo/m_LabelName"));
		}
		Click("m_ButtonGachaReturn");
		// The test waits for the character page's button to return before it reads the header and
		// the accounts.
		RunUntil(() => Player.Find(CharaPage + "m_ButtonL") != null, "the gacha top");

		lock (Server.State)
		{
			Assert.Equal(cards + 1, account.Cards.Count);
			Assert.Equal(tanks + 1, account.Tanks.Count);
			Assert.Equal(0, account.Count(ServerCatalogue.ITEM_GACHA_TICKET));
			Assert.Equal(25, account.Stones);
		}
		Assert.Equal("25", Label("realMoney/m_LabelValue"));
		// With the only ticket spent, the character's left button now shows the single stone
		// draw's label.
		Assert.Equal("1回引く", Label(CharaPage + "m_ButtonL/m_LabelName"));
		AssertNoException();
	}

	[Fact]
	public void ADrawWantingStonesOpensTheStoneShopAndSpendsNothing()
	{
		// 3 stones are too few for the tank draw, so its button shows a caution in place of the
		// decide that starts the movie.
		ServerAccount account = Start(SceneName.Gacha, 3);
		int tanks = account.Tanks.Count;

		Click(TankPage + "m_ButtonL");
		Assert.Equal("戦車の魂が足りません", Label("m_LabelCaution"));
		Click("m_ObjButtonDecide");
		RunUntil(() => Player.Find("DialogWindowAge") != null, "the stone shop's age check");

		// The shop's notes on the stones and on the act, then its close, back to the gacha.
		Click("DialogWindowAge/m_ButtonYes");
		RunUntil(() => Player.Find("0/CmnShopPanzerSoulListItem(Clone)") != null, "the stone shop's list");
		Click("ButtonSoulInfo");
		// Start put all 3 stones in FreeStone, so the info shows 0 paid and 3 free.
		Assert.Equal("戦車の魂 有償0個 / 無償3個", Label("DialogWindowYesNo/m_LabelMessage2"));
		Click("DialogWindowYesNo/m_ButtonOk");
		Click("ButtonASCT");
		Click("WebViewDialog/ButtonClose");
		Click("CmnShopPanzerSoul/m_objPopupParent/ButtonClose");
		RunUntil(() => Player.Find("CmnShopPanzerSoul") == null, "the stone shop closed");
		// Closing the shop leaves the gacha scene loaded, with nothing drawn and the 3 stones
		// untouched.
		Assert.Equal(SceneName.Gacha, Application.loadedLevelName);
		lock (Server.State)
		{
			Assert.Equal(tanks, account.Tanks.Count);
			Assert.Equal(3, account.Stones);
		}
		AssertNoException();
	}

	[Fact]
	public void ATenDrawShowsTenCharacters()
	{
		// 50 stones exactly pay the ten draw, which leaves 0.
		ServerAccount account = Start(SceneName.Gacha, 50);
		int cards = account.Cards.Count;

		Assert.Equal("10回引く", Label(CharaPage + "m_ButtonR/m_LabelName"));
		Draw(CharaPage + "m_ButtonR");
		// The test takes the appearance of Icon9 as the grid being filled, and the child count
		// then rules out extra icons.
		RunUntil(() => Player.Find("m_GridResult/Icon9") != null, "ten icons");
		Assert.Equal(10, Player.Find("m_GridResult").transform.childCount);

		lock (Server.State)
		{
			Assert.Equal(cards + 10, account.Cards.Count);
			Assert.Equal(0, account.Stones);
		}
		AssertNoException();
	}

	[Fact]
	public void TwoExtensionsThenOneRefusedForWantOfStones()
	{
		// With 25 stones, the tank and garage extensions cost 10 each and leave 5. That is too few
		// for the character extension, so CardMax stays at 50.
		ServerAccount account = Start(SceneName.Shop, 25);

		Extend("ButtonPanzerEx");
		Assert.Equal("20 → 25", Label("m_LabelMessage2"));
		Confirm();
		Extend("ButtonRepairEx");
		Assert.Equal("2 → 3", Label("m_LabelMessage2"));
		Confirm();
		Extend("ButtonCharacterEx");
		Click("m_ButtonYes");
		// The wait checks that the message label exists before it reads the text, because Label
		// cannot read a missing object.
		RunUntil(() => Player.Find("m_LabelMessage") != null && Label("m_LabelMessage") == "Shop:100711", "the shortage message");

		lock (Server.State)
		{
			Assert.Equal(25, account.TankMax);
			Assert.Equal(3, account.RepairSlotMax);
			Assert.Equal(50, account.CardMax);
			Assert.Equal(5, account.Stones);
		}
		Assert.Equal("5", Label("realMoney/m_LabelValue"));
		AssertNoException();
	}

	[Fact]
	public void TheGarageExtendsToItsLimitThenShowsFull()
	{
		// 30 stones pay for three extensions at 10 each, which raises the repair slots from 2 to
		// ShopRoutes.REPAIR_SLOT_MAX.
		ServerAccount account = Start(SceneName.Shop, 30);

		for (int i = 0; i < 3; i++)
		{
			Extend("ButtonRepairEx");
			Confirm();
		}
		// At the limit, the dialog that opens carries the full message instead of an offer and
		// charges nothing, so the stones end at 0.
		Extend("ButtonRepairEx");
		Assert.Equal("Shop:100440", Label("m_LabelMessage"));

		lock (Server.State)
		{
			Assert.Equal(ShopRoutes.REPAIR_SLOT_MAX, account.RepairSlotMax);
			Assert.Equal(0, account.Stones);
		}
		AssertNoException();
	}

	[Fact]
	public void AnUnpaidPurchaseGrantsNothing()
	{
		ServerAccount account = Start(SceneName.Shop, 30);

		// The purchase is not answered as paid, so neither the paid count nor the stones change
		// and no receipt is left unconsumed.
		Buy();

		lock (Server.State)
		{
			Assert.Equal(0, account.ChargeStone);
			Assert.Equal(30, account.Stones);
		}
		Assert.Empty(Store.GetUnconsumed());
		AssertNoException();
	}

	[Fact]
	public void APurchasePaidByTheTestAddsItsStones()
	{
		ServerAccount account = Start(SceneName.Shop, 30);

		// Store.AnswerPaid makes the store answer the purchase as paid; the finally resets the
		// flag even if Buy or the wait throws.
		Store.AnswerPaid = true;
		try
		{
			Buy();
			// The purchase completes once its receipt is verified and consumed, which empties the
			// unconsumed list.
			RunUntil(() => Store.GetUnconsumed().Length == 0, "the receipt verified and consumed");
		}
		finally
		{
			Store.AnswerPaid = false;
		}

		lock (Server.State)
		{
			// The first product adds one paid stone: ChargeStone goes from 0 to 1, and Stones,
			// which also counts the 30 free ones, goes from 30 to 31.
			Assert.Equal(1, account.ChargeStone);
			Assert.Equal(31, account.Stones);
		}
		AssertNoException();
	}

	/// A saved user with these stones, from Title to the scene by its footer button.
	ServerAccount Start(string scene, int stones)
	{
		ServerAccount account = SavedUser();
		lock (Server.State)
		{
			// The stones are set before StartFromTitle, so the game's login reads this count from
			// the server.
			account.FreeStone = stones;
		}
		StartFromTitle();
		ReachScene(SceneName.Mypage);
		Click(scene == SceneName.Gacha ? "4_Gacha" : "5_Shop");
		ReachScene(scene);
		string top = scene == SceneName.Gacha ? CharaPage + "m_ButtonL" : "ButtonPanzerSoul";
		// The top counts as shown only once its first button exists and the fade sprite has gone.
		RunUntil(() => Player.Find(top) != null && Player.Find("m_FadeSprite") == null, "the " + scene + " top shown");
		return account;
	}

	/// A gacha button, its decide, then a tap on each of the movie's results until the gacha's
	/// result shows.
	void Draw(string button)
	{
		Click(button);
		Click("m_ObjButtonDecide");
		ReachScene(SceneName.GachaMovie);
		// A tap every 3 frames steps through the movie's results until the scene changes; the cap
		// of 100 taps ends the loop if the movie never leaves.
		for (int i = 0; i < 100 && Application.loadedLevelName == SceneName.GachaMovie; i++)
		{
			Tap("tap 100 100");
			Frames(3);
		}
		ReachScene(SceneName.Gacha);
	}

	void Extend(string button)
	{
		Click(button);
		RunUntil(() => Player.Find("DialogWindowYesNo") != null, "the dialog");
	}

	/// Yes, then the done message's OK.
	void Confirm()
	{
		Click("m_ButtonYes");
		Click("m_ButtonOk");
		// Ten frames let the done dialog close before the next tap.
		Frames(10);
	}

	/// The stone shop's list, its age check, then the first product's button.
	void Buy()
	{
		Click("ButtonPanzerSoul");
		Click("DialogWindowAge/m_ButtonYes");
		Click("0/CmnShopPanzerSoulListItem(Clone)/m_Button");
		Frames(30);
	}

	static string Label(string path)
	{
		return Player.Find(path).GetComponent<UILabel>().text;
	}
}
