/*
 * Shows the companion list held in the quest scene's friendData. On a tap, it stores the chosen
 * user_id as selectFriendID and moves to the stage check menu. SetData sets m_Quest, which the tap
 * handler needs, so SetData runs first.
 */
using UnityEngine;
using LantaTec;
using DrariLia;

/// <summary>
/// クエストのカンパニオン(友軍)選択.
/// QuestScene が受け取ったカンパニオン一覧を並べ、押した人を連れて行く友軍にしてステージ確認へ戻る.
/// </summary>
public class QuestFriendSelectController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter = null;

	[SerializeField, DisplayName("カンパニオンがいない場合のラベル")]
	private UILabel m_NothingLabel = null;

	private QuestScene m_Quest = null;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// カンパニオン一覧を作る (QuestScene.GetCampanionListRequest で受け取った順).
	/// </summary>
	public void SetData()
	{
		m_Quest = SceneBase.Instance as QuestScene;

		SettingMenu();

		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		FriendTeamData[] friends = m_Quest.m_ServerData.friendData;
		// A null friendData array counts as zero companions, which shows the empty label and
		// builds no rows.
		int count = (friends != null) ? friends.Length : 0;
		if (m_NothingLabel != null)
		{
			m_NothingLabel.gameObject.SafeActive(count == 0);
		}
		if (count == 0)
		{
			return;
		}

		FriendUserListItem.Data[] items = new FriendUserListItem.Data[count];
		for (int i = 0; i < count; i++)
		{
			items[i].mode = FriendUserListItem.EDispMode.eFriendSelect;
			items[i].friend = friends[i];
			// A null entry still gets a row, with is_friend false. is_request is set false for
			// every row in this mode.
			items[i].is_friend = (friends[i] != null && friends[i].is_friend);
			items[i].is_request = false;
			items[i].onClickFunction = OnFriendItemSelect;
		}
		m_Adapter.Create(items);

		// チュートリアル: 先頭のカンパニオンを指す
		Transform first = (m_Adapter.ItemCount > 0) ? m_Adapter.GetObject(0) : null;
		// The forced quest tutorial only points at the first row when IsNumOrver is not set and at
		// least one row exists.
		if (!m_Quest.m_SceneParam.IsNumOrver && AppUtil.IsNeedTutorial(TutorialType.FORCED_QUEST) && first != null)
		{
			PlayForcedTutorial(TutorialName.FORCED_QUEST_FRIEND, first.gameObject, TutorialTapArrow.EType.eLeft);
		}
	}

	/// <summary>
	/// カンパニオンを選んだ: 選択を覚えてステージ確認へ戻る (この画面の履歴は残さない).
	/// </summary>
	private void OnFriendItemSelect(FriendProfileData friend)
	{
		if (m_Opening || m_Closing || friend == null)
		{
			return;
		}
		if (m_Quest.IsLockInput)
		{
			return;
		}

		m_Quest.m_SceneParam.selectFriendID = friend.user_id;
		CMNDebug.Log("friend:" + friend.name + " ID:" + friend.user_id);

		// Runs before OpenMenuAnimWait, so the history entry for eFriend is already gone when the
		// stage check opens.
		m_Quest.DeleteHistory(AppScene.ActiveSceneName, (int)QuestScene.EMenu.eFriend);
		m_Quest.OpenMenuAnimWait((int)QuestScene.EMenu.eStageCheck, false, true);
	}
}
