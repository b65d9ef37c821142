/*
 * Fills the PvP menu panel that shows the player's grade, grade points, points to the next grade,
 * ranking and battle record, or a notice panel when no event schedule is available. SetData reads
 * the event state from the current PvpMenuScene's server data and switches between the two root
 * objects. It then starts a CountDownTimer on the schedule limit, and when that timer ends,
 * CountEnd swaps back to the notice root. The timer is added to this GameObject on the first
 * scheduled call and reused on later calls. A user with no battles gets "--" in place of each
 * number.
 */
using UnityEngine;

public class PvpMenuUserInfo : DrariLia.CMNBehaviour
{
	//=============================================
	// Unity上で割当られるパラメータ
	//=============================================
	// 開催時

	[BeginGroup("開催時")]
	[SerializeField, DisplayName("開催時オブジェ")]
	private GameObject m_enableObj;

	[SerializeField, DisplayName("段位：テキストラベル")]
	private UILabel m_gradeTextLabel;
	[SerializeField, DisplayName("段位:値ラベル")]
	private UILabel m_gradeValueLabel;

	[SerializeField, DisplayName("段位ポイント:テキストラベル")]
	private UILabel m_gradePointTextLabel;
	[SerializeField, DisplayName("段位ポイント：値ラベル")]
	private UILabel m_gradePointValueLabel;

	[SerializeField, DisplayName("次の段位：テキストラベル")]
	private UILabel m_gradeNextTextLabel;
	[SerializeField, DisplayName("次の段位：値ラベル")]
	private UILabel m_gradeNextValueLabel;

	[SerializeField, DisplayName("順位：テキストラベル")]
	private UILabel m_RankTextLabel;
	[SerializeField, DisplayName("順位：値ラベル")]
	private UILabel m_RankValueLabel;

	[SerializeField, DisplayName("戦績ラベル")]
	private UILabel m_BattleCountLabel;

	[SerializeField, DisplayName("スライダー")]
	private UISlider m_gradePointSlider;

	[EndGroup, SerializeField, DisplayName("スライダー(変動部分)")]
	private GameObject m_gradePointObj;


	// 非開催時
	[BeginGroup("非開催時")]
	[SerializeField, DisplayName("開催時オブジェ")]
	private GameObject m_desableObj;

	[EndGroup, SerializeField, DisplayName("文言(大)")]
	private UILabel m_desableTextLabel;
	

	//=============================================
	// メンバ変数
	//=============================================

	private CountDownTimer m_Timer;

	//=============================================
	// メンバ関数
	//=============================================

	// データを割り当て
	public void SetData(LantaTec.PvSUserData user)
	{
		PvpMenuScene scene = DrariLia.SceneBase.Instance as PvpMenuScene;
		LantaTec.PvSEventData eventData = scene.m_ServerData.m_PvSEventData;
		// The schedule root is shown whenever event data exists and is not under calculation.
		// isStart separately picks the open-event texts and whether the next-grade rows and slider
		// are visible, so a schedule can be shown with isStart false.
		bool isEventSchedule = (eventData != null && eventData.under_calculation == false);
		bool isStart = (eventData != null && eventData.IsEventOpen);

		if (m_enableObj != null)
		{
			m_enableObj.SafeActive(isEventSchedule);
		}
		if (m_desableObj != null)
		{
			m_desableObj.SafeActive(!isEventSchedule);
		}

		if (isEventSchedule)
		{
			if (m_Timer == null)
			{
				m_Timer = this.gameObject.AddComponent<CountDownTimer>();
				m_Timer.m_CountEvent += CountUpdate;
				m_Timer.m_EndEvent += CountEnd;
			}


			// Each scheduled SetData call resets the timer and loads the current schedule's Limit
			// as the new count.
			m_Timer.Reset();
			m_Timer.SetCount(scene.m_ServerData.m_PvSEventData.CurrentSchedule.Limit);

			//=============================================
			// 単体データ
			//=============================================
			if (user == null)
				return;

			// The timer is already set by this point, so a null user still gets the countdown and
			// the root switch but leaves every label untouched. A battle_count of zero or less
			// marks a player with no battles.
			bool isBattleNon = (user.battle_count <= 0);
			if (m_gradeTextLabel != null)
			{
				m_gradeTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", isStart ? 181120 : 181230));
			}
			if (m_gradeValueLabel != null)
			{
				m_gradeValueLabel.SafeText(isBattleNon ? "--" : user.rank_name);
			}

			if (m_gradePointTextLabel != null)
			{
				m_gradePointTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181121));
			}

