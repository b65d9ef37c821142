// Stand-in for the Unity engine (UnityEngine.Coroutine): a running coroutine, stepped by Engine.cs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
		internal bool m_Done;
		internal float m_ResumeTime = -1f;
		internal bool m_EndOfFrame;
		internal Coroutine m_WaitFor;
		internal int m_ResumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Routine = routine;
		}
	}
}
