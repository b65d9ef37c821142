using UnityEngine;
using System;

using LantaTec;
using DrariLia;

/// <summary>
/// A list row for one repair-factory garage slot, showing the slot number, lock state and any tank
/// with its HP and a repair countdown.
/// </summary>
public class PanzerRepairFactoryListItem : ListItemGeneric<PanzerRepairFactoryListItem.Data>
{
	public struct Data
	{
		/// <summary>
		/// The slot being shown; null means the row renders as blank.
		/// </summary>
		public GarageData data;
		/// <summary>
		/// The tank in the slot; null makes the row show the empty-slot text.
		/// </summary>
		public PanzerData panzer;
		public Action<GarageData> onClickFunction;
		/// <summary>
		/// Read and rewritten by SelectedItem.
		/// </summary>
		public bool selected;
		public int selectNumber;
	}

	[UnityEngine.SerializeField]
	[DisplayNameAttribute("選択ボタン(GameObject)")]
	GameObject m_ObjButtonSelect = null;
	UIButton m_ButtonSelect = null;

    [DisplayNameAttribute("リストアイテム名")]
    [SerializeField] UILabel m_LabelName = null;

	[DisplayNameAttribute("ロック(GameObject)")]
	[UnityEngine.SerializeField]
	GameObject m_ObjLock = null;

    [DisplayNameAttribute("空きテキスト")]
    [SerializeField] UILabel m_LabelEmpty = null;

    // ----- Panzer Default -----
    [DisplayNameAttribute("親オブジェクト(GameObject)")]
    [BeginGroup("戦車")]
    [SerializeField] GameObject m_ObjPanzer = null;

    [DisplayNameAttribute("画像(UITexture)")]
    [SerializeField] UITexture m_TexPanzer = null;

    [DisplayNameAttribute("名前(UILabel)")]
    [SerializeField] UILabel m_LabelPanzerName = null;

    [DisplayNameAttribute("戦車HP")]
    [SerializeField] DisplayObjectGroup m_GroupPanzerHp = null;

    [DisplayNameAttribute("修理時間[タイトル](UILabel)")]
    [SerializeField] UILabel m_LabelRepairTitle = null;

    [DisplayNameAttribute("修理時間[テキスト](UILabel)")]
    [SerializeField] UILabel m_LabelRepairText = null;

    [DisplayNameAttribute("修理時間[値](UILabel)")]
    [SerializeField] UILabel m_LabelRepairTime = null;

    [DisplayNameAttribute("修理完了[テキスト](UILabel)")]
	[EndGroup]
    [SerializeField] UILabel m_LabelFinishText = null;

    void Awake()
	{
		m_Collider = gameObject.GetComponent<BoxCollider>();
		// Starts disabled; OnItemShow turns it on only when the select button ends up disabled.
		m_Collider.enabled = false;
		if (m_ObjButtonSelect != null) {
			m_ButtonSelect = m_ObjButtonSelect.GetComponent<UIButton> ();
		}
	}

	private int itemId;
	
	private BoxCollider m_Collider;
	
	private GarageData m_GarageData;

	private PanzerData m_PanzerData;
	
	private Action<GarageData> m_ClickButtonFunction;

	/// <summary>
	/// Added lazily on first show and reused for every later show of this row.
	/// </summary>
	private CountDownTimer m_Timer;

