/*
 * Shows the user's name, level, both currencies, stamina with a recovery countdown, and experience
 * from a UserParamData. SetData stores the data, adds a CountDownTimer once and wires its count
 * and end events to CountUpdate and CountEnd, then fills every display. Setters update both the
 * data and the labels, and the Use and Add variants compute from the stored values. Disable
 * records the scene name, the time and the timer's remaining count, and Enable replays the
 * recoveries missed while hidden. Most methods return early when no data is set.
 */
using UnityEngine;
using LantaTec;
using DrariLia;

public class UserInfoController : WindowBase,IWindowController
{
    [SerializeField, DisplayName("ユーザ名")]
    UILabel nameLabel;
    [DisplayName("ユーザレベル")]
    [SerializeField]DisplayObjectGroup level;
    [SerializeField, DisplayName("戦車魂")]
    DisplayObjectGroup realMoney;
    [SerializeField, DisplayName("軍資金")]
    DisplayObjectGroup gameMoney;
    [DisplayName("行動ポイント")]
    [SerializeField]DisplayObjectGroup ap;
    [SerializeField, DisplayName("行動ポイント回復時間")]
    DisplayObjectGroup recovery;
    [SerializeField, DisplayName("経験値")]
    DisplayObjectGroup exp;

    /// <summary>
    /// Added on the first SetData and kept even if later data is null.
    /// </summary>
    CountDownTimer m_Timer;
    /// <summary>
    /// Timer count captured by Disable.
    /// </summary>
    int m_DesableCount = 0;
    /// <summary>
    /// -1 means no Disable is pending.
    /// </summary>
    int m_DesableTime = -1;
    bool m_Restart = false;
    string m_preSceneName = string.Empty;

    UserParamData m_Param;

    public UserParamData UserParam
    {
        get
        {
            return m_Param;
        }
    }

    public void Enable()
    {
        //オブジェクトのアクティブ化（表示)
        gameObject.SafeActive(true);
       
        // The object is shown even when no data is set.
        if (m_Param == null) return;

       

        //非アクティブの間操作数をカウントしてたら再開処理
        if (m_Restart && m_preSceneName == SceneBase.Instance.name)
        {
            // Example: hidden at 100 with 30 left, interval 300, shown at 800. overTime is 700,
            // which is at least 30, so one CountEnd runs for the expiry. count = (700 - 30) / 300
            // = 2 more. The timer is set to 300 * 3 - 670 = 230.
            int overTime = (int)Time.realtimeSinceStartup - m_DesableTime;

            if (overTime >= m_DesableCount)
            {
                CountEnd();

                int count = 0;

                // Guards the division when the interval is zero.
                if (m_Param.stamina_recover_interval > 0)
                {
                    count = (overTime - m_DesableCount) / m_Param.stamina_recover_interval;
                }

                for (int i = 0; i < count; i++)
                {
                    CountEnd();
                }


                m_Timer.Reset();

                // Time left in the interval that is currently running.
                m_Timer.SetCount((m_Param.stamina_recover_interval * (count + 1)) - (overTime - m_DesableCount), string.Empty);
            }
        }

        //設定値の初期化
        m_DesableTime = -1;
        m_DesableCount = 0;
        m_Restart = false;
        m_preSceneName = string.Empty;
        
    }

    public void Disable()
    {
        //オブジェクトの非アクティブ化（非表示)
        gameObject.SafeActive(false);

        if (m_Param == null) return;

        m_Restart = true;

        m_preSceneName = SceneBase.Instance.name;

        m_DesableTime = (int)Time.realtimeSinceStartup;

        if(m_Timer != null)m_DesableCount = m_Timer.GetCount();
      
    }

