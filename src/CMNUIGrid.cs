using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 共通グリッド. UIGrid に並べ替えと再配置の補助を加えたもの.
/// </summary>
public class CMNUIGrid : UIGrid
{
	/// <summary>
	/// 子の表示/非表示を変えた後に呼び、表示中の子を今すぐ並べ直す.
	/// </summary>
	public void RefreshPosition()
	{
		Reposition();
	}

	/// <summary>
	/// トランスフォームを名前順に並べ替える (ascending が false なら逆順).
	/// 同じ名前どうしは元の順を保つ.
	/// </summary>
	public static void Sort(List<Transform> list, bool ascending)
	{
		if (list == null || list.Count < 2)
		{
			return;
		}
		List<Transform> src = new List<Transform>(list);
		list.Sort((a, b) =>
		{
			int c = string.CompareOrdinal(a.name, b.name);
			if (!ascending)
			{
				c = -c;
			}
			return (c != 0) ? c : src.IndexOf(a).CompareTo(src.IndexOf(b));
		});
	}
}
