/*
 * One row of a list. OnItemShow fills the name and price from the store product and remembers the
 * row index and click callback. The buy button passes that index back to the callback.
 */
using System;
using UnityEngine;
using LantaTec;
using DrariLia;

/// <summary>
/// ショップのストーン商品の行: 商品名と価格を出し、押すと一覧での番号を渡す.
/// </summary>
public class ShopPriceListItem : ListItemGeneric<ShopPriceListItem.Data>
{
	/// <summary>
	/// 行のデータ.
	/// </summary>
	public struct Data
	{
		public ShopStoneProduct productData;	// ストアの商品
		public ShopStoneItem itemData;			// 同じ shop_goods_id のショップ商品 (無ければ null)
		public Action<int> onClickFunction;		// 押した時 (一覧での番号を渡す)
	}

	[SerializeField, DisplayName("商品名")]
	private UILabel m_LabelName = null;

	[SerializeField, DisplayName("価格")]
	private UILabel m_LabelPrice = null;

	[SerializeField, DisplayName("購入ボタン")]
	private UIButton m_Button = null;

	private int m_Index = -1;
	private Action<int> m_ClickFunction = null;

	void Awake()
	{
		if (m_Button != null)
		{
			// The handler is wired once in Awake, while the index and callback it uses are
			// replaced each time the row is shown.
			EventDelegate.Add(m_Button.onClick, new EventDelegate(OnClickButton));
		}
	}

	protected override void OnItemShow(int index, Data item)
	{
		m_Index = index;
		m_ClickFunction = item.onClickFunction;

		ShopStoneProduct product = item.productData;
		m_LabelName.SafeText(product != null ? product.name : string.Empty);
		m_LabelPrice.SafeText(product != null ? product.price.ToString() : string.Empty);
		if (m_Button != null)
		{
			// ストアの商品が無い行は買えない
			m_Button.isEnabled = (product != null);
		}
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
		// Clearing the callback on release means a tap on a released row calls nothing until it is
		// shown again.
		m_ClickFunction = null;
	}

	/// <summary>
	/// 購入ボタン: 一覧での番号を渡す.
	/// </summary>
	public void OnClickButton()
	{
		// m_Index starts at -1, so a tap before any OnItemShow is ignored.
		if (m_ClickFunction != null && m_Index >= 0)
		{
			m_ClickFunction(m_Index);
		}
	}
}
