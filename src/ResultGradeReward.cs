/*
 * Forwards the two animation callbacks, OnWaitAnim and OnEndAnim, to actions set by the owner; an
 * unset action is skipped.
 */
using UnityEngine;
using DrariLia;

public class ResultGradeReward : CMNBehaviour
{
	System.Action m_WaitFunc;
	System.Action m_EndFunc;
	public System.Action WaitFunc { set { m_WaitFunc = value; } }
	public System.Action EndFunc { set { m_EndFunc = value; } }

	public void OnWaitAnim()
	{
		if (m_WaitFunc != null)
			m_WaitFunc ();
	}

	public void OnEndAnim()
	{
		if (m_EndFunc != null)
			m_EndFunc ();
	}
}
