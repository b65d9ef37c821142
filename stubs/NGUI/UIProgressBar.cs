// Stand-in for the NGUI toolkit (UIProgressBar): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget foregroundWidget
	{
		get { return mFG; }
	}

	// Kept in 0..1; a change fires onChange.
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp(value, 0f, 1f);
			if (mValue == v)
			{
				return;
			}
			mValue = v;
			NotifyChange();
			ForceUpdate();
		}
	}

	// As the toolkit does, onChange fires once at start with the value set before it.
	void Start()
	{
		NotifyChange();
		ForceUpdate();
	}

	void NotifyChange()
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	// Redraws the foreground for the value; drawing is not rebuilt, so the value alone is kept.
	public virtual void ForceUpdate()
	{
	}
}
