// Stand-in for the NGUI toolkit (SpringPosition): only the members the game's scripts call.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;
	public OnFinished onFinished;

	// Animation is not rebuilt: the object reaches the target on the next frame, then the spring
	// turns itself off and calls onFinished.
	void Update()
	{
		if (worldSpace)
		{
			transform.position = target;
		}
		else
		{
			transform.localPosition = target;
		}
		enabled = false;
		if (onFinished != null)
		{
			onFinished();
		}
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
