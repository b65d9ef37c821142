/*
 * Shows a grade reward list. SetData sets the window title, stores the rewards and the current
 * point total, and fills the list adapter through CreateList. It shows a notice label only when
 * the scene's event schedule type is 3. The grade button opens a shared message menu.
 */
using UnityEngine;

public class PvpMenuGradeRewardController : AppWindowBase, IWindowController
{
	[DisplayNameAttribute("ListItemAdapter")]
	[SerializeField]
	private ListItemAdapter m_Adapter;

	[DisplayNameAttribute("注意文言ラベル")]
	[SerializeField]
	private UILabel m_InfoLabel;

	private LantaTec.PvSRewardData[] m_RewardList;
	private int m_NowPoint;

	public void Enable()
	{
		base.gameObject.SetActive(true);
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void SetData(LantaTec.PvSRewardData[] rewardList, int point)
	{
		m_MenuData.text = DrariLia.TextData.GetText("PvpMenu", 180240);

		SettingMenu();

		m_RewardList = rewardList;
		m_NowPoint = point;
		CreateList();

		var scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		bool isNGWord = scene.m_ServerData.m_PvSEventData.current_schedule_type == 3;
		if (m_InfoLabel != null)
		{
			m_InfoLabel.SafeText(isNGWord ? DrariLia.TextData.GetText("PvpMenu", 181325) : string.Empty);
		}
	}

	private void CreateList()
	{
		if (m_Adapter != null)
		{
			if (m_RewardList != null)
			{
				// Every row gets the same m_NowPoint. A null reward list clears the adapter, an
				// empty array creates a list with no rows, and a missing adapter skips both.
				int count = m_RewardList.Length;
				PvpMenuGradeRewardItem.Data[] data = new PvpMenuGradeRewardItem.Data[count];

				for (int i = 0; i < count; i++)
				{
					data[i].data = m_RewardList[i];
					data[i].point = m_NowPoint;
				}

				m_Adapter.Create(data);
			}
			else
			{
				m_Adapter.Clear();
			}
		}
	}

	public void OnClickButton_Grade()
	{
		var scene = DrariLia.SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait((int)CommonMessageMenu.MenuType.GRADE, false);
	}
}
