/*
 * Shows one tank in the repair selection list as an icon with a selection cursor, filled from the
 * Data entry the list adapter passes in. Clicking it marks only this entry as selected across the
 * adapter's items and then passes the tank's tank_id to the callback from the entry. Compare
 * orders entries by floored durability percentage, then by tank_id.
 */
using DrariLia;
using LantaTec;
using System;
using UnityEngine;

/// <summary>編成管理リスト項目</summary>
public class PanzerRepairSelectPanzerListItem : ListItemGeneric<PanzerRepairSelectPanzerListItem.Data>
{
	/// <summary>リスト項目の情報</summary>
	public struct Data
	{
		public bool selected;
		public int selectNumber;
		public PanzerData data;
		public Action<int> onClickFunction;
	}

	[DisplayName("PanzerIcon")]
	[SerializeField] private PanzerIcon m_PanzerIcon;
	[DisplayName("選択カーソル")]
	[SerializeField] private GameObject m_ObjSelect;

	private int itemId;
	private PanzerData m_PanzerData;
	
	System.Action<int> m_ClickButtonFunction;

	protected override void OnItemShow(int index, Data item)
	{
		// The adapter index is kept so SelectedItem can tell which adapter entry belongs to this
		// item.
		itemId = index;
		m_PanzerData = item.data;
		if (m_PanzerIcon != null)
		{
			m_PanzerIcon.SetData(m_PanzerData, EPanzerTextureType.eFullLD);
		}
		m_ObjSelect.SafeActive(item.selected);
		m_ClickButtonFunction = item.onClickFunction;
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
	}

	void SelectedItem()
	{
		//自分は選択済み
		//自分以外の未選択
		for (int i = 0, max = parentAdapter.ItemCount; i < max; i++)
		{
			// Data is a struct, so item is a copy; writing it back through parentAdapter[i] is
			// what makes the selected flag change, and without it the cursor state would never
			// update.
			Data item = (Data)parentAdapter[i];
			item.selected = i == itemId;
			parentAdapter[i] = item;
		}
	}

	public void OnClickButton()
	{
		SelectedItem();

		//選択情報を決定する。
		if (m_PanzerData != null && m_ClickButtonFunction != null)
		{
			// The callback gets the tank's tank_id, not the list index.
			m_ClickButtonFunction(m_PanzerData.tank_id);
		}
	}

	public static int Compare(Data x, Data y)
	{
		if (x.data == null || y.data == null)
		{
			return -1;
		}


		bool isUpper = true;

		//耐久度でソート
		int hp_ratio_x = Mathf.FloorToInt(((float)x.data.hp_current/(float)x.data.MaxHp) * 100);
		int hp_ratio_y = Mathf.FloorToInt(((float)y.data.hp_current/(float)y.data.MaxHp) * 100);

		//耐久度が等しければここでソート
		if (hp_ratio_x == hp_ratio_y)
		{
			//車種IDでソート
			hp_ratio_x = x.data.tank_id;
			hp_ratio_y = y.data.tank_id;

			//車種IDの昇順でソート
			isUpper = true;
		}

		if (isUpper)
		{
			if (hp_ratio_x < hp_ratio_y)
				return -1;
			else if (hp_ratio_x > hp_ratio_y)
				return 1;
		}
		else
		{
			if (hp_ratio_x < hp_ratio_y)
				return 1;
			else if (hp_ratio_x > hp_ratio_y)
				return -1;
		}

		return 0;
	}
}
