// Stand-in for the NGUI toolkit (UICamera): only the members the game's scripts call.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static int currentTouchID = -1;

	static GameObject mHover;
	static GameObject mPressed;

	// The object under the pointer; input is not rebuilt, so only the host sets it.
	public static GameObject hoveredObject
	{
		get { return mHover; }
		set { mHover = value; }
	}

	// The toolkit's touch handling, run by the host at the start of each frame: a finger touching
	// down presses the collider under it (OnPress(true)); lifting releases that object
	// (OnPress(false)) and clicks it (OnClick) when the finger is still over it.
	public static void ProcessTouches()
	{
		if (Input.touchCount == 0)
		{
			return;
		}
		Touch touch = Input.GetTouch(0);
		currentTouchID = 0;
		if (touch.phase == TouchPhase.Began)
		{
			mPressed = Raycast(touch.position);
			hoveredObject = mPressed;
			if (mPressed != null)
			{
				mPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (touch.phase == TouchPhase.Ended && mPressed != null)
		{
			GameObject pressed = mPressed;
			mPressed = null;
			pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (Raycast(touch.position) == pressed)
			{
				pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
		currentTouchID = -1;
	}

	// The collider under a screen point: the UI is laid out in pixels around the screen's centre,
	// and the last made of the enabled colliders holding the point is the one on top.
	static GameObject Raycast(Vector2 position)
	{
		Vector3 point = new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0f);
		GameObject hit = null;
		foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
		{
			Collider col = (Collider)o;
			Bounds b = col.bounds;
			point.z = b.center.z;
			if (col.enabled && b.Contains(point))
			{
				hit = col.gameObject;
			}
		}
		return hit;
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
