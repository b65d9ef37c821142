// Stand-in for the NGUI toolkit (SpringPanel): only the members the game's scripts call.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;

	// Animation is not rebuilt: the panel reaches the target on the next frame, then the spring
	// turns itself off.
	void Update()
	{
		Vector3 offset = target - transform.localPosition;
		transform.localPosition = target;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			panel.clipOffset = co;
		}
		enabled = false;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.enabled = true;
		return sp;
	}
}
