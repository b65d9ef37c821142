/*
 * Shows one team of a formation list, taking its team data and callbacks from each item's Data.
 * OnItemShow stores the callbacks, fills the platoon label, status and leader skill, switches
 * between the empty and filled tank views, and binds the seat icons gathered through
 * ReceiveLinkPrefab. The button and long-press handlers pass on to the stored callbacks. A
 * character's lock toggle writes lock_recommend on the team's matching entry and then raises the
 * lock callback.
 */
using UnityEngine;
public class FormationTeamCustomListItem : ListItemGeneric<FormationTeamCustomListItem.Data>
{
	/// <summary>
	/// Any callback here may be null; each handler checks before invoking, so an omitted callback
	/// simply does nothing.
	/// </summary>
	public struct Data
	{
		public string text;

		public bool selected;

		public int no;

		public LantaTec.TeamData data;

		public System.Action onClickButtonPanzer;

		public System.Action<LantaTec.SeatData, LantaTec.CharaData> onClickButtonChara;

		public System.Action onClickButtonAttackRange;

		public System.Action onToggleChangeLock;

		public System.Action<LantaTec.PanzerData> onLongPressPanzer;

		public System.Action<LantaTec.CharaData> onLongPressChara;
	}

	[SerializeField]
	[DisplayName("小隊名")]
	private UILabel m_LabelPlatoonName = null;

	[SerializeField]
	[DisplayName("チーム情報")]
	private DisplayTeamStatus m_TeamStatus = null;

	[SerializeField]
	[DisplayName("PanzerIcon")]
	private PanzerIcon m_PanzerIcon = null;

	[SerializeField]
	[DisplayName("戦車(設定なし)")]
	private GameObject m_ObjEmptyPanzer = null;

	[SerializeField]
	[DisplayName("戦車(設定あり)")]
	private GameObject m_ObjPanzer = null;

	[SerializeField]
	[DisplayName("攻撃範囲ボタン")]
	private UIButton m_ButtonAttackRange = null;

	[SerializeField]
	[DisplayName("スキルステータス")]
	private DisplaySkillStatus m_SkillStatus = null;

	[SerializeField]
	[DisplayName("必須表示")]
	private GameObject m_ObjIndispensable = null;

	public UIGrid m_Grid;

	private System.Action m_ClickButtonPanzer;

	private System.Action m_ClickButtonAttackRangeFunction;

	private System.Action m_ToggleChangeLock;

	private System.Action<LantaTec.PanzerData> m_LongPressPanzerFunction;

	private System.Action<LantaTec.CharaData> m_LongPressCharaFunction;

	/// <summary>
	/// Order is meaningful: with no tank, the icon at index i stands for seat value i+1; with a
	/// tank, it pairs with SeatArray[i].
	/// </summary>
	private System.Collections.Generic.List<CharaIcon> m_ListCharaIcon = new System.Collections.Generic.List<CharaIcon>();

	private int m_TeamNo = 0;

	private LantaTec.TeamData m_TeamData = null;

	private LantaTec.PanzerData m_PanzerData = null;

