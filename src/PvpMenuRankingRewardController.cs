/*
 * The ranking counterpart of the grade reward window. SetData sets the window title, stores the
 * rewards and the player's rank, builds the list, and shows a notice only when the event schedule
 * type is 3. A row is flagged when the rank falls inside its range.
 */
using UnityEngine;

public class PvpMenuRankingRewardController : AppWindowBase, IWindowController
{
	[DisplayNameAttribute("ListItemAdapter")]
	[SerializeField]
	private ListItemAdapter m_Adapter;

	[DisplayNameAttribute("注意文言ラベル")]
	[SerializeField]
	private UILabel m_InfoLabel;

	private LantaTec.PvSRewardData[] m_RewardList;
	private int m_NowRank;

	public void Enable()
	{
		base.gameObject.SetActive(true);
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void SetData(LantaTec.PvSRewardData[] rewardList, int rank)
	{
		m_MenuData.text = DrariLia.TextData.GetText("PvpMenu", 180230);

		SettingMenu();

		m_RewardList = rewardList;
		m_NowRank = rank;
		CreateList();

		var scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		bool isNGWord = scene.m_ServerData.m_PvSEventData.current_schedule_type == 3;
		if (m_InfoLabel != null)
		{
			m_InfoLabel.SafeText(isNGWord ? DrariLia.TextData.GetText("PvpMenu", 181324) : string.Empty);
		}
	}

	private void CreateList()
	{
		if (m_Adapter != null)
		{
			if (m_RewardList != null)
			{
				int count = m_RewardList.Length;
				PvpMenuRankingRewardItem.Data[] data = new PvpMenuRankingRewardItem.Data[count];

				for (int i = 0; i < count; i++)
				{
					data[i].data = m_RewardList[i];
					// The range test is inclusive. With rank 5, an entry for 1 to 10 is enabled
					// and one for 11 to 20 is not. Overlapping ranges would flag several rows, and
					// a rank outside every range flags none.
					if (m_NowRank >= data[i].data.rank_from && m_NowRank <= data[i].data.rank_to)
					{						
						data[i].nowEnable = true;
					}
					else
					{						
						data[i].nowEnable = false;
					}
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
		scene.OpenMenuAnimWait((int)CommonMessageMenu.MenuType.GRADE_RANK, false);
	}
}
