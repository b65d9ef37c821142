using DrariLia;
using UnityEngine;
using Xunit;

/// A scene of the game through the app layer: scene parameters, menus by id, the system dialog of
/// a failed request and its way back.
public class AppLayerTests : PlayerGameTest
{
	[Fact]
	public void MypageOpensItsTopMenuThenAFailedRequestsDialogGoesBackToTitle()
	{
		ServerAccount account = SavedUser();
		StartFromTitle();
		ReachScene(SceneName.Mypage);

		MypageScene mypage = (MypageScene)SceneBase.Instance;
		Assert.True(mypage.m_SceneParam.from_title);
		Assert.Equal((int)MypageScene.EMenu.eTop, mypage.MenuId);
		RunUntil(() => Player.Find("MypageTop") != null, "the top menu");

		// The footer's friend button changes the scene; the friend scene's first request fails.
		Server.Stop();
		mypage.ChangeScene(SceneName.Friend);
		ReachScene(SceneName.Friend);
		RunUntil(() => Player.Find("SystemDialog") != null, "the error dialog");
		Tap("click ButtonLeft");
		ReachScene(SceneName.Title);
	}
}
