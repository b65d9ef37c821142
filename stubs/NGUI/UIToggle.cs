// Stand-in for the NGUI toolkit (UIToggle): only the members the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[NonSerialized] bool mIsActive = true;
	[NonSerialized] bool mStarted = false;

	// Before Start the value is the starting state; after it, setting it fires onChange, and
	// turning on a grouped toggle turns the others of its group off. A grouped toggle can only be
	// turned off by turning another one on, unless optionCanBeNone.
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
			{
				startsActive = value;
			}
			else if (group == 0 || value || optionCanBeNone)
			{
				Set(value);
			}
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		if (mStarted)
		{
			return;
		}
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	// A tap reaches the toggle only through its collider, when it has one.
	void OnClick()
	{
		Collider col = GetComponent<Collider>();
		if (enabled && (col == null || col.enabled))
		{
			value = !value;
		}
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state)
		{
			return;
		}
		if (group != 0 && state)
		{
			foreach (UIToggle tog in list.ToArray())
			{
				if (tog != this && tog.group == group)
				{
					tog.Set(false);
				}
			}
		}
		mIsActive = state;
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}