	/// <summary>
	/// Appends in arrival order and never clears, so links received before OnItemShow define the
	/// seat slots; GetComponent can add a null entry, which the show code skips.
	/// </summary>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		m_ListCharaIcon.Add(param.gmo.GetComponent<CharaIcon>());
	}

	protected override void OnItemShow(int index, Data item)
	{
		m_TeamNo = item.no;
		m_TeamData = item.data;
		m_ClickButtonPanzer = item.onClickButtonPanzer;
		m_ClickButtonAttackRangeFunction = item.onClickButtonAttackRange;
		m_ToggleChangeLock = item.onToggleChangeLock;
		m_LongPressPanzerFunction = item.onLongPressPanzer;
		m_LongPressCharaFunction = item.onLongPressChara;
		if (m_TeamData != null)
		{
			UILabelExtension.SafeText(m_LabelPlatoonName, CMNUtil.StrFormat(DrariLia.TextData.GetText("Formation", 60100), new string[1]
			{
				m_TeamData.PlatoonNo.ToString()
			}));
		}
		// The bool cast is Unity's object test, so a destroyed component counts as absent.
		if ((bool)m_TeamStatus)
		{
			m_TeamStatus.SetData(m_TeamNo, m_TeamData);
		}
		// Reset first so a reused item does not keep the previous team's tank when the new team
		// has none.
		m_PanzerData = null;
		if (m_TeamData != null && m_TeamData.panzer != null)
		{
			m_PanzerData = m_TeamData.panzer.data;
		}
		if (m_PanzerData == null)
		{
			GameObjectExtension.SafeActive(m_ObjEmptyPanzer, true);
			GameObjectExtension.SafeActive(m_ObjPanzer, false);
		}
		else
		{
			GameObjectExtension.SafeActive(m_ObjEmptyPanzer, false);
			GameObjectExtension.SafeActive(m_ObjPanzer, true);
		}
		if ((bool)m_PanzerIcon)
		{
			m_PanzerIcon.SetData(m_PanzerData, LantaTec.EPanzerTextureType.eFullLD);
		}
		// Stays null unless a tank exists, which selects the placeholder branch below.
		LantaTec.SeatData[] array = null;
		if (m_PanzerData == null)
		{
			GameObjectExtension.SafeActive(m_ObjIndispensable, true);
			if ((bool)m_ButtonAttackRange)
			{
				UIButtonExtension.SetEnableAll(m_ButtonAttackRange, false);
			}
		}
		else
		{
			GameObjectExtension.SafeActive(m_ObjIndispensable, false);
			if ((bool)m_ButtonAttackRange)
			{
				UIButtonExtension.SetEnableAll(m_ButtonAttackRange, true);
			}
			array = m_PanzerData.SeatArray;
		}
		LantaTec.ESeatType position;
		if (array == null)
		{
			for (int i = 0; i < m_ListCharaIcon.Count; i++)
			{
				CharaIcon charaIcon = m_ListCharaIcon[i];
				if (!charaIcon)
				{
					continue;
				}
				// For example index 0 maps to seat value 1; only captain, gunner and driver get an
				// empty placeholder, and every other position is disabled.
				position = (LantaTec.ESeatType)(i + 1);
				switch (position)
				{
				default:
					charaIcon.Disable();
					continue;
				case LantaTec.ESeatType.eCaptain:
				case LantaTec.ESeatType.eGunner:
				case LantaTec.ESeatType.eDriver:
					break;
				}
				if ((bool)charaIcon)
				{
					charaIcon.SetData(position, null, null, null, null);
				}
			}
		}
		else
		{
			// num walks SeatArray and the icon list together, so the list must hold at least as
			// many icons as the tank has seats.
			int num = 0;
			LantaTec.SeatData[] array2 = array;
			foreach (LantaTec.SeatData seatData in array2)
			{
				position = (LantaTec.ESeatType)seatData.position_no;
				CharaIcon charaIcon2 = m_ListCharaIcon[num];
				if ((bool)charaIcon2)
				{
					LantaTec.TeamCharaData data = AppUtil.SearchTeamChara(m_TeamData.charaArray, position);
					charaIcon2.SetData(seatData, data, item.onClickButtonChara, OnToggleChangeValueChara, m_LongPressCharaFunction);
				}
				num++;
			}
			// Icons past the last seat are disabled so a smaller crew leaves no stale icons from
			// an earlier item.
			for (int k = num; k < m_ListCharaIcon.Count; k++)
			{
				m_ListCharaIcon[k].Disable();
			}
		}
		// Relayout after icons were enabled or disabled so the grid spacing matches the visible
		// ones.
		if ((bool)m_Grid)
		{
			m_Grid.Reposition();
		}
		if (m_TeamData != null && (bool)m_SkillStatus)
		{
			m_SkillStatus.SetData(m_TeamData.LeaderSkill, m_TeamData.IsLeader);
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}

	public void OnClickButtonPanzer()
	{
		if (m_ClickButtonPanzer != null)
		{
			m_ClickButtonPanzer();
		}
	}

	public void OnClickButtonAttackRange()
	{
		if (m_ClickButtonAttackRangeFunction != null)
		{
			m_ClickButtonAttackRangeFunction();
		}
	}

	/// <summary>
	/// Passes the tank captured at the last show, which is null when the team has none.
	/// </summary>
	public void OnLongPressPanzer()
	{
		if (m_LongPressPanzerFunction != null)
		{
			m_LongPressPanzerFunction(m_PanzerData);
		}
	}

	public void OnLongPressChara(LantaTec.CharaData data)
	{
		if (m_LongPressCharaFunction != null)
		{
			m_LongPressCharaFunction(data);
		}
	}

	public void OnToggleChangeValuePanzer()
	{
	}

	/// <summary>
	/// Only icons bound with a tank receive this callback, and a tank implies team data, so
	/// m_TeamData is set here. The flag is written, and the callback raised, only when the seat has
	/// a character and the value actually changes.
	/// </summary>
	public void OnToggleChangeValueChara(LantaTec.ESeatType pos, bool value)
	{
		LantaTec.TeamCharaData teamCharaData = AppUtil.SearchTeamChara(m_TeamData.charaArray, pos);
		if (teamCharaData != null && teamCharaData.data != null && teamCharaData.lock_recommend != value)
		{
			teamCharaData.lock_recommend = value;
			if (m_ToggleChangeLock != null)
			{
				m_ToggleChangeLock();
			}
		}
	}
}
