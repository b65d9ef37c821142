// Stand-in for the NGUI toolkit (UIGrid): only the members the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public Comparison<Transform> onCustomSort;

	// The n-th laid-out child (active children, in layout order), or null.
	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	// Places the active children in order on cells of cellWidth x cellHeight, from the top left:
	// along a row (Horizontal) or down a column (Vertical), starting a new line every maxPerLine
	// children when that is above 0.
	public void Reposition()
	{
		int x = 0;
		int y = 0;
		foreach (Transform t in GetChildList())
		{
			float depth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, depth)
				: new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}

	List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform trans = transform;
		for (int i = 0; i < trans.childCount; i++)
		{
			Transform t = trans.GetChild(i);
			if (t.gameObject.activeSelf)
			{
				list.Add(t);
			}
		}
		if (onCustomSort != null)
		{
			list.Sort(onCustomSort);
		}
		return list;
	}
}
