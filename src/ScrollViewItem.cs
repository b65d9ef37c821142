/*
 * Shows a text row, wrapped in parentheses when selected, and on click marks only this row as
 * selected across all of the parent adapter's items.
 */
using UnityEngine;

public class ScrollViewItem : ListItemGeneric<ScrollViewItem.Data> 
{
	[SerializeField]
	[DisplayName("ラベル")]
	UILabel label;
	public struct Data 
	{
        public string text;
        public bool selected;
    }

	int itemId;

    protected override void OnItemShow(int index, Data item)
    {
        itemId = index;
        if (item.selected)
        {
            label.text = "(" + item.text + ")";
        }
        else
        {
            label.text = item.text;
        }
    }

    protected override void OnItemHide(int index, Data item){}

    protected override void OnItemRelease(int index, Data item){}

	void OnClick()
    {
        for (int i = 0, cnt = parentAdapter.ItemCount; i < cnt; i++)
        {
            // Data is a struct, so the edited copy must be written back to the adapter to take
            // effect.
            Data d = (Data)parentAdapter[i];
            d.selected = (i == itemId);
            parentAdapter[i] = d;
        }
    }
}
