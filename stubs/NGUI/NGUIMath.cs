// Stand-in for the NGUI toolkit (NGUIMath): only the members the game's scripts call.
using UnityEngine;

public static class NGUIMath
{
	// World-space bounds of the enabled widgets under the transform, from their corners.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(false);
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			if (!w.enabled)
			{
				continue;
			}
			foreach (Vector3 v in w.worldCorners)
			{
				if (!any)
				{
					min = v;
					max = v;
					any = true;
					continue;
				}
				min = new Vector3(System.Math.Min(min.x, v.x), System.Math.Min(min.y, v.y), System.Math.Min(min.z, v.z));
				max = new Vector3(System.Math.Max(max.x, v.x), System.Math.Max(max.y, v.y), System.Math.Max(max.z, v.z));
			}
		}
		if (!any)
		{
			return new Bounds(trans.position, Vector3.zero);
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}
}
