/*
 * Plays the My page screens by taps from Title with a saved user, then checks the screen, the
 * server account and the save data. ReachMypage is the shared start: it waits for the first day's
 * login stamp card, opens the bonus and closes it. The tests read header labels with Text and
 * server fields under lock (Server.State). To check save data, they drop SaveDataAccessor's cached
 * Data and load it back from the file.
 */
using DrariLia;
using UnityEngine;
using Xunit;

/// My page, the front menu and the app menu, by taps from Title with a saved user.
public class MypageTests : PlayerGameTest
{
	/// A saved user at My page with the login stamp's popups closed: tap the card, then OK on the bonus.
	void ReachMypage()
	{
		StartFromTitle();
		ReachScene(SceneName.Mypage);
		RunUntil(() => Player.Find("CmnLoginStamp") != null, "the login stamp");
		// The ten frames let the card settle before its day label is read and the card is tapped.
		Frames(10);
		Assert.Equal("1", Text("01_CmnLoginStampIcon/m_DayLabel"));
		Tap("tap 240 400");
		RunUntil(() => Player.Find("CmnLoginBonus/ButtonOK") != null, "the login bonus");
		Frames(10);
		Tap("click CmnLoginBonus/ButtonOK");
		RunUntil(() => Player.Find("CmnLoginStamp") == null, "the stamp card closed");
	}

	static string Text(string path)
	{
		return Player.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void LoginStampTappedOpensTheBonusThenTheNextPopupAndNoBackgroundIsLeft()
	{
		SavedUser();
		// The tutorials are read, so the news (a web page) follows the stamp card.
		SaveDataAccessor<SDUserData>.Load();
		foreach (int tutorial in new[] { 1040, 1050, 1060, 1100, 9999, 40 })
		{
			SaveDataAccessor<SDUserData>.Data.user.SetTutorialReadFlag(tutorial);
		}
		SaveDataAccessor<SDUserData>.Save();
		// Dropping the cached data makes the game read the saved tutorial flags back when it
		// starts.
		SaveDataAccessor<SDUserData>.Data = null;

		ReachMypage();
		RunUntil(() => Player.Find("CmnWebInfo") != null, "the news after the login bonus");
		// While the news is open one popup is counted; after it closes the count returns to 0 and
		// no BackGround object is left behind.
		Assert.Equal(1, WindowBase.g_PopupZCount);
		Frames(10);
		Tap("click CmnWebInfo/ButtonClose");
		RunUntil(() => Player.Find("CmnWebInfo") == null, "the news closed");
		Assert.Equal(0, WindowBase.g_PopupZCount);
		Assert.Null(Player.Find("BackGround"));
		AssertNoException();
	}

	[Fact]
	public void PresentsReceivedAllAtOnceRaiseTheHeadersMoney()
	{
		ServerAccount account = SavedUser();
		ReachMypage();
		// The saved user starts with 3000, and the presents add 1000 + 500 to reach 4500.
		Assert.Equal("3000", Text("m_CtrlUserInfo/gameMoney/m_LabelValue"));

		Tap("click m_ButtonMail");
		RunUntil(() => Player.Find("MypageWindowPresentBox/m_AllObj") != null, "the present box");
		Frames(10);
		Tap("click MypageWindowPresentBox/m_AllObj");
		RunUntil(() => Player.Find("DialogWindowYesNo") != null, "the received presents");
		// The welcome money (1000) and the first day's login bonus (500).
		Assert.Equal("4500", Text("m_CtrlUserInfo/gameMoney/m_LabelValue"));
		lock (Server.State)
		{
			Assert.Equal(4500, account.GameMoney);
			Assert.Empty(account.Presents);
		}
		// Once the box is emptied, the receive-all button is disabled.
		Assert.False(Player.Find("MypageWindowPresentBox/m_AllObj").GetComponent<UIButton>().isEnabled);
		AssertNoException();
	}

	[Fact]
	public void VolumesSetInTheOptionsAreKept()
	{
		SavedUser();
		ReachMypage();
		Tap("click 6_AppMenu");
		ReachScene(SceneName.AppMenu);
		Tap("click m_ButtonOption");
		RunUntil(() => Player.Find("CmnOptionMenu") != null, "the options");
		Frames(10);
		// The options' button is disabled before any change. Dragging the BGM slider by -50 is
		// expected to set it to 0.5, after which the button saves and closes.
		Assert.False(Player.Find("CmnOptionMenu/m_Button").GetComponent<UIButton>().isEnabled);
		Tap("drag m_BGM/m_slider -50 0");
		Tap("click CmnOptionMenu/m_Button");
		RunUntil(() => Player.Find("CmnOptionMenu") == null, "the options closed");

		// Clearing Data forces Load to read the file, which shows the volume was written and not
		// only held in memory.
		SaveDataAccessor<SDUserData>.Data = null;
		SaveDataAccessor<SDUserData>.Load();
		Assert.Equal(0.5f, SaveDataAccessor<SDUserData>.Data.user.bgmVolume);
		Tap("click m_ButtonOption");
		RunUntil(() => Player.Find("CmnOptionMenu") != null, "the options again");
		Assert.Equal(0.5f, Player.Find("m_BGM/m_slider").GetComponent<UISlider>().value);
		AssertNoException();
	}

	[Fact]
	public void TheFooterLeadsToEachScene()
	{
		SavedUser();
		ReachMypage();
		// Each scene's top names itself in the header.
		foreach ((string button, string caption) in new[] { ("1_Quest", "Quest:40000"), ("m_PvPEnableButton", "PvpMenu:180220"), ("3_Formation", "Formation:60010"),
			("4_Gacha", "Gacha:170000"), ("5_Shop", "Shop:100010"), ("6_AppMenu", "AppMenu:19000"), ("0_Mypage", "マイページ") })
		{
			Tap("click " + button);
			// Every scene name except PvP's is the button's name without its two-character prefix,
			// as in 1_Quest → Quest.
			string scene = button == "m_PvPEnableButton" ? SceneName.PvpMenu : button.Substring(2);
			ReachScene(scene);
			Assert.True(Player.Find("m_Footer/m_ObjGlobalMenu") != null, "the footer in " + scene);
			// The caption is waited for instead of being read at once after ReachScene.
			RunUntil(() => Player.Find("m_ObjCaption/title").GetComponent<UILabel>().text == caption, "the caption of " + scene);
		}
	}
}