    public void SetData(UserParamData param)
    {
        // Null data clears the stored data, and later calls become no-ops.
        if(param == null )
        {
            m_Param = null;
            return;
        }

        m_Param = param;

        // The timer is created only once, so the handlers are subscribed only once.
        if (m_Timer == null)
        {
            m_Timer = gameObject.AddComponent<CountDownTimer>();

            m_Timer.m_CountEvent += CountUpdate;

            m_Timer.m_EndEvent += CountEnd;
        }

        SetUserName(m_Param.name);

        SetUserLevel(m_Param.level);

        // At full stamina, the next recovery is reset to a full interval.
        if (m_Param.stamina >= m_Param.stamina_max)
        {
            m_Param.stamina_recover_next = m_Param.stamina_recover_interval;
        }

        SetStamina(m_Param.stamina, m_Param.stamina_max);

        // The countdown starts only below the maximum.
        if (m_Param.stamina < m_Param.stamina_max)
        {
            m_Timer.SetCount(m_Param.NextRecoverTime, string.Empty);
        }

        SetMoney(param.game_money);

        SetUserExp(m_Param.exp, m_Param.exp_from, m_Param.exp_to);

        SetPanzerSoul(m_Param.real_money, string.Empty);
    }

    public void SetMoney(int _value )
    {
        if (m_Param == null) return;

        m_Param.game_money = _value;

        // Only the display is capped. 999999999 and above show 999999999, while the stored value
        // is left uncapped.
        int max = 999999999;

        string money = _value < max ? m_Param.game_money.ToString() : max.ToString();
       
        gameMoney.m_LabelValue.text = money;       
    }

    public void UseMoney(int _value,bool play_se = false)
    {
        if (m_Param == null) return;

        SetMoney(m_Param.game_money - _value);

        if(play_se)
        {
            SEPlayer.PlayOneShot(SoundName.SE.gamemoney_consume, 1f, 1f);
        }

    }

    public void AddMoney(int _value)
    {
        if (m_Param == null) return;

        SetMoney(m_Param.game_money + _value);
    }


    public void SetPanzerSoul(int _value,string se_name = "")
    {
        if (m_Param == null) return;

        m_Param.real_money = _value;

        // Display capped at 9999, as in SetMoney.
        int max = 9999;

        string panzersoul = _value < max ? m_Param.real_money.ToString() : max.ToString();

        realMoney.m_LabelValue.text = panzersoul;

        // The default empty name plays nothing, and the Use and Add callers pass none.
        if(!string.IsNullOrEmpty(se_name))
        {
            SEPlayer.PlayOneShot(se_name, 1f, 1f);
        }
    }

    public void UsePanzerSoul(int _value,bool play_se =false)
    {
        if (m_Param == null) return;

        SetPanzerSoul(m_Param.real_money - _value);

        if(play_se)
        {
            SEPlayer.PlayOneShot(SoundName.SE.panzersoul_consume, 1f, 1f);
        }

    }

    public void AddPanzerSoul(int _value)
    {
        if (m_Param == null) return;

        SetPanzerSoul(m_Param.real_money + _value);
    }

    public void SetUserName(string _name)
    {
        if (m_Param == null) return;

        m_Param.name = _name;

        nameLabel.text = _name;
    }

    public void SetUserLevel(int _value)
    {
        if (m_Param == null) return;

        m_Param.level = _value;

        level.m_LabelValue.text = m_Param.level.ToString();
        
    }

    public void SetStamina(int _value, int _max)
    {
        // The title is set even when no data is set.
        ap.Title = TextData.GetText("Mypage", 30210);

        if (m_Param == null) return;

        m_Param.stamina = _value;

        m_Param.stamina_max = _max;

        // The bar is enabled while SetMaxValue runs, then hidden if stamina is zero.
        ap.m_Slider.foregroundWidget.gameObject.SetActive(true); 

        ap.SetMaxValue(m_Param.stamina_max, m_Param.stamina);

        ap.m_Slider.foregroundWidget.gameObject.SetActive(m_Param.stamina > 0);

        if(m_Param.stamina >= m_Param.stamina_max)
        {
            recovery.m_LabelValue.text = string.Empty;
        }
        else
        {
            recovery.m_LabelValue.text = m_Timer.GetCountString("mm:ss");
        }
    }

    public void SetStamina(int _value)
    {
        if (m_Param == null) return;
        
        SetStamina(_value, m_Param.stamina_max);
    }

