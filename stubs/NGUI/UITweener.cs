// Stand-in for the NGUI toolkit (UITweener): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public static UITweener current;

	public bool ignoreTimeScale = true;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	// Animation is not rebuilt: the tween jumps to its end on the next frame, turns itself off and
	// runs onFinished.
	void Update()
	{
		Finish();
		enabled = false;
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onFinished);
			current = null;
		}
	}

	protected abstract void Finish();
}
