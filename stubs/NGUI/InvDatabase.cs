// Stand-in for the NGUI toolkit (InvDatabase, from its inventory example): only the members the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static List<InvDatabase> mList = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// The enabled databases.
	public static InvDatabase[] list
	{
		get { return mList.ToArray(); }
	}

	void OnEnable()
	{
		mList.Add(this);
	}

	void OnDisable()
	{
		mList.Remove(this);
	}

	// A 32-bit ID is the database ID in its high 16 bits and the item's id16 in the low 16 bits.
	public static InvBaseItem FindByID(int id32)
	{
		int dbID = id32 >> 16;
		int id16 = id32 & 0xFFFF;
		foreach (InvDatabase db in mList)
		{
			if (db.databaseID != dbID)
			{
				continue;
			}
			foreach (InvBaseItem item in db.items)
			{
				if (item != null && item.id16 == id16)
				{
					return item;
				}
			}
		}
		return null;
	}
}
