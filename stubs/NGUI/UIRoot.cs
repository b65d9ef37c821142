// Stand-in for the NGUI toolkit (UIRoot): only the members the game's scripts call.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	[SerializeField] int manualHeight = 640;
	public int minimumWidth = 1136;

	public int activeHeight
	{
		get { return manualHeight; }
	}

	// Virtual pixels per screen pixel under the root of the given object (1 when there is none).
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? (float)root.activeHeight / System.Math.Max(2, Screen.height) : 1f;
	}
}
