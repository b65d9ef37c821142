/*
 * Fills one row of the stage-select list from the StageData in its Data item each time the list
 * shows it: stage name, stamina-use count, game type name, terrain icon, limit icon, one status
 * marker and up to five mission badges. The stage and click callback from that call are kept so
 * OnClickButton can pass the shown stage back to the callback. Hide and release do nothing, so the
 * row keeps its last stage and callback until it is shown again.
 */
using System;
using UnityEngine;
using LantaTec;

/// <summary>
/// ステージセレクト画面リストの要素
/// </summary>
public class QuestStageSelectItem : ListItemGeneric<QuestStageSelectItem.Data> 
{
	/// <summary>
	/// バッジ表示数
	/// </summary>
	private const int BADGE_NUM = 5;
    private const int TYPE_NUM = 5;
	[SerializeField]
	[DisplayName("ステージ名表示用ラベル")]
	CMNUILabel m_StageNameLabel;					//! ステージ名表示用ラベル

	[SerializeField]
	[DisplayName("ゲームタイプ表示用ラベル")]
	UILabel m_RegulationTypeLabel;					//! ゲームタイプ表示用ラベル

	[SerializeField]
	[DisplayName("弾薬数表示用ラベル")]
	UILabel m_ActionPointLabel;						//! 弾薬数表示用ラベル

	[SerializeField]
	[DisplayName("ステージタイプスプライト")]
	UISprite m_TypeSprite;							//! ステージタイプスプライト

	[SerializeField]
	[DisplayName("制限ありアイコンスプライト")]
	UISprite m_LimitSprite;							//! 制限ありアイコンスプライト

	[SerializeField]
	[BeginGroup("ステータス")]
	[DisplayName("NEW")]
	GameObject m_NewObj;

	[SerializeField]
	[DisplayName("CLEAR")]
	GameObject m_ClearObj;

	[SerializeField]
	[DisplayName("COMPLETE")]
	[EndGroup]
	GameObject m_CompleteObj;


	[SerializeField]
	[DisplayName("バッジONオブジェクト")]
	private GameObject[] m_BadgeOnObj = new GameObject[BADGE_NUM];//! バッジ画像オブジェクト

	[SerializeField]
	[DisplayName("バッジOFFオブジェクト")]
	private GameObject[] m_BadgeOffObj = new GameObject[BADGE_NUM];//! バッジ画像オブジェクト

	private string m_GameTypeName;								//! ゲームタイプ名
	private Action<StageData> m_ClickButtonFunction;			//! ボタンタッチ時のコールバック
	private StageData m_Data;									//! ステージデータ
	/// <summary>
	/// Starts as eOther, which activates none of the three status markers.
	/// </summary>
	private StageStatus m_Status = StageStatus.eOther;

    protected override void OnItemShow(int index, Data item)
    {
		m_Data = item.stage;
		//! ボタンタッチ時のコールバックを登録
        m_ClickButtonFunction = item.clickFunc;

		//! ステージ名を設定
        m_StageNameLabel.text = item.stage.stage_name;

		//! 弾薬数を設定
        m_ActionPointLabel.text = item.stage.stamina_use.ToString();

		//! ゲームタイプ名を設定
		m_GameTypeName = AppUtil.GetGameTypeName(item.stage.rule_type);
		m_RegulationTypeLabel.text = m_GameTypeName;

		//! ステージタイプ
		m_TypeSprite.spriteName = item.stage.topographical_icon;

		//! 制限ありアイコンスプライト
		m_LimitSprite.gameObject.SafeActive(m_Data.isLimitEnable);

		//! クリアステータス
		m_Status = StageSelectUtil.GetStageStatus(item.stage);
		// At most one marker is active, and a status other than these three hides all of them.
		m_NewObj.SetActive(m_Status == StageStatus.eNew);
		m_ClearObj.SetActive(m_Status == StageStatus.eClear);
		m_CompleteObj.SetActive(m_Status == StageStatus.eComplete);

		//! バッジを処理
		for(int badgeIndex=0; badgeIndex < BADGE_NUM; ++badgeIndex){
			if(badgeIndex < item.stage.mission_no_clear ){
				m_BadgeOnObj[badgeIndex].SetActive(true);
				m_BadgeOffObj[badgeIndex].SetActive(false);
			} else if(badgeIndex < item.stage.mission_no_max ) {
				m_BadgeOnObj[badgeIndex].SetActive(false);
				m_BadgeOffObj[badgeIndex].SetActive(true);
			} else {
				m_BadgeOnObj[badgeIndex].SetActive(false);
				m_BadgeOffObj[badgeIndex].SetActive(false);
			}
		}
    }
    protected override void OnItemHide(int index, Data item){}
    protected override void OnItemRelease(int index, Data item){}

	/// <summary>
	/// ボタンタッチ時のコールバックを処理
	/// </summary>
	public void OnClickButton() 
	{
		// If the last show gave no callback, the click is ignored.
		if (m_ClickButtonFunction != null) {
			m_ClickButtonFunction(m_Data);
		}
	}

    public struct Data
    {
		//! 持たせたいデータ
		public StageData stage;
        public Action<StageData> clickFunc;
        /// <summary>
        /// Not read by this row.
        /// </summary>
        public bool selected;
    }
}
