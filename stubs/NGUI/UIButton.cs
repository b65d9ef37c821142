// Stand-in for the NGUI toolkit (UIButton): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Enabled while the behaviour is enabled and its collider, when it has one, is enabled.
	public override bool isEnabled
	{
		get
		{
			if (!enabled)
			{
				return false;
			}
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value)
			{
				return;
			}
			Collider col = GetComponent<Collider>();
			if (col != null)
			{
				col.enabled = value;
				if (value)
				{
					enabled = true;
				}
			}
			else
			{
				enabled = value;
			}
		}
	}

	public void EnabledCollider(bool enable)
	{
		Collider col = GetComponent<Collider>();
		if (col != null)
		{
			col.enabled = enable;
		}
	}

	void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
