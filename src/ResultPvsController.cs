/*
 * Drives a result screen that animates grade points: SetData fills the labels from the result
 * scene and starts the gauge at the pre-battle rank and points, and Update then moves the gauge
 * toward the post-battle points. Each time the gauge reaches the next rank threshold in
 * grade_table, Update pauses and SetGradeUp plays a promotion animation. Its callbacks show the
 * rewards for the newly reached rank one at a time through SetGradeReward, then let Update resume.
 * The rank, gauge, reward list and reward index fields are shared between Update and these
 * callbacks, while m_Pause and m_Initialized decide whether Update runs. SetData must run first,
 * because Update does nothing until it sets m_Initialized.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// Enable and Disable make up the IWindowController part and only toggle this component's
/// GameObject.
/// </summary>
public class ResultPvsController : AppWindowBase, IWindowController
{
    [BeginGroup("ユーザー情報")]
    [DisplayName("オブジェ"), SerializeField] private GameObject m_userInfoObj;
    [DisplayName("獲得段位ポイント"), SerializeField] private UILabel m_getGradePoint;
    [DisplayName("戦績ラベル"), SerializeField] private UILabel m_BattleCountLabel;
    [DisplayName("段位ポイント:テキストラベル"), SerializeField] private UILabel m_gradePointTextLabel;
    [DisplayName("段位ポイント：値ラベル"), SerializeField] private UILabel m_gradePointValueLabel;
    [DisplayName("次の段位：テキストラベル"), SerializeField] private UILabel m_gradeNextTextLabel;
    [DisplayName("次の段位：値ラベル"), SerializeField] private UILabel m_gradeNextValueLabel;
    [DisplayName("スライダー"), SerializeField] private UISlider m_gradePointSlider;
    [DisplayName("スライダー(変動部分)"), EndGroup, SerializeField] private GameObject m_gradePointObj;

    [DisplayName("オブジェ"), BeginGroup("昇格情報"), SerializeField] private GameObject m_gradeUpObj;
    [DisplayName("段位情報アニメ制御"), SerializeField] private ResultGradeUp m_CtrlGradeUp;
    [DisplayName("段位：前"), SerializeField] private UILabel m_gradePreLabel;
    [DisplayName("段位:後"), EndGroup, SerializeField] private UILabel m_gradeNowLabel;

    [DisplayName("オブジェ"), BeginGroup("報酬情報"), SerializeField] private GameObject m_rewardObj;
    [DisplayName("報酬情報アニメ制御"), SerializeField] private ResultGradeReward m_CtrlGradeReward;
    [DisplayName("アイテム：アイコン"), SerializeField] private RewardIcon m_rewardIcon;
    [DisplayName("アイテム：名称"), SerializeField] private UILabel m_rewardNameLabel;
    [DisplayName("アイテム：個数"), EndGroup, SerializeField] private UILabel m_rewardNumLabel;

    [DisplayName("開催時オブジェ"), BeginGroup("イベント終了"), SerializeField] private GameObject m_endEventObj;
    [DisplayName("文言(大)"), EndGroup, SerializeField] private UILabel m_desableTextLabel;

    [DisplayName("次へボタン"), BeginGroup("その他"), SerializeField] private GameObject m_nextButton;
    [DisplayName("次へボタンラベル"), EndGroup, SerializeField] private UILabel m_nextButtonLabel;

    /// <summary>
    /// Set by SetData and cleared when the gauge reaches its final value, so Update stays idle
    /// before setup and after the animation ends.
    /// </summary>
    private bool m_Initialized = false;
    /// <summary>
    /// True while a promotion or reward animation plays; only OnEndGradeUpAnim and OnEndRewardAnim
    /// set it back to false.
    /// </summary>
    private bool m_Pause = false;
    /// <summary>
    /// The rank shown at the start; m_CurrentViewRank minus this value is the index into
    /// grade_table of the current rank's lower threshold.
    /// </summary>
    private int m_StartViewRank = 0;
    private int m_CurrentViewRank = 0;
    /// <summary>
    /// A float so the gauge can advance by fractions of a point each frame; labels show it
    /// truncated to an int.
    /// </summary>
    private float m_CurrentGageValue = 0;
    private LantaTec.GradeRewardData[] m_CurrentRewardList = null;
    private int m_CurrentRewardIndex = 0;

    public ResultPvsController() 
    { 

    }


    /// <summary>
    /// データセット処理
    /// </summary>
    public void SetData()
    {
        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);

        bool is_enbale = resultScene.ShadowData.event_enable;

        if (m_userInfoObj != null)
        {
            m_userInfoObj.SafeActive(is_enbale);
        }
        if (m_endEventObj != null)
        {
            m_endEventObj.SafeActive(!is_enbale);
        }

        if (m_gradeUpObj != null)
        {
            m_gradeUpObj.SafeActive(false);
        }

        if (m_rewardObj != null)
        {
            m_rewardObj.SafeActive(false);
        }

        if (m_nextButton != null)
        {
            m_nextButton.SafeActive(false);
        }

        // When the event is disabled, the grade area stays hidden and only the disabled message
        // and the next button are shown.
        if(is_enbale)
        {
            // 獲得段位ポイント
            m_getGradePoint.SafeText(DrariLia.CMNUtil.StrFormat(DrariLia.TextData.GetText(eTextCategory.Result, 59200), resultScene.ShadowData.get_grade_point.ToString()));

            LantaTec.PvSUserData afterUserData = resultScene.ShadowData.after_user_data;

            // With no post-battle data, the next button is shown and m_Initialized stays false, so
            // Update never animates.
            if(afterUserData == null)
            {
                this.ShowNextButton();
                return;
            }

            // 戦績
            string battCountStr = DrariLia.CMNUtil.StrFormat(DrariLia.TextData.GetText(eTextCategory.Result, 59201), afterUserData.battle_count.ToString(), afterUserData.battle_count_win.ToString());
            if (m_BattleCountLabel != null)
            {
                m_BattleCountLabel.SafeText(battCountStr);
            }


            // 段位ポイント
            {
                LantaTec.PvSUserData beforeUserData = resultScene.ShadowData.before_user_data;
                // The gauge first shows the pre-battle points between that data's own start and
                // next thresholds.
                this.SetGradePoint(beforeUserData.point_start, beforeUserData.point, beforeUserData.point_next);

                this.m_StartViewRank = beforeUserData.event_rank;
                this.m_CurrentViewRank = beforeUserData.event_rank;
                this.m_CurrentGageValue = beforeUserData.point;
            }

            // When the rank rises, the next button stays hidden here, and Update shows it once the
            // gauge reaches the final points.
            if(resultScene.ShadowData.before_user_data.event_rank < resultScene.ShadowData.after_user_data.event_rank)
            {
            }
            else
            {
                this.ShowNextButton();
            }
        }
        else
        {
            m_userInfoObj.SafeActive(false);
            m_gradeUpObj.SafeActive(false);
            m_rewardObj.SafeActive(false);

            ShowNextButton();

            if (m_desableTextLabel != null)
            {
                m_desableTextLabel.SafeText(DrariLia.TextData.GetText(eTextCategory.Result, 59202));
            }
        }

        // This is also set when the event is disabled, but Update still returns early because
        // event_enable is false.
        m_Initialized = true;

    }


    public void Update()
    {
        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);

        if (    !m_Initialized 
            ||  AppSystem.IsFading 
            ||  m_Pause 
            ||  !resultScene.ShadowData.event_enable)
        {
            return;
        }

        // grade_table entry 0 is the starting rank. The current rank's threshold and the one above
        // it are read, so the table needs an entry past the final rank.
        LantaTec.EventRankTableData beforeRankTable = resultScene.m_ServerData.shadowData.grade_table[m_CurrentViewRank - m_StartViewRank];
        LantaTec.EventRankTableData nextRankTable = resultScene.m_ServerData.shadowData.grade_table[m_CurrentViewRank - m_StartViewRank + 1];

        // The gauge covers one rank's span in about one second at any span size: for thresholds
        // 100 and 300 it gains 200 points per second, about 3.3 per frame at 60 fps.
        this.m_CurrentGageValue += (nextRankTable.point - beforeRankTable.point) * Time.deltaTime;

        // At the final rank, reaching the final points ends the gauge, even within a frame of the
        // next threshold. Otherwise reaching the next threshold clamps the gauge, plays the
        // promotion and pauses. The grade-up and reward callbacks lift the pause.
        if (resultScene.m_ServerData.shadowData.after_user_data.event_rank <= m_CurrentViewRank && resultScene.m_ServerData.shadowData.after_user_data.point <= this.m_CurrentGageValue)
        {
            this.m_CurrentGageValue = resultScene.m_ServerData.shadowData.after_user_data.point;
            this.ShowNextButton();
            // Clearing this stops all further Update work, so the gauge stays at the final value.
            m_Initialized = false;
        }
        else if (nextRankTable.point <= this.m_CurrentGageValue)
        {
            this.m_CurrentGageValue = nextRankTable.point;
            this.SetGradeUp(beforeRankTable.rank_name, nextRankTable.rank_name);
            // Update keeps redrawing the clamped gauge each frame while paused is false, and
            // returns early once this is set.
            m_Pause = true;
        }


        this.SetGradePoint(beforeRankTable.point, this.m_CurrentGageValue, nextRankTable.point);
    }


    /// <summary>
    /// 段位昇格処理
    /// </summary>
    public void SetGradeUp(string _preName, string _nowName)
    {
        DrariLia.SEPlayer.PlayOneShot("achievement", 1.0f, 1.0f);

        m_gradeUpObj.SafeActive(true);
        m_gradeUpObj.GetComponent<Animation>().Play();

        // The callbacks are assigned again on every promotion; each assignment replaces the
        // earlier one.
        m_CtrlGradeUp.EndFunc = OnEndGradeUpAnim;
        m_CtrlGradeReward.WaitFunc = OnStopRewardAnim;
        m_CtrlGradeReward.EndFunc = OnEndRewardAnim;

        m_gradeNowLabel.SafeText(_nowName);
        m_gradePreLabel.SafeText(_preName);


    }


    /// <summary>
    /// 段位ポイントプログレス処理
    /// </summary>
    public void SetGradePoint(int _start, float _now, int _max)
    {
        if (m_gradePointTextLabel != null)
        {
            m_gradePointTextLabel.SafeText(DrariLia.TextData.GetText(eTextCategory.PvpMenu, 181121));
        }

        string gradePoint = DrariLia.CMNUtil.StrFormat(DrariLia.TextData.GetText(eTextCategory.PvpMenu, 181122), ((int)_now).ToString());


        if (m_gradePointValueLabel != null)
        {
            m_gradePointValueLabel.SafeText(gradePoint);
        }

        if (m_gradeNextTextLabel != null)
        {
            m_gradeNextTextLabel.SafeText(DrariLia.TextData.GetText(eTextCategory.PvpMenu, 181123));
        }

        // A zero or negative _max means there is no next threshold, so a placeholder is shown
        // instead of the remaining points.
        string gradeNext = _max > 0 ? DrariLia.CMNUtil.StrFormat(DrariLia.TextData.GetText(eTextCategory.PvpMenu, 181124), (_max - (int)_now).ToString()) : "--P";

        if (m_gradeNextValueLabel != null)
        {
            m_gradeNextValueLabel.SafeText(gradeNext);
        }

        if (_max <= 0)
        {
            m_gradePointSlider.value = 1.0f;
        }
        else
        {
            // The float _now makes this a float division: start 100, now 200, max 300 gives 0.5.
            float value = ((_now - _start) / (_max - _start));
            m_gradePointSlider.value = value;
            // The fill object is hidden at zero progress, for example when _now equals _start.
            m_gradePointObj.SafeActive(value > 0.0f);
        }
    }

    /// <summary>
    /// 報酬取得
    /// </summary>
    public void SetGradeReward(LantaTec.GradeRewardData _reward)
    {
        m_rewardIcon.SetData(_reward);
        m_rewardNameLabel.SafeText(_reward.name);
        m_rewardNumLabel.SafeText("×" + _reward.num.ToString());

        m_rewardObj.SafeActive(true);
        m_rewardObj.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// 報酬を獲得できるランクの報酬リストをピックアップ
    /// </summary>
    public LantaTec.GradeRewardData[] GetRewardList(int _rank)
    {
        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);

        // This returns null rather than an empty array, both here and when no reward matches, so
        // callers only test for null.
        if (resultScene.m_ServerData.shadowData.grade_reward == null || resultScene.m_ServerData.shadowData.grade_reward.Length <= 0)
        {
            return null;
        }

        List<LantaTec.GradeRewardData> pickup = new List<LantaTec.GradeRewardData> ();

        foreach (var item in resultScene.m_ServerData.shadowData.grade_reward)
        {
            if (item.event_rank == _rank)
            {
                pickup.Add(item);
            }
        }

        if (pickup.Count == 0)
        {
            return null;
        }

        return pickup.ToArray();
    }

    #region Interface

    /// <summary>
    /// 有効状態
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 無効状態
    /// </summary>
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    #endregion Interface

    /// <summary>
    /// 次の画面に進む
    /// </summary>
    public void OnClickNextButton()
    {
        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);
        resultScene.OpenNextMenu();
    }

    /// <summary>
    /// 次の画面に進むボタン表示
    /// </summary>
    public void ShowNextButton()
    {
        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);

        string nextText = string.Empty;
        // The alternate text is used only when friend data exists and says the players aren't
        // friends; missing friend data takes the default text.
        if (resultScene.CommonData.friend_data != null && resultScene.CommonData.friend_data.is_friend == false)
        {
            nextText = DrariLia.TextData.GetText(eTextCategory.Result, 59301);
        }
        else
        {
            nextText = DrariLia.TextData.GetText(eTextCategory.Result, 59300);
        }
        m_nextButtonLabel.SafeText(nextText);
        m_nextButton.SetActive(true);
    }



    public void OnCreateRewardIcon(LinkPrefab.SendParam _param)
    {
        // This replaces the serialized icon reference with the RewardIcon on the object passed in,
        // which SetGradeReward then fills.
        m_rewardIcon = _param.gmo.GetComponent<RewardIcon>();
    }

    public void OnEndGradeUpAnim()
    {
        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);

        // m_CurrentViewRank still holds the rank before the promotion, so +1 picks the rewards of
        // the rank just reached.
        m_CurrentRewardList = GetRewardList(m_CurrentViewRank + 1);

        if (m_CurrentRewardList != null)
        {
            // The index is 0 here after any earlier reset, so the first reward is shown. The
            // reward callbacks then step through the rest, and the rank is increased in
            // OnStopRewardAnim instead of here.
            this.SetGradeReward(m_CurrentRewardList[m_CurrentRewardIndex]);
        }
        else if (m_CurrentViewRank <= resultScene.m_ServerData.shadowData.after_user_data.event_rank)
        {
            m_Pause = false;
            // With no rewards, the gauge snaps to the threshold just reached, and after the
            // increment this becomes the lower threshold Update reads as grade_table[rank -
            // start].
            m_CurrentGageValue = resultScene.m_ServerData.shadowData.grade_table[m_CurrentViewRank - m_StartViewRank + 1].point;
            m_CurrentRewardIndex = 0;
            this.m_CurrentRewardList = null;
            m_CurrentViewRank++;
        }
    }

    public void OnEndRewardAnim()
    {
        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);

        // While rewards remain at the index OnStopRewardAnim moved to, the next one is shown and
        // the pause stays.
        if (m_CurrentRewardList != null && m_CurrentRewardList.Length > m_CurrentRewardIndex)
        {
            this.SetGradeReward(m_CurrentRewardList[m_CurrentRewardIndex]);
        }
        else if (m_CurrentViewRank <= resultScene.m_ServerData.shadowData.after_user_data.event_rank)
        {
            m_Pause = false;
            // The rank was already increased in OnStopRewardAnim, so this index is the threshold
            // just reached. For example, with start rank 3 promoted to 4, it is grade_table[1].
            m_CurrentGageValue = resultScene.m_ServerData.shadowData.grade_table[m_CurrentViewRank - m_StartViewRank].point;
            m_CurrentRewardIndex = 0;
            this.m_CurrentRewardList = null;
        }
        
    }

    public void OnStopRewardAnim()
    {
        // Moves past the reward just shown, so OnEndRewardAnim sees whether another one remains.
        ++m_CurrentRewardIndex;

        ResultScene resultScene = (DrariLia.SceneBase.Instance as ResultScene);

        if (m_CurrentRewardList != null && m_CurrentRewardList.Length <= m_CurrentRewardIndex)
        {
            // Once all rewards are shown, reaching the final rank ends the sequence with the next
            // button. Otherwise the rank is increased so the gauge continues from the new rank.
            if(m_CurrentViewRank >= resultScene.m_ServerData.shadowData.after_user_data.event_rank)
            {
                m_rewardObj.GetComponent<Animation>().Stop();
                this.ShowNextButton();
            }
            else
            {
                m_CurrentViewRank++;
            }
            
        }
    }
}