    public void UseStamina(int _value)
    {
        if (m_Param == null) return;

        // Dropping from full to below full starts a fresh full interval from now.
        if (m_Param.stamina >= m_Param.stamina_max && m_Param.stamina - _value < m_Param.stamina_max)
        {
            m_Param.stamina_recover_next = m_Param.stamina_recover_interval;

            m_Param.data_get_time = (int)Time.realtimeSinceStartup;

            m_Timer.SetCount(m_Param.NextRecoverTime, string.Empty);
        }

        // Stamina is not clamped at zero here.
        SetStamina(m_Param.stamina - _value, m_Param.stamina_max);
    }

    public void AddStamina(int _value)
    {
        if (m_Param == null) return;

        // Not clamped at the maximum. The recovery label clears if the result reaches it.
        SetStamina(m_Param.stamina + _value, m_Param.stamina_max);
    }

    public void SetUserExp(int _now, int _from, int _to)
    {
        exp.Title = TextData.GetText("Mypage", 30201);
        // A target of zero or less shows a fixed text with a full bar and leaves the data
        // unchanged.
        if (_to <= 0)
        {
            string msg = TextData.GetText("Mypage", 30203);
            exp.m_Slider.foregroundWidget.gameObject.SetActive(true);
            exp.SetMaxValue(1, 1);
            exp.m_LabelValue.text = msg;
        }
        else
        {
            string msg = TextData.GetText("Mypage", 30202);
            if (m_Param == null) return;

            m_Param.exp_from = _from;

            m_Param.exp = _now;

            // Stored one above _to. The single-argument overload passes exp_to - 1 to cancel this.
            // Example: from 100, now 150, to 199 gives exp_to 200, a bar of 50/100 and a label of
            // 50.
            m_Param.exp_to = _to + 1;

            exp.m_Slider.foregroundWidget.gameObject.SetActive(true);


            exp.SetMaxValue(m_Param.exp_to - m_Param.exp_from, m_Param.exp - m_Param.exp_from);

            exp.m_LabelValue.text = CMNUtil.StrFormat(msg, new string[] { (m_Param.exp_to - m_Param.exp).ToString() });

            // The bar is hidden while exp equals exp_from.
            exp.m_Slider.foregroundWidget.gameObject.SetActive(m_Param.exp != m_Param.exp_from);


            CMNDebug.Log("UserExp: " + (m_Param.exp - m_Param.exp_from) + " / " + (m_Param.exp_to - m_Param.exp_from) + "(" + ((int)((float)(m_Param.exp - m_Param.exp_from) / (float)(m_Param.exp_to - m_Param.exp_from) * 100)) + "%)");
        }
    }

    public void SetUserExp(int _value)
    {
        if (m_Param == null) return;

        // Subtracts 1 to undo the +1 applied in the three-argument overload.
        SetUserExp(_value,m_Param.exp_from, m_Param.exp_to - 1);
    }

    public void AddUserExp(int _value)
    {
        if (m_Param == null) return;

        SetUserExp(m_Param.exp + _value);
    }



    void CountEnd()
    {
        if (m_Param == null) return;

        // Adds one recovery step, clamps at the maximum and clears the label there. Otherwise it
        // restarts the timer from now.
        m_Param.stamina += m_Param.stamina_recover_value;

        m_Param.stamina_recover_next = m_Param.stamina_recover_interval;

        if (m_Param.stamina >= m_Param.stamina_max)
        {
            m_Param.stamina = m_Param.stamina_max;

            recovery.m_LabelValue.text = string.Empty;
        }
        else
        {
            m_Param.data_get_time = (int)Time.realtimeSinceStartup;

            m_Timer.SetCount(m_Param.NextRecoverTime, string.Empty);

            recovery.m_LabelValue.text = m_Timer.GetCountString("mm:ss");
        }

        ap.m_Slider.foregroundWidget.gameObject.SetActive(true);

        ap.SetMaxValue(m_Param.stamina_max, m_Param.stamina);
    }

    void CountUpdate()
    {
        if (m_Param == null) return;

        // At full stamina it clamps and resets the timer, and the label shows that timer's string.
        if (m_Param.stamina >= m_Param.stamina_max)
        {
            m_Param.stamina = m_Param.stamina_max;
            m_Timer.Reset();
        }

        recovery.m_LabelValue.text = m_Timer.GetCountString("mm:ss");
    }


    
}