	protected override void OnItemShow(int index, Data item)
	{
		itemId = index;
		
		m_GarageData = item.data;
		m_PanzerData = item.panzer;

		// A null slot returns early, before the click callback, timer, lock or button are updated.
		if (m_GarageData == null) {
			m_ObjPanzer.SafeActive(false);
			m_LabelEmpty.SafeText(string.Empty);
			return;
		}

		m_LabelEmpty.SafeText (string.Empty);


		m_ClickButtonFunction = item.onClickFunction;

		if (m_Timer == null) {
			// Created once, so CountEvent is subscribed only once even when the row is shown many
			// times.
			m_Timer = gameObject.AddComponent<CountDownTimer> ();
			m_Timer.m_CountEvent += CountEvent;
		}
		// Reset before each show so a previous slot's countdown doesn't carry over when no tank is
		// present.
		m_Timer.Reset ();


        m_LabelName.SafeText(CMNUtil.StrFormat(TextData.GetText("Panzer", (int)TEXT_PANZER_ID.REPAIR_FACTORY_PANZER_LIST), 
			new string[] {m_GarageData.slot_no.ToString ()
		}));

		m_ObjLock.SafeActive(m_GarageData.locked);

        if (m_ButtonSelect != null) {
            m_ButtonSelect.isEnabled = true;

            // A locked slot stays clickable only if it is for sale; for example, locked=true with
            // sale=false disables the button.
            if(m_GarageData.locked) {
                m_ButtonSelect.isEnabled = m_GarageData.sale;
            }

            // The collider is the inverse of the button, so it is enabled only for locked slots
            // not on sale.
            m_Collider.enabled = !m_ButtonSelect.isEnabled;
        }
        m_LabelFinishText.SafeText(string.Empty);

        // Both an empty slot and a missing tank take this branch.
        if (m_GarageData.IsEmpty || m_PanzerData == null) {
            m_ObjPanzer.SafeActive(false);
            // The empty text appears only for unlocked slots; a locked empty slot shows nothing.
            m_LabelEmpty.SafeText(!m_GarageData.locked ? TextData.GetText("Panzer", (int)TEXT_PANZER_ID.GARAGE_EMPTY) : string.Empty);
        } else {
            //-- 戦車画像
            m_ObjPanzer.SafeActive(true);
            m_LabelEmpty.SafeText(string.Empty);

            AppUtil.ChangePanzerTexture(m_TexPanzer, m_PanzerData, EPanzerTextureType.eFullLD);
            m_LabelPanzerName.SafeText(m_PanzerData.ShortName);

            // A fully repaired tank shows MaxHp/MaxHp whatever its stored Hp is.
            if (m_PanzerData.IsCompleteRepair) {
                m_GroupPanzerHp.SetTitleMaxValue(TextData.GetText("Panzer", (int)TEXT_PANZER_ID.HP), m_PanzerData.MaxHp, m_PanzerData.MaxHp);
            } else {
                m_GroupPanzerHp.SetTitleMaxValue(TextData.GetText("Panzer", (int)TEXT_PANZER_ID.HP), m_PanzerData.MaxHp, m_PanzerData.Hp);
            }
            
            m_LabelRepairTitle.SafeText(TextData.GetText("Panzer", (int)TEXT_PANZER_ID.REPAIR_TIME));
            m_LabelRepairText.SafeText(TextData.GetText("Panzer", (int)TEXT_PANZER_ID.REPAIR_TEXT));
            if (m_Timer != null) {
                // The countdown runs from the slot's repair time; CountEvent writes each tick into
                // the time label.
                m_Timer.SetCount(m_GarageData.RepairTime, string.Empty);
            }
		}
	}
		
	protected override void OnItemHide(int index, Data item){}
	protected override void OnItemRelease(int index, Data item){}
	
	void SelectedItem()
	{
		// Marks only the entry at this row's index as selected and clears all others.
		for(int i = 0, max = parentAdapter.ItemCount; i < max; i++){
			Data data = (Data)parentAdapter[i];
			data.selected = (i == itemId);
			// Data is a struct, so the modified copy must be written back to take effect.
			parentAdapter[i] = data;
		}
	}
		
	public void OnClickButton()
	{
		if (m_ClickButtonFunction != null) {
			m_ClickButtonFunction(m_GarageData);
		}
	}

	// 追加OnCount
	void CountEvent() {
		// カウントテキスト書き換え
        m_LabelRepairTime.SafeText(m_Timer.GetCountString());
	}

	// カウント終了（修理完了）
	void OnCountDounEnd() {
        // On completion, the finish text replaces the title, text and time labels, and HP is shown
        // as full.
        m_LabelFinishText.SafeText(TextData.GetText("Panzer", (int)TEXT_PANZER_ID.REPAIR_COMPLETE));
        m_LabelRepairTitle.SafeText(string.Empty);
        m_LabelRepairText.SafeText(string.Empty);
        m_LabelRepairTime.SafeText(string.Empty);
        
        m_GroupPanzerHp.SetTitleMaxValue(TextData.GetText("Panzer", (int)TEXT_PANZER_ID.HP), m_PanzerData.MaxHp, m_PanzerData.MaxHp);
    }
}
