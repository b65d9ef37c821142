// Stand-in for the NGUI toolkit (UICamera): only the members the game's scripts call.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static int currentTouchID = -1;

	static GameObject mHover;

	// The object under the pointer; input is not rebuilt, so only the host sets it.
	public static GameObject hoveredObject
	{
		get { return mHover; }
		set { mHover = value; }
	}

	// The UI camera that draws the layer. Cameras have no culling mask here (they draw every
	// layer), so one on that layer is preferred, else the first active one; null when none exists.
	public static UICamera FindCameraForLayer(int layer)
	{
		UICamera found = null;
		foreach (Object o in Object.FindObjectsOfType(typeof(UICamera)))
		{
			UICamera cam = (UICamera)o;
			if (!cam.enabled || !cam.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (cam.gameObject.layer == layer)
			{
				return cam;
			}
			if (found == null)
			{
				found = cam;
			}
		}
		return found;
	}
}
