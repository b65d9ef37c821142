/*
 * Shows a remaining-time label that counts down in whole seconds from a start point taken from
 * Time.realtimeSinceStartup. SetData stores the total seconds and the start second, writes the
 * label at once, and turns on the per-frame refresh. Update then rewrites the label each frame
 * until the remaining time reaches zero, and after that it stops. GetLimitText picks the coarsest
 * unit that fits (days, hours, minutes, seconds), or an expired text at zero or below. Reset
 * clears all state.
 */
using UnityEngine;
using DrariLia;

public class TimeLimitTimer : CMNBehaviour
{
    [UnityEngine.SerializeField, DisplayName("終了までの時間ラベル")]
    CMNUILabel m_LimitLabel;

    /// <summary>
    /// Total seconds passed to SetData.
    /// </summary>
    int m_CountTime;

    /// <summary>
    /// Whole-second value of realtimeSinceStartup when SetData ran.
    /// </summary>
    int m_SetTime;

    /// <summary>
    /// While true, Update recomputes the label. It is cleared once the remaining time reaches zero.
    /// </summary>
    bool m_Active;

    /// <summary>
    /// Set by SetData and cleared only by Reset, so it stays true after the countdown has expired.
    /// </summary>
    bool m_Count;

    public bool IsActive
    {
        get
        {
            return m_Active;
        }
    }

    public bool IsCount
    {
        get
        {
            return m_Count;
        }
    }

    void Start()
    {
       
    }

    void Update()
    {
        if(!m_Active)
        {
            return;
        }

        // Both clocks are truncated to int. Example: total 90, set at 100, now 130.7 gives 90 -
        // (130 - 100) = 60, which shows the minutes text with 1.
        int time = m_CountTime - ((int)Time.realtimeSinceStartup - m_SetTime);

        m_LimitLabel.text = GetLimitText(time);

        // The expired text has already been written on this frame before the refresh stops.
        m_Active = time > 0;
    }

    public void Reset()
    {
        m_Count = false;

        m_Active = false;

        m_CountTime = 0;

        m_SetTime = 0;
    }

    public void SetData(int _second)
    {
        if(m_Count)
        {
            Reset();
        }

        m_Count = true; 

        m_CountTime = _second;

        m_SetTime = (int)Time.realtimeSinceStartup;

        m_LimitLabel.text = GetLimitText(_second);

        // A zero or negative start writes the expired text and never activates Update.
        m_Active = _second > 0;
    }

    /// <summary>
    /// Divisions truncate. 90000 gives 1 day, 7199 gives 1 hour, 3599 gives 59 minutes.
    /// </summary>
    string GetLimitText(int _second)
    {
        if( _second <= 0)
        {
            return TextData.GetText("Quest",40504);
        }
        else if(_second >= 24 * 60 * 60)
        {
            return CMNUtil.StrFormat(TextData.GetText("Quest", 40500), new string[] { (_second / (24 * 60 * 60)).ToString() });
        }
        else if (_second >= 60 * 60)
        {
            return CMNUtil.StrFormat(TextData.GetText("Quest", 40501), new string[] { (_second / (60 * 60)).ToString() });
        }
        else if (_second >= 60)
        {
            return CMNUtil.StrFormat(TextData.GetText("Quest", 40502), new string[] { (_second / 60).ToString() });
        }

        return CMNUtil.StrFormat(TextData.GetText("Quest", 40503), new string[] { (_second).ToString() });
    }
}
