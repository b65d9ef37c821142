/*
 * On click, equips a random item from the first database's list, with random quality and level.
 */
using UnityEngine;


[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		var items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		// Integer Random.Range excludes 12, giving qualities 0 to 11.
		int range = 12;
		// Choose a random item
		int i = Random.Range(0, items.Count);
		var baseItem = items[i];
		var gameItem = new InvGameItem(i, baseItem);
		gameItem.quality = (InvGameItem.Quality)Random.Range(0, range);
		gameItem.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);
		equipment.Equip(gameItem);
	}
}
