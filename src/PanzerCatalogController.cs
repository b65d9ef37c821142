/*
 * A concrete panzer catalog on FormationCatalogControllerBase. It supplies the sort choices, the
 * text keys and the sell price, and builds the list items from the formation server data after
 * marking every panzer used by a platoon team. In catalog mode a click opens the panzer detail
 * menu. In sell mode clicks go to SelectSell, and the chosen tank IDs go out in one request; the
 * response removes the sold panzers, unequips their parts and passes the money figures to
 * ShowSold.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 戦車一覧: 一覧から戦車詳細を開き、売却モードでは選んだ戦車をまとめて売る.
/// </summary>
public class PanzerCatalogController : FormationCatalogControllerBase<PanzerData>, IWindowController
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
	};

	private PanzerCatalogListItem.EDispMode m_DispMode = PanzerCatalogListItem.EDispMode.eCatalog;

	protected override ESortTypeParam[] SortTypes { get { return SORT_TYPES; } }
	protected override int SortType
	{
		// Reads and writes the shared RuntimeData value rather than a field of this controller.
		get { return RuntimeData.PanzerCatalogSortTypeParam; }
		set { RuntimeData.PanzerCatalogSortTypeParam = value; }
	}
	protected override string TextCategory { get { return "Panzer"; } }
	protected override int TextBase { get { return 81000; } }

	protected override void SortList()
	{
		m_Adapter.Sort<PanzerCatalogListItem.Data>(PanzerCatalogListItem.Compare);
	}

	protected override int SellPrice(PanzerData data)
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
		SetData(serverData, ctrlParam, TutorialType.PANZER_LIST, TutorialName.PANZER_LIST);
	}

	protected override void ChangeSellMode(bool sell)
	{
		// m_DispMode decides both the mode given to newly built items and how
		// OnClickButtonListItem handles a click.
		m_DispMode = sell ? PanzerCatalogListItem.EDispMode.eSell : PanzerCatalogListItem.EDispMode.eCatalog;
		ResetSell(sell);
	}

	/// <summary>
	/// 小隊に編成中の戦車に印をつける.
	/// </summary>
	private void SetAffiliationPlatoon()
	{
		// All flags are cleared first, so a panzer taken out of every platoon loses its mark.
		foreach (PanzerData panzer in m_ServerData.m_DictPanzer.Values)
		{
			panzer.IsAffiliationPlatoon = false;
		}
		foreach (PlatoonData platoon in m_ServerData.m_DictPlatoon.Values)
		{
			foreach (TeamData team in platoon.teamArray)
			{
				// Only tank IDs present in the panzer dictionary are marked; any other ID is
				// skipped.
				if (team != null && !team.IsEmpty && m_ServerData.m_DictPanzer.ContainsKey(team.panzer.TankId))
				{
					m_ServerData.m_DictPanzer[team.panzer.TankId].IsAffiliationPlatoon = true;
				}
			}
		}
	}

	/// <summary>
	/// リストを作る.
	/// </summary>
	protected override void CreateList()
	{
		SetAffiliationPlatoon();

		// When ClearList returns false, the build ends without creating items.
		if (!ClearList(m_ServerData.PanzerCount, m_ServerData.LimitPanzer))
		{
			return;
		}

		PanzerData[] panzers = m_ServerData.GetPanzerArray();
		PanzerCatalogListItem.Data[] array = new PanzerCatalogListItem.Data[panzers.Length];
		for (int i = 0; i < panzers.Length; i++)
		{
			array[i].mode = m_DispMode;
			array[i].data = panzers[i];
			// Every item starts unselected, with select number 0.
			array[i].selected = false;
			array[i].selectNumber = 0;
			array[i].onClickFunction = OnClickButtonListItem;
		}
		m_Adapter.Create(array, PanzerCatalogListItem.Compare);
	}

	/// <summary>
	/// リストアイテムを押した.
	/// 一覧では戦車詳細を開く (0 を返して選択は変えない). 売却では選択の番号を返す (外す時は -1).
	/// </summary>
	private int OnClickButtonListItem(int tank_id, bool selected)
	{
		PanzerData data = m_ServerData.GetPanzer(tank_id);
		if (data == null)
		{
			return 0;
		}

		if (m_DispMode == PanzerCatalogListItem.EDispMode.eCatalog)
		{
			m_CtrlParam.SetDetailPanzer(data, (int)PanzerDetailInfoController.EDispMode.eDetail);
			FormationScene scene = SceneBase.Instance as FormationScene;
			// This requires the current scene to be a FormationScene.
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.ePanzerDetail, m_CtrlParam, true, true);
			return 0;
		}

		return SelectSell(data, selected);
	}

	#region 通信

	/// <summary>
	/// 通信: 戦車売却.
	/// </summary>
	protected override void RequestSell()
	{
		RequestData_FormationSellPanzer data = new RequestData_FormationSellPanzer();
		// Only the tank IDs are sent, in m_SellList order.
		data.tankIDArray = m_SellList.ConvertAll(x => x.tank_id).ToArray();
		RequestLocked(HttpRequestDefine.FORMATION_SELL_PANZER, data, ResponseSell);
	}

	/// <summary>
	/// 応答: 戦車売却. 売った戦車を消し (付けていたパーツは外れて残る)、所持金を更新する.
	/// </summary>
	private void ResponseSell(HttpMsgPackRequest response)
	{
		ResponseData_FormationSellPanzer data = GetResponse<ResponseData_FormationSellPanzer>(response);
		if (data == null)
		{
			return;
		}

		// The response's ID list, not the request's, decides what is removed; IDs that are no
		// longer in the dictionary are skipped.
		foreach (int tank_id in data.tankIDArray)
		{
			PanzerData panzer = m_ServerData.GetPanzer(tank_id);
			if (panzer == null)
			{
				continue;
			}
			// Each filled part slot is unequipped before the panzer is removed, so those parts
			// stay owned but become free.
			PanzerPartsData[] parts = { panzer.parts_weapon, panzer.parts_armor, panzer.parts_drive };
			foreach (PanzerPartsData p in parts)
			{
				if (p != null)
				{
					p.UnEquip();
				}
			}
			m_ServerData.m_DictPanzer.Remove(tank_id);
		}

		ShowSold(data.game_money, data.sell_price);
	}

	#endregion
}
