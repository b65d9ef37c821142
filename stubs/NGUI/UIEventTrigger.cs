// Stand-in for the NGUI toolkit (UIEventTrigger): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnPress(bool pressed)
	{
		if (pressed)
		{
			EventDelegate.Execute(onPress);
		}
	}

	void OnClick()
	{
		EventDelegate.Execute(onClick);
	}
}
