/*
 * Builds the quest area list from the area array in the quest scene's map data. When an area is
 * tapped, its area_id is stored in the scene parameters and the stage menu opens. SetData sets
 * m_Quest, which OnAreaItemSelect reads, so SetData must run before any tap. The limited flag in
 * the scene parameters changes the telop, is passed to each row, and selects the event tutorial.
 */
using UnityEngine;
using LantaTec;
using DrariLia;

/// <summary>
/// クエストのエリア選択 (クエストトップ).
/// エリアを押すとそのエリアを選んでステージ選択を開く.
/// </summary>
public class QuestAreaSelectController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter = null;

	[SerializeField, DisplayName("エリアがない場合のラベル")]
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
	/// エリア一覧を作る (QuestScene の mapData から, 並びは受信時に並べ替えた順).
	/// </summary>
	public void SetData()
	{
		m_Quest = SceneBase.Instance as QuestScene;

		// 期間限定クエストはテロップを替える
		if (m_Quest.m_SceneParam.limited)
		{
			// The telop text is written before SettingMenu runs.
			m_TelopData.textType = "Telop";
			m_TelopData.textID = 300033;
		}
		SettingMenu();

		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		// A missing mapData or areaArray counts as zero areas: the empty label is shown and no
		// rows are built.
		AreaData[] areas = (m_Quest.m_ServerData.mapData != null) ? m_Quest.m_ServerData.mapData.areaArray : null;
		int count = (areas != null) ? areas.Length : 0;
		if (m_NothingLabel != null)
		{
			m_NothingLabel.gameObject.SafeActive(count == 0);
		}
		if (count == 0)
		{
			return;
		}

		QuestAreaSelectItem.Data[] items = new QuestAreaSelectItem.Data[count];
		for (int i = 0; i < count; i++)
		{
			items[i].area = areas[i];
			items[i].clickFunc = OnAreaItemSelect;
			items[i].limited = m_Quest.m_SceneParam.limited;
			// Marks the row whose area_id matches the stored selectAreaID. If nothing matches, no
			// row is marked.
			items[i].selected = (areas[i].area_id == m_Quest.m_SceneParam.selectAreaID);
		}
		m_Adapter.Create(items);

		// チュートリアル
		if (!m_Quest.m_SceneParam.IsNumOrver)
		{
			// The forced quest tutorial points at the first row and takes precedence over the
			// event tutorial. Both are skipped when IsNumOrver is set.
			Transform first = (m_Adapter.ItemCount > 0) ? m_Adapter.GetObject(0) : null;
			if (AppUtil.IsNeedTutorial(TutorialType.FORCED_QUEST) && first != null)
			{
				PlayForcedTutorial(TutorialName.FORCED_QUEST_AREA, first.gameObject, TutorialTapArrow.EType.eLeft);
			}
			else if (m_Quest.m_SceneParam.limited && AppUtil.IsNeedTutorial(TutorialType.QUEST_EVENT))
			{
				PlayTutorial(TutorialType.QUEST_EVENT, TutorialName.QUEST_EVENT);
			}
		}
	}

	/// <summary>
	/// エリアを選んだ: ステージ選択へ.
	/// </summary>
	private void OnAreaItemSelect(AreaData area)
	{
		// Taps during the open or close animation, or while the scene locks input, are ignored.
		if (m_Opening || m_Closing || area == null)
		{
			return;
		}
		if (m_Quest.IsLockInput)
		{
			return;
		}

		m_Quest.m_SceneParam.selectAreaID = area.area_id;
		CMNDebug.Log("area:" + area.area_name + " ID:" + area.area_id);

		m_Quest.OpenMenuAnimWait((int)QuestScene.EMenu.eStage, true, true);
	}
}
