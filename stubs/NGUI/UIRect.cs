// Stand-in for the NGUI toolkit (UIRect): only the members the game's scripts call.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform
	{
		get { return transform; }
	}

	public abstract float alpha { get; set; }
}
