/*
 * Shows one quest area as a list row. OnItemShow stores the area and its click callback from the
 * Data it is given, fills the name and campaign labels, and shows the limit timer only for limited
 * areas. It also shows the NEW, CLEAR or COMPLETE marker that matches the status from
 * StageSelectUtil. OnClickButton passes the stored area back to the callback.
 */
using UnityEngine;

/// <summary>
/// クエストエリアのリストアイテム
/// </summary>
public class QuestAreaSelectItem : ListItemGeneric<QuestAreaSelectItem.Data>
{
	#region データ構造体
	/// <summary>
	/// エリアデータ
	/// </summary>
	public struct Data
	{
		public LantaTec.AreaData area;
		public System.Action<LantaTec.AreaData> clickFunc;
		public bool limited;
		public bool selected;
	}
	#endregion
	
	#region 公開変数
	/// <summary>
	/// エリア名
	/// </summary>
	[DisplayName("エリア名表示用ラベル")][SerializeField]
	private CMNUILabel m_AreaNameLabel;
	/// <summary>
	/// キャンペーン文
	/// </summary>
	[DisplayName("キャンペーン表示用ラベル")][SerializeField]
	private CMNUILabel m_CampaignLabel;
	
	/// <summary>
	/// NEW
	/// </summary>
	[DisplayName("NEW"), BeginGroup("ステータス")][SerializeField]
	private GameObject m_NewObj;
	/// <summary>
	/// CLEAR
	/// </summary>
	[DisplayName("CLEAR")][SerializeField]
	private GameObject m_ClearObj;
	/// <summary>
	/// COMPLETE
	/// </summary>
	[DisplayName("COMPLETE"), EndGroup][SerializeField]
	private GameObject m_CompleteObj;
	
	/// <summary>
	/// 限定期間
	/// </summary>
	[DisplayName("終了期限の制御"), BeginGroup("制御"), EndGroup][SerializeField]
	public TimeLimitTimer m_LimitTimer;
	#endregion
	
	#region 非公開変数
	/// <summary>
	/// Overwritten on every OnItemShow, so a click always reports the area most recently shown in
	/// this row.
	/// </summary>
	private System.Action<LantaTec.AreaData> m_ClickButtonFunction;
	private LantaTec.AreaData m_Data;
	/// <summary>
	/// Stays eOther until the first show; because it holds a single value, at most one status
	/// marker is visible.
	/// </summary>
	private LantaTec.AreaStatus m_Status = LantaTec.AreaStatus.eOther;
	#endregion
	
	#region オーバーライド
	protected override void OnItemShow(int index, Data item)
	{
		m_Data = item.area;
		m_ClickButtonFunction = item.clickFunc;
		m_AreaNameLabel.text = item.area.area_name;
		m_CampaignLabel.text = item.area.campaign_text;
		
		if (item.limited)
		{
			// The end time is set only for limited areas; for other areas the timer object is just
			// hidden by the next line.
			m_LimitTimer.SetData(item.area.TimeLimit);
		}
		m_LimitTimer.gameObject.SafeActive(item.limited);

		m_Status = StageSelectUtil.GetAreaStatus(item.area);
		
		// Each marker is checked against the one status, so eOther and any other status show no
		// marker.
		m_NewObj.SetActive(m_Status == LantaTec.AreaStatus.eNew);
		m_ClearObj.SetActive(m_Status == LantaTec.AreaStatus.eClear);
		m_CompleteObj.SetActive(m_Status == LantaTec.AreaStatus.eComplete);
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}
	#endregion
	
	#region コールバック
	public void OnClickButton()
	{
		// Without a callback, a click does nothing.
		if (m_ClickButtonFunction != null)
		{
			m_ClickButtonFunction(m_Data);
		}
	}
	#endregion
}
