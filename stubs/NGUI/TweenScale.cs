// Stand-in for the NGUI toolkit (TweenScale): only the members the game's scripts call.
using UnityEngine;

public class TweenScale : UITweener
{
	[SerializeField] Vector3 mTo = Vector3.one;

	protected override void Finish()
	{
		transform.localScale = mTo;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = go.GetComponent<TweenScale>();
		if (comp == null)
		{
			comp = go.AddComponent<TweenScale>();
		}
		comp.mTo = scale;
		comp.enabled = true;
		if (duration <= 0f)
		{
			comp.Finish();
			comp.enabled = false;
		}
		return comp;
	}
}
