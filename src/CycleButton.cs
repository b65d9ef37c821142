/*
 * Shows one entry of a name/type array on a child label and steps through the entries. SetData
 * installs the array and shows the first entry without raising OnChanged. SetIndex jumps to a
 * clamped position, and OnClick advances with wraparound; both raise OnChanged. The label is
 * looked up lazily, so Index works even before Awake.
 */
using System;
using UnityEngine;

using DrariLia;

public class CycleButton : CMNBehaviour
{
    public struct CycleData
    {
        public string name;
        public int type;
    }
    public event Action<CycleData> OnChanged;

    CycleData[] m_DataArray;
    UILabel m_Label;
    int m_Index;
    public int Index
    {
        get
        {
            return m_Index;
        }
        set
        {
            m_Index = value;
            if (m_Label == null)
            {
                m_Label = gameObject.GetComponentInChildren<UILabel>();
            }
            if (m_DataArray != null)
            {
                // Out-of-range values are clamped, not wrapped: with 3 entries, 5 becomes 2 and -1
                // becomes 0. With no data, the raw value is stored.
                if (m_Index < 0)
                {
                    m_Index = 0;
                }
                else if (m_Index >= m_DataArray.Length)
                {
                    m_Index = m_DataArray.Length - 1;
                }
                m_Label.SafeText(m_DataArray[m_Index].name);
            }
        }
    }

    void Awake()
    {
        if (m_Label == null)
        {
            m_Label = gameObject.GetComponentInChildren<UILabel>();
        }
    }
    public void Enable()
    {
        gameObject.SetActive(true);
    }
    public void Disable()
    {
        gameObject.SetActive(false);
    }
    public void SetData(CycleData[] dataArray)
    {
        if (dataArray == null)
        {
            return;
        }
        m_DataArray = dataArray;
        // Going through the property refreshes the label.
        Index = 0;
    }
    
    public void SetIndex(int _index)
    {
        Index = _index;
        if (OnChanged != null && m_DataArray != null)
        {
            OnChanged(m_DataArray[m_Index]);
        }
    }

    void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        if (m_DataArray != null)
        {
            // Unlike Index, clicking wraps: with 3 entries, index 2 goes to 0.
            ++m_Index;
            if (m_Index >= m_DataArray.Length)
            {
                m_Index = 0;
            }
            m_Label.SafeText(m_DataArray[m_Index].name);
        }
        if (OnChanged != null && m_DataArray != null)
        {
            OnChanged(m_DataArray[m_Index]);
        }
    }
}
