/*
 * Switches this panel between an event-open view and a not-open view, and keeps the open view's
 * limit text current. SetData decides which view applies, fills that view's labels and starts a
 * countdown. It adds the CountDownTimer component lazily and subscribes CountUpdate and CountEnd
 * to it once. Each tick rereads the limit text from the current scene's server data. When the
 * countdown ends, CountEnd calls SetData(null), which switches to the not-open view.
 */
using UnityEngine;
using ExtensionsModule;

public class PvpMenuEventInfo : DrariLia.CMNBehaviour {
	[BeginGroup("開催時")]
	[SerializeField]
	[DisplayName("オブジェ")]
	GameObject m_enableObj;
	[SerializeField]
	[DisplayName("期間表示ラベル")]
	UILabel m_dateLabel;
	[SerializeField]
	[DisplayName("期限:テキスト表示ラベル")]
	UILabel m_limitTextLabel;
	[SerializeField]
	[DisplayName("期限:値表示ラベル")]
	UILabel m_limitValLabel;
	[SerializeField]
	[DisplayName("ルール：テキスト表示ラベル")]
	UILabel m_ruleTextLabel;
	[SerializeField]
	[DisplayName("ルール：値表示ラベル")]
	UILabel m_ruleValLabel;
	[SerializeField]
	[DisplayName("コスト：テキスト表示ラベル")]
	UILabel m_costTextLabel;
	[SerializeField]
	[DisplayName("コスト：値表示ラベル")]
	UILabel m_costValLabel;
	[SerializeField]
	[DisplayName("ステージアイコン")]
	[EndGroup]
	UISprite m_stageIconSprite;
	[BeginGroup("非開催時")]
	[SerializeField]
	[DisplayName("オブジェ")]
	GameObject m_desableObj;
	[SerializeField]
	[DisplayName("文言(大)")]
	UILabel m_textLLabel;
	[SerializeField]
	[DisplayName("文言(小)")]
	[EndGroup]
	UILabel m_textSLabel;
	// データ設定済みフラグ
	bool m_IsSetData = false;
	// ソロ対戦開催フラグ
	bool m_IsEventEnable = false;
	/// <summary>
	/// Created on the first open-case SetData call and kept for the object's lifetime.
	/// </summary>
	CountDownTimer m_Timer;

	public void SetData(LantaTec.PvSEventData _data) {
		m_IsSetData = true;
		LantaTec.PvSEventScheduleData recodeData = _data != null ? _data.GetSchedule(LantaTec.EPvSScheduleType.eOpen) : null;
		// The event counts as open only with non-null data, an eOpen schedule, and a Limit above
		// zero; a schedule with Limit 0 still shows the not-open view.
		m_IsEventEnable = _data != null && recodeData != null && recodeData.Limit > 0;
		// 開催時とそうでない表示を切り替え
		GameObjectExtension.SafeActive(m_enableObj, m_IsEventEnable);
		GameObjectExtension.SafeActive(m_desableObj, !m_IsEventEnable);
		// 開催時
		if (m_IsEventEnable) {
			string dateText = recodeData.StartDay + "～" + recodeData.EndDay;
			// 期間
			if (m_dateLabel != null) {
				UILabelExtension.SafeText(m_dateLabel, dateText);
			}
			// 期限：テキスト
			if (m_limitTextLabel != null) {
				UILabelExtension.SafeText(m_limitTextLabel, DrariLia.TextData.GetText("PvpMenu", 181110));
			}
			// 期限：値
			if (m_limitValLabel != null) {
				UILabelExtension.SafeText(m_limitValLabel, recodeData.LimitDay);
			}
			// ルール：テキスト
			if (m_ruleTextLabel != null) {
				UILabelExtension.SafeText(m_ruleTextLabel, DrariLia.TextData.GetText("PvpMenu", 181111));
			}
			// ルール：値
			if (m_ruleValLabel != null) {
				UILabelExtension.SafeText(m_ruleValLabel, AppUtil.GetGameTypeName(_data.rule_type));
			}
			// コスト：テキスト
			if (m_costTextLabel != null) {
				UILabelExtension.SafeText(m_costTextLabel, DrariLia.TextData.GetText("PvpMenu", 181112));
			}
			// コスト：値
			if (m_costValLabel != null) {
				// A cost limit of zero or below shows fixed text in place of a number; for
				// example, 5 shows "5".
				UILabelExtension.SafeText(m_costValLabel, _data.cost_limit > 0? _data.cost_limit.ToString() : "なし");
			}
			// ステージアイコン
			if (m_stageIconSprite != null) {
				m_stageIconSprite.spriteName = _data.topographical_icon;
			}
			// Adding the component and subscribing only when m_Timer is null keeps repeated
			// SetData calls from stacking components or subscribing the handlers twice.
			if(m_Timer == null){
				m_Timer = gameObject.AddComponent<CountDownTimer>();
				m_Timer.m_CountEvent += CountUpdate;
				m_Timer.m_EndEvent += this.CountEnd;
			}
			// On every open-case call the timer is reset and given this schedule's Limit.
			m_Timer.Reset();
			m_Timer.SetCount(recodeData.Limit, string.Empty);
		}
		// 非開催時
		else {
			//　文言(大)
			if (m_textLLabel != null) {
				UILabelExtension.SafeText(m_textLLabel, DrariLia.TextData.GetText("PvpMenu", 181210));
			}
			//　文言(小)
			if (m_textSLabel != null) {
				UILabelExtension.SafeText(m_textSLabel, DrariLia.TextData.GetText("PvpMenu", 181211));
			}
		}
	}
	public void CountUpdate()
	{
		// Ticks are ignored before SetData has run and after the view has switched to not-open,
		// since the timer stays attached.
		if (m_IsSetData && m_IsEventEnable) {
			PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
			if( scene == null ){ return;}
			if( scene.m_ServerData.m_PvSEventData != null  && m_limitValLabel != null ){
				// Uses the scene's CurrentSchedule, not the schedule passed to SetData.
				UILabelExtension.SafeText(m_limitValLabel, scene.m_ServerData.m_PvSEventData.CurrentSchedule.LimitDay);
			}
		}
	}
	public void CountEnd(){
		// Null data forces m_IsEventEnable false, so this shows the not-open view and its two
		// texts.
		SetData(null);
	}

}
