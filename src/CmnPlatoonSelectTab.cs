/*
 * Shows one platoon tab that switches between an active and a passive look, shows its platoon
 * number in a localized format text, and marks when the platoon cannot sortie. SetData stores the
 * number and the click callback and fills the name label. SetStatus swaps the two display objects.
 * The press handler hands the stored number back to that callback.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

public class CmnPlatoonSelectTab : CMNBehaviour
{

    public enum Status
    {
        ACTIVE,
        PASSIVE,
        NUM
    };

    [SerializeField, DisplayName("Active"), BeginGroup("切り替えるオブジェクト")]
    public GameObject m_ActiveObj;
    [SerializeField, DisplayName("Passive")] 
    public GameObject m_PassiveObj;
	
	[SerializeField, DisplayName("小隊名")]
	public GameObject m_platoonName;

    [SerializeField, DisplayName("出撃不可"), EndGroup]
    public GameObject m_badCondition;

    public int m_platoonNum = 1;

	UILabel m_NameLabel;
	Status m_Status;
	Action<int> m_OnClickFunc;
    
    

    //============================================================
    public Status NowStatus { get { return m_Status; }}

    //============================================================
    public Action<int> OnClickFunc { get { return m_OnClickFunc; } set { m_OnClickFunc = value; } }
	

    //============================================================
    public void SetData(int _platoon_no, Action<int> _func)
    {
        m_platoonNum = _platoon_no;
        m_OnClickFunc = _func;

		string platoon = CMNUtil.StrFormat(TextData.GetText("Formation", 60100), m_platoonNum.ToString());

		// The label is searched for once among m_platoonName's children and then cached; if none
		// is found, the text is skipped and the search runs again on the next call.
		if( m_NameLabel == null )
		{
			m_NameLabel = m_platoonName.GetComponentInChildren<UILabel>();
		}

		if( m_NameLabel != null )
		{
			m_NameLabel.SafeText( platoon );
		}
    }

    //============================================================
    public void SetStatus(Status _status)
    {
        m_Status = _status;
		// NUM matches no case, so it changes m_Status but leaves both objects as they were.
		switch(m_Status)
		{
		case Status.ACTIVE:
			m_ActiveObj.SetActive(true);
			m_PassiveObj.SetActive(false);
			break;

		case Status.PASSIVE:
			m_PassiveObj.SetActive(true);
			m_ActiveObj.SetActive(false);
			break;
		}
    }

	//============================================================
	public void SetCondition(bool _enable)
	{
        // The argument is inverted: passing false shows the cannot-sortie object.
        m_badCondition.SetActive(!_enable);
	}

    //============================================================
    public void OnPressPassiiveTab()
    {
        // With no callback set, a press does nothing; the number passed is the one last given to
        // SetData, or 1 if SetData was never called.
        if(m_OnClickFunc != null)
        {
            m_OnClickFunc(m_platoonNum);
        }
    }

}
