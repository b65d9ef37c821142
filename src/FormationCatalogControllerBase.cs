/*
 * Shared sell mode for the owned-item lists. Subclasses build the list and send the sale, while
 * this base keeps the ordered selection, caps it at SELL_MAX, shows the count and total price, and
 * asks for confirmation. Switching modes goes through ChangeSellMode, which must call ResetSell;
 * ResetSell clears the selection, rebuilds through CreateList and then refreshes the sell menu.
 * After a sale the subclass calls ShowSold, which updates the money, rebuilds in sell mode and
 * shows the result dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// 一覧 (生徒・戦車・パーツ) の共通部分: 所持数と、選んだ物を SELL_MAX までまとめて売る売却モード.
/// 文字は表 TextCategory の TextBase から: 切替ボタン (+0 一覧 / +1 売却)、空の時 (+10)、確認 (+20 題 / +21 本文)、結果 (+22 題 / +23 本文).
/// </summary>
public abstract class FormationCatalogControllerBase<T> : FormationListControllerBase where T : class
{
	/// <summary>
	/// 一度に売却できる数.
	/// </summary>
	public const int SELL_MAX = 10;

	[SerializeField, DisplayName("所持数")]
	protected UILabel m_LabelNum;

	[SerializeField, DisplayName("モード切替ボタンラベル")]
	protected UILabel m_LabelModeButton;

	[SerializeField, DisplayName("売却メニュー(GameObject)")]
	protected GameObject m_ObjSellMenu;

	[SerializeField, DisplayName("売却数")]
	protected UILabel m_LabelSellNum;

	[SerializeField, DisplayName("売却額")]
	protected UILabel m_LabelSellPrice;

	[SerializeField, DisplayName("売却ボタン")]
	protected UIButton m_ButtonSell;

	/// <summary>
	/// 売却に選んだ物 (選んだ順).
	/// </summary>
	protected List<T> m_SellList = new List<T>();

	private bool m_Sell = false;
	private AppDialog m_DialogConfirm;
	private AppDialog m_DialogResult;

	/// <summary>
	/// 文字の表の分類.
	/// </summary>
	protected abstract string TextCategory { get; }

	/// <summary>
	/// 文字の番号の始まり.
	/// </summary>
	protected abstract int TextBase { get; }

	/// <summary>
	/// 一覧と売却を切り替えてリストを作り直す (ResetSell を呼ぶ).
	/// </summary>
	protected abstract void ChangeSellMode(bool sell);

	/// <summary>
	/// リストを作る.
	/// </summary>
	protected abstract void CreateList();

	/// <summary>
	/// 一つの売却額.
	/// </summary>
	protected abstract int SellPrice(T data);

	/// <summary>
	/// 選んだ物の売却を送る.
	/// </summary>
	protected abstract void RequestSell();

	/// <summary>
	/// データ設定. 一覧で開き、初めてなら説明を出す.
	/// </summary>
	protected void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam, int tutorial, string tutorialName)
	{
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		SettingMenu();

		// The screen always opens in list mode, and because this reaches ResetSell, any earlier
		// selection is dropped before the list is built.
		ChangeSellMode(false);

		ShowSortType();

		if (AppUtil.IsNeedTutorial(tutorial))
		{
			PlayTutorial(tutorial, tutorialName);
		}
	}

	/// <summary>
	/// 売却の選択を消し、売却メニューと切替ボタンの文字を出してリストを作り直す.
	/// </summary>
	protected void ResetSell(bool sell)
	{
		m_Sell = sell;
		m_SellList.Clear();

		m_ObjSellMenu.SafeActive(sell);
		// Example: with a TextBase of 1000, the button shows text 1001 while selling and text 1000
		// while listing.
		m_LabelModeButton.SafeText(TextData.GetText(TextCategory, TextBase + (sell ? 1 : 0)));

		CreateList();
		UpdateSellMenu();
	}

	/// <summary>
	/// 所持数を出して並びを空にする. 一つも無ければ空の時の文字を出して false.
	/// </summary>
	protected bool ClearList(int count, int limit)
	{
		m_LabelNum.SafeText(count + "/" + limit);

		// With no adapter, the count is still shown but the caller is told not to fill the list.
		if (m_Adapter == null)
		{
			return false;
		}
		m_Adapter.Clear();

		m_ObjNothing.SafeActive(count == 0);
		if (count == 0)
		{
			m_LabelNothing.SafeText(TextData.GetText(TextCategory, TextBase + 10));
			return false;
		}
		return true;
	}

	/// <summary>
	/// 売却に選ぶ・外す. 選んだら選択の番号、外したら -1、変わらなければ 0 を返す.
	/// </summary>
	protected int SelectSell(T data, bool selected)
	{
		int number = 0;
		if (selected)
		{
			// Example: with 3 items chosen, selecting a new item adds it and returns 4. With 10
			// chosen, or with the item already chosen, nothing changes and 0 is returned.
			// Unselecting returns -1 only if the item was in the list.
			if (m_SellList.Count < SELL_MAX && !m_SellList.Contains(data))
			{
				m_SellList.Add(data);
				number = m_SellList.Count;
			}
		}
		else if (m_SellList.Remove(data))
		{
			number = -1;
		}
		UpdateSellMenu();
		return number;
	}

	/// <summary>
	/// 売却数と売却額の表示.
	/// </summary>
	private void UpdateSellMenu()
	{
		m_LabelSellNum.SafeText(m_SellList.Count + "/" + SELL_MAX);
		m_LabelSellPrice.SafeText(GetSellPrice().ToString());
		if (m_ButtonSell != null)
		{
			// The sell button is enabled only while at least one item is chosen.
			m_ButtonSell.SetEnableAll(m_SellList.Count > 0);
		}
	}

	/// <summary>
	/// 選んだ物の売却額の合計.
	/// </summary>
	private int GetSellPrice()
	{
		int price = 0;
		foreach (T data in m_SellList)
		{
			price += SellPrice(data);
		}
		return price;
	}

	/// <summary>
	/// 売った後: 所持金を更新し、売却モードのまま作り直して結果を出す.
	/// </summary>
	protected void ShowSold(int game_money, int sell_price)
	{
		UserInfoController user = FrontMenu.GetUserParamController();
		if (user != null)
		{
			user.SetMoney(game_money);
		}

		// Rebuilding in sell mode also clears the selection through ResetSell, so the menu count
		// and price return to zero.
		ChangeSellMode(true);

		AppDialog.OpenReused(ref m_DialogResult, "DialogSell", AppDialog.EDialogType.eOk, TextData.GetText(TextCategory, TextBase + 22),
			CMNUtil.StrFormat(TextData.GetText(TextCategory, TextBase + 23), new string[] { sell_price.ToString() }), null);
	}

	#region ボタン

	/// <summary>
	/// 一覧と売却の切り替え.
	/// </summary>
	public void OnClickButtonMode()
	{
		ChangeSellMode(!m_Sell);
	}

	/// <summary>
	/// 売却: 確認してから送る.
	/// </summary>
	public void OnClickButtonSell()
	{
		// An empty selection opens no dialog. Otherwise the confirm text receives the count and
		// the total price as its two format arguments, and only Yes sends the sale.
		if (m_SellList.Count == 0)
		{
			return;
		}
		AppDialog.OpenReused(ref m_DialogConfirm, "DialogSell", AppDialog.EDialogType.eYesNo, TextData.GetText(TextCategory, TextBase + 20),
			CMNUtil.StrFormat(TextData.GetText(TextCategory, TextBase + 21), new string[] { m_SellList.Count.ToString(), GetSellPrice().ToString() }),
			OnClickDialogButtonSell);
	}

	private void OnClickDialogButtonSell(int result)
	{
		if (result == (int)AppDialog.EButton.Yes)
		{
			RequestSell();
		}
	}

	#endregion
}
