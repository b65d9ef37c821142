// Stand-in for the NGUI toolkit (UIButtonColor): only the members the game's scripts call.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	GameObject mTweenTarget;

	// The object whose widget shows the button's state; the button's own object unless set.
	public GameObject tweenTarget
	{
		get { return mTweenTarget != null ? mTweenTarget : gameObject; }
		set { mTweenTarget = value; }
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}
}
