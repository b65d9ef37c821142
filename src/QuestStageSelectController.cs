/*
 * Builds the stage list for the area selected in QuestScene. Each StageData becomes a list item,
 * and clicking an item stores that stage's ID in the scene parameters and asks the scene to open
 * menu 3.
 */
using UnityEngine;
using LantaTec;
using DrariLia;

public class QuestStageSelectController : AppWindowBase, IWindowController
{
	private QuestScene m_Quest = null;
	private ListItemAdapter m_ListItem = null;
	private bool m_Initialized = false;

	/// <summary>
	/// Looks up the adapter and scene only on the first call. m_Initialized is set even if they
	/// come back null, so they are not searched for again.
	/// </summary>
	private void Init ()
	{
		if ( !m_Initialized )
		{
			m_ListItem = gameObject.GetComponentInChildren<ListItemAdapter> ();
			m_Quest = SceneBase.Instance as QuestScene;
		}
		m_Initialized = true;
	}

	public void SetData ()
	{
		Init ();
		if ( m_ListItem == null )
		{
			return;
		}

		// 一旦リストを全て消す
		m_ListItem.Clear ();

		QuestScene quest = SceneBase.Instance as QuestScene;

		// タイトルの設定
		m_MenuData.text = quest.SelectArea.area_name;
		// For limited areas, the telop text is replaced before SettingMenu runs.
		if ( quest.m_SceneParam.limited )
		{
			m_TelopData.textType = "Telop";
			m_TelopData.textID = 300033;
		}

		SettingMenu ();

		// リストの設定
		StageData [] stages = m_Quest.SelectArea.stageArray;
		int num = stages.Length;
		QuestStageSelectItem.Data [] stageItems = new QuestStageSelectItem.Data [ num ];

		for ( int i = 0; i < num; ++i )
		{
			StageData stage = stages [ i ];
			QuestStageSelectItem.Data stageItem = new QuestStageSelectItem.Data ();
			stageItem.stage = stage;
			stageItem.clickFunc += OnStageItemSelect;
			stageItem.selected = false;

			stageItems [ i ] = stageItem;
		}

		m_ListItem.Create<QuestStageSelectItem.Data> ( stageItems );

		// チュートリアル用
		if ( !quest.m_SceneParam.IsNumOrver && AppUtil.IsNeedTutorial ( 1070 ) && m_ListItem.ItemCount > 0 )
		{
			// Runs only when the list has at least one item, because the arrow points at the first
			// item.
			PlayForcedTutorial ( "forced_quest_stage", m_ListItem.GetObject ( 0 ).gameObject, TutorialTapArrow.EType.eLeft );
		}
	}

	/// <summary>
	/// ステージを選択した時に呼ばれる関数
	/// </summary>
	/// <param name="_stage">Stage.</param>
	private void OnStageItemSelect ( LantaTec.StageData _stage )
	{
		// Clicks made during the open or close animation are dropped.
		if ( m_Closing || m_Opening ) return;
		Init ();
		if ( m_Quest == null ) return;

		m_Quest.m_SceneParam.selectStageID = _stage.stage_id;

		CMNDebug.Log ( "stage:" + _stage.stage_name + " ID:" + _stage.stage_id );

		m_Quest.OpenMenuAnimWait ( 3, true, true );
	}

	public void Enable ()
	{
		gameObject.SetActive ( true );
	}

	public void Disable ()
	{
		gameObject.SetActive ( false );
	}
}
