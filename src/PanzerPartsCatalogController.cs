/*
 * Lists every owned panzer part from the formation server data and either opens the tank carrying
 * a tapped part or, in sell mode, gathers parts into one sell request. Overrides of the shared
 * catalog base fill the adapter from m_DictParts, sort it, switch between catalog and sell
 * display, and send the chosen part IDs. The sell response removes the sold IDs from m_DictParts
 * and hands the new money to ShowSold. m_DispMode is the one piece of state that both the list
 * rows and the click handler read.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// パーツ一覧: 一覧で射程や装備先の戦車を見て、売却モードでは選んだパーツをまとめて売る.
/// </summary>
public class PanzerPartsCatalogController : FormationCatalogControllerBase<PanzerPartsData>, IWindowController
{
	/// <summary>
	/// 並び順の選択肢.
	/// </summary>
	private static readonly ESortTypeParam[] SORT_TYPES =
	{
		ESortTypeParam.eDateDown, ESortTypeParam.eDateUp,
		ESortTypeParam.eRankDown, ESortTypeParam.eRankUp,
		ESortTypeParam.eUniqueIDUp, ESortTypeParam.eUniqueIDDown,
		ESortTypeParam.ePriceDown, ESortTypeParam.ePriceUp,
		ESortTypeParam.eAttackDown, ESortTypeParam.eDefenseDown,
		ESortTypeParam.eHitDown, ESortTypeParam.eEvadeDown,
		ESortTypeParam.eLoadSpeedDown, ESortTypeParam.eMoveDown,
		ESortTypeParam.eHpDown, ESortTypeParam.eAptitudeDown,
	};

	/// <summary>
	/// Copied into every row by CreateList. OnClickButtonListItem reads it to decide whether a tap
	/// opens tank details or toggles a sale.
	/// </summary>
	private PanzerPartsCatalogListItem.EDispMode m_DispMode = PanzerPartsCatalogListItem.EDispMode.eCatalog;

	protected override ESortTypeParam[] SortTypes { get { return SORT_TYPES; } }
	protected override int SortType
	{
		// The sort choice lives in RuntimeData rather than in a field of this controller.
		get { return RuntimeData.PartsCatalogSortTypeParam; }
		set { RuntimeData.PartsCatalogSortTypeParam = value; }
	}
	protected override string TextCategory { get { return "Panzer"; } }
	protected override int TextBase { get { return 81100; } }

	protected override void SortList()
	{
		m_Adapter.Sort<PanzerPartsCatalogListItem.Data>(PanzerPartsCatalogListItem.Compare);
	}

	protected override int SellPrice(PanzerPartsData data)
	{
		return data.sell_price;
	}

	/// <summary>
	/// データ設定. 一覧モードで開く.
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		SetData(serverData, ctrlParam, TutorialType.PANZER_PARTS_LIST, TutorialName.PANZER_PARTS_LIST);
	}

	protected override void ChangeSellMode(bool sell)
	{
		// Only eSell and eCatalog are used here, and the flag maps directly to one of them.
		// ResetSell receives the same flag.
		m_DispMode = sell ? PanzerPartsCatalogListItem.EDispMode.eSell : PanzerPartsCatalogListItem.EDispMode.eCatalog;
		ResetSell(sell);
	}

	/// <summary>
	/// リストを作る.
	/// </summary>
	protected override void CreateList()
	{
		int count = m_ServerData.PartsCount;
		// ClearList is given the count and the limit. When it returns false, no rows are built.
		if (!ClearList(count, m_ServerData.LimitParts))
		{
			return;
		}

		// The array is sized from PartsCount and the foreach writes one slot per dictionary entry,
		// so PartsCount is expected to equal the number of entries in m_DictParts.
		PanzerPartsCatalogListItem.Data[] array = new PanzerPartsCatalogListItem.Data[count];
		int i = 0;
		foreach (PanzerPartsData parts in m_ServerData.m_DictParts.Values)
		{
			// Every row starts unselected with selectNumber 0. isAffiliation mirrors IsEquip, so
			// parts already on a tank are marked.
			array[i].mode = m_DispMode;
			array[i].data = parts;
			array[i].isAffiliation = parts.IsEquip;
			array[i].selected = false;
			array[i].selectNumber = 0;
			array[i].onClickFunction = OnClickButtonListItem;
			array[i].onClickFunctionAttackRange = OnClickButtonAttackRange;
			i++;
		}
		// The adapter is given the comparer, so rows appear in the current sort order whatever
		// order the dictionary yields.
		m_Adapter.Create(array, PanzerPartsCatalogListItem.Compare);
	}

	/// <summary>
	/// リストアイテムを押した.
	/// 一覧では装備先の戦車の詳細を開く (0 を返して選択は変えない). 売却では選択の番号を返す (外す時は -1).
	/// </summary>
	private int OnClickButtonListItem(int parts_id, bool selected)
	{
		// An ID missing from m_DictParts returns 0, which leaves the row's selection unchanged.
		PanzerPartsData data = m_ServerData.GetPanzerParts(parts_id);
		if (data == null)
		{
			return 0;
		}

		if (m_DispMode == PanzerPartsCatalogListItem.EDispMode.eCatalog)
		{
			m_CtrlParam.m_PartsData = data;
			// Only an equipped part has a tank to show. An unequipped part, or an equip_tank_id
			// with no matching tank, just records the part in m_CtrlParam and returns 0.
			PanzerData panzer = data.IsEquip ? m_ServerData.GetPanzer(data.equip_tank_id) : null;
			if (panzer != null)
			{
				m_CtrlParam.SetDetailPanzer(panzer, (int)PanzerDetailInfoController.EDispMode.eDetail);
				FormationScene scene = SceneBase.Instance as FormationScene;
				scene.OpenMenuAnimWait((int)FormationScene.EMenu.ePanzerDetail, m_CtrlParam, true, true);
			}
			return 0;
		}

		// 装備中・保護中は売れない.
		if (selected && (data.IsEquip || data.IsProtect))
		{
			// Only the selecting tap is refused. A deselecting tap (selected false) still reaches
			// SelectSell, so a part can always be taken out of the sale.
			return 0;
		}

		return SelectSell(data, selected);
	}

	/// <summary>
	/// 射程を押した.
	/// </summary>
	private void OnClickButtonAttackRange(string attack_range, string resource)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenAttackRange(attack_range, resource);
	}

	#region 通信

	/// <summary>
	/// 通信: パーツ売却.
	/// </summary>
	protected override void RequestSell()
	{
		RequestData_FormationSellParts data = new RequestData_FormationSellParts();
		// Sends only the part IDs from m_SellList, in that list's order.
		data.partsIDArray = m_SellList.ConvertAll(x => x.parts_id).ToArray();
		RequestLocked(HttpRequestDefine.FORMATION_SELL_PARTS, data, ResponseSell);
	}

	/// <summary>
	/// 応答: パーツ売却. 売ったパーツを消し、所持金を更新する.
	/// </summary>
	private void ResponseSell(HttpMsgPackRequest response)
	{
		// A null response returns early, leaving m_DictParts as it was.
		ResponseData_FormationSellParts data = GetResponse<ResponseData_FormationSellParts>(response);
		if (data == null)
		{
			return;
		}

		// Removal follows the IDs the server returns, not m_SellList, so the local dictionary
		// matches what was actually sold.
		foreach (int parts_id in data.partsIDArray)
		{
			m_ServerData.m_DictParts.Remove(parts_id);
		}

		// ShowSold gets the new money total and the sale price, both taken from the response.
		ShowSold(data.game_money, data.sell_price);
	}

	#endregion
}
