/*
 * Forwards the OnEndAnim callback to an optional end action, if set.
 */
using UnityEngine;
using DrariLia;

public class ResultGradeUp : CMNBehaviour
{
	System.Action m_EndFunc;
	public System.Action EndFunc { set { m_EndFunc = value; } }

	public void OnEndAnim()
	{
		if (m_EndFunc != null)
			m_EndFunc ();
	}
}
