// Stand-in for the NGUI toolkit (InvEquipment, from its inventory example): only the members the game's scripts call.
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	[SerializeField] InvGameItem[] mItems;

	// One entry per slot (Weapon first), null where nothing is equipped.
	public InvGameItem[] equippedItems
	{
		get { return mItems; }
	}

	// Puts the item into its base item's slot and returns the item it replaced; an item whose base
	// item can't be found or that has no slot is returned as it is.
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null)
		{
			return null;
		}
		InvBaseItem baseItem = item.baseItem;
		if (baseItem == null)
		{
			Debug.LogWarning("Can't resolve the item ID of " + item.baseItemID);
			return item;
		}
		if (baseItem.slot == InvBaseItem.Slot.None)
		{
			Debug.LogWarning("Can't equip item " + item.baseItemID + " because it doesn't specify an item slot");
			return item;
		}
		if (mItems == null)
		{
			mItems = new InvGameItem[(int)InvBaseItem.Slot._LastDoNotUse - 1];
		}
		int index = (int)baseItem.slot - 1;
		InvGameItem prev = mItems[index];
		mItems[index] = item;
		return prev;
	}
}