			string pointT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181122), user.point.ToString());
			if (isBattleNon == true)
			{
				pointT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181122), "--");
			}

			if (m_gradePointValueLabel != null)
			{
				m_gradePointValueLabel.SafeText(pointT);
			}

			if (m_gradeNextTextLabel != null)
			{
				m_gradeNextTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181123));
			}

			// Points still needed are point_next minus point; e.g. point 340 with point_next 400
			// shows 60. A point_next of zero or less means there is no next grade and shows "--".
			string nextPointT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181124), (user.point_next - user.point).ToString());
			if ((user.point_next <= 0) || isBattleNon == true)
			{
				nextPointT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181124), "--");
			}

			if (m_gradeNextValueLabel != null)
			{
				m_gradeNextValueLabel.SafeText(nextPointT);
			}

			if (m_gradeNextTextLabel != null)
			{
				m_gradeNextTextLabel.gameObject.SafeActive(isStart);
			}
			if (m_gradeNextValueLabel != null)
			{
				m_gradeNextValueLabel.gameObject.SafeActive(isStart);
			}

			if (m_RankTextLabel != null)
			{
				m_RankTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", isStart ? 181125 : 181231));
			}

			// With battles played, a ranking_position of zero or less replaces the whole formatted
			// text with a separate fixed text instead of a number.
			string RankT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181126), user.ranking_position.ToString());
			if (isBattleNon == true)
			{
				RankT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181126), "--");
			}
			else if( user.ranking_position <= 0)
			{
				RankT = DrariLia.TextData.GetText("PvpMenu", 181232);
			}

			if (m_RankValueLabel != null)
			{
				m_RankValueLabel.SafeText(RankT);
			}

			// The format takes two arguments, battle_count first and battle_count_win second.
			string battleCountT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181127), user.battle_count.ToString(), user.battle_count_win.ToString());
			if (isBattleNon == true)
			{
				battleCountT = CMNUtil.StrFormat(DrariLia.TextData.GetText("PvpMenu", 181127), "--", "--");
			}
			if (m_BattleCountLabel != null)
			{
				m_BattleCountLabel.SafeText(battleCountT);
			}
			// A point_next of zero or less fills the slider completely, and m_gradePointObj keeps
			// whatever active state it already had.
			if (user.point_next <= 0)
			{
				// 次のランクにポイントが無い＝最高ランク
				m_gradePointSlider.value = 1;
			}
			else
			{
				// スライダーの値を求める
				float value = (float)(user.point-user.point_start) / (float)(user.point_next - user.point_start);

				// Progress within the current grade: e.g. point_start 100, point_next 200 and
				// point 150 give (150-100)/(200-100) = 0.5. The fill object is shown only when the
				// value is above zero, so an empty bar hides it.
				m_gradePointSlider.value = value;
				m_gradePointObj.SafeActive((value > 0));
			}

			// ランク自体は非開催時でもスライダーは動かす
			m_gradePointSlider.gameObject.SafeActive(isStart);
		}
		else
		{
			// Without a schedule no timer is started, and only the notice text is set.
			if (m_desableTextLabel != null)
			{
				m_desableTextLabel.SafeText(DrariLia.TextData.GetText("PvpMenu", 181220));
			}
		}
	}
	/// <summary>
	/// Subscribed to the timer's count event but does nothing, so no remaining time is drawn by
	/// this panel.
	/// </summary>
	public void CountUpdate()
	{
	}
	/// <summary>
	/// Runs on the timer's end event and makes the same root swap that SetData makes when no
	/// schedule exists, without touching any label.
	/// </summary>
	public void CountEnd()
	{
		if (m_enableObj != null)
		{
			m_enableObj.SafeActive(false);
		}
		if (m_desableObj != null)
		{
			m_desableObj.SafeActive(true);
		}
	}
}
