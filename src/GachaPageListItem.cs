/*
 * One page of the gacha list: GachaContent components arrive through ReceiveLinkPrefab, and
 * OnItemShow fills the first of them from data1.
 */
using UnityEngine;
using System.Collections.Generic;
using LantaTec;

public class GachaPageListItem : ListItemGeneric<GachaPageListItem.Data> {

	public struct Data
	{
		public int id;
		public bool selected;
		public GachaData data1;
		public GachaData data2;

		public System.Action<int, GachaData.Gacha, EGachaCategory> onClickButton;
	}
	private int itemId = 0;
	private List<GachaContent> m_ListContent = new List<GachaContent>();
	
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		// Components are appended in arrival order; OnItemShow uses index 0.
		m_ListContent.Add( param.gmo.GetComponent<GachaContent>() );
	}
	
	protected override void OnItemShow(int index, GachaPageListItem.Data item)
	{
		// Kept so SelectedItem can tell which adapter entry is this row.
		itemId = index;
		m_ListContent[0].SetData( item.data1, 0, item.onClickButton );
	}

	protected override void OnItemHide(int index, GachaPageListItem.Data item)
	{
	}
	
	protected override void OnItemRelease(int index, GachaPageListItem.Data item)
	{
	}
	
	private void SelectedItem()
	{
		// Data is a struct, so each copy is changed and written back; afterwards only this row's
		// entry has selected set to true.
		for ( int i = 0, size = parentAdapter.ItemCount; i < size; i++ )
		{
			Data item = (Data)parentAdapter[i];
			item.selected = i == itemId ? true : false;
			parentAdapter[i] = item;
		}
	}
	
	public void OnClickButton()
	{
	}
}
