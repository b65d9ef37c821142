using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// 戦車一覧: 一覧から戦車詳細を開き、売却モードでは選んだ戦車をまとめて売る.
/// </summary>
public class PanzerCatalogController : AppWindowBase, IWindowController
{
	/// <summary>
	/// 一度に売却できる数.
	/// </summary>
	public const int SELL_MAX = 10;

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

	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("所持数")]
	private UILabel m_LabelNum;

	[SerializeField, DisplayName("ソートボタンラベル")]
	private UILabel m_LabelSortButton;

	[SerializeField, DisplayName("モード切替ボタンラベル")]
	private UILabel m_LabelModeButton;

	[SerializeField, DisplayName("売却メニュー(GameObject)")]
	private GameObject m_ObjSellMenu;

	[SerializeField, DisplayName("売却数")]
	private UILabel m_LabelSellNum;

	[SerializeField, DisplayName("売却額")]
	private UILabel m_LabelSellPrice;

	[SerializeField, DisplayName("売却ボタン")]
	private UIButton m_ButtonSell;

	[SerializeField, DisplayName("Nothing(GameObject)")]
	private GameObject m_ObjNothing;

	private UILabel m_LabelNothing;

	private FormationScene.FormationServerData m_ServerData;
	private FormationScene.FormationCtrlParam m_CtrlParam;
	private PanzerCatalogListItem.EDispMode m_DispMode = PanzerCatalogListItem.EDispMode.eCatalog;

	/// <summary>
	/// 売却に選んだ戦車 (選んだ順).
	/// </summary>
	private List<PanzerData> m_SellList = new List<PanzerData>();

	private CmnSortController m_CtrlSort;
	private AppDialog m_DialogConfirm;
	private AppDialog m_DialogResult;

	public override void Awake()
	{
		base.Awake();

		if (m_ObjNothing != null)
		{
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// データ設定. 一覧モードで開く.
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		SettingMenu();

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		ChangeMode(PanzerCatalogListItem.EDispMode.eCatalog);

		m_LabelSortButton.SafeText(CmnSortController.GetSortTypeName(RuntimeData.PanzerCatalogSortTypeParam));

		if (AppUtil.IsNeedTutorial(TutorialType.PANZER_LIST))
		{
			PlayTutorial(TutorialType.PANZER_LIST, TutorialName.PANZER_LIST);
		}
	}

	/// <summary>
	/// 表示モードを変えてリストを作り直す. 売却の選択は消える.
	/// </summary>
	private void ChangeMode(PanzerCatalogListItem.EDispMode mode)
	{
		m_DispMode = mode;
		m_SellList.Clear();

		bool sell = (mode == PanzerCatalogListItem.EDispMode.eSell);
		m_ObjSellMenu.SafeActive(sell);
		m_LabelModeButton.SafeText(TextData.GetText("Panzer", sell ? 81001 : 81000));

		CreateList();
		UpdateSellMenu();
	}

	/// <summary>
	/// 小隊に編成中の戦車に印をつける.
	/// </summary>
	private void SetAffiliationPlatoon()
	{
		foreach (PanzerData panzer in m_ServerData.m_DictPanzer.Values)
		{
			panzer.IsAffiliationPlatoon = false;
		}
		foreach (PlatoonData platoon in m_ServerData.m_DictPlatoon.Values)
		{
			foreach (TeamData team in platoon.teamArray)
			{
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
	private void CreateList()
	{
		SetAffiliationPlatoon();

		int count = m_ServerData.PanzerCount;
		m_LabelNum.SafeText(count + "/" + m_ServerData.LimitPanzer);

		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		if (count == 0)
		{
			m_ObjNothing.SafeActive(true);
			m_LabelNothing.SafeText(TextData.GetText("Panzer", 81010));
			return;
		}
		m_ObjNothing.SafeActive(false);

		PanzerData[] panzers = m_ServerData.GetPanzerArray();
		PanzerCatalogListItem.Data[] array = new PanzerCatalogListItem.Data[panzers.Length];
		for (int i = 0; i < panzers.Length; i++)
		{
			array[i].mode = m_DispMode;
			array[i].data = panzers[i];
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
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.ePanzerDetail, m_CtrlParam, true, true);
			return 0;
		}

		int number = 0;
		if (selected)
		{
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
			m_ButtonSell.SetEnableAll(m_SellList.Count > 0);
		}
	}

	/// <summary>
	/// 選んだ戦車の売却額の合計.
	/// </summary>
	private int GetSellPrice()
	{
		int price = 0;
		foreach (PanzerData data in m_SellList)
		{
			price += data.sell_price;
		}
		return price;
	}

	#region ボタン

	/// <summary>
	/// 一覧と売却の切り替え.
	/// </summary>
	public void OnClickButtonMode()
	{
		ChangeMode(m_DispMode == PanzerCatalogListItem.EDispMode.eSell ? PanzerCatalogListItem.EDispMode.eCatalog : PanzerCatalogListItem.EDispMode.eSell);
	}

	/// <summary>
	/// 売却: 確認してから送る.
	/// </summary>
	public void OnClickButtonSell()
	{
		if (m_SellList.Count == 0)
		{
			return;
		}
		OpenDialog(ref m_DialogConfirm, AppDialog.EDialogType.eYesNo, TextData.GetText("Panzer", 81020),
			CMNUtil.StrFormat(TextData.GetText("Panzer", 81021), new string[] { m_SellList.Count.ToString(), GetSellPrice().ToString() }),
			OnClickDialogButtonSell);
	}

	private void OnClickDialogButtonSell(int result)
	{
		if (result == (int)AppDialog.EButton.Yes)
		{
			RequestSell();
		}
	}

	/// <summary>
	/// 並び替え.
	/// </summary>
	public void OnClickButtonSort()
	{
		if (m_CtrlSort == null)
		{
			FormationScene scene = SceneBase.Instance as FormationScene;
			m_CtrlSort = scene.CreateLinkPrefab("CmnSort").GetComponent<CmnSortController>();
		}
		m_CtrlSort.SetData(null, CmnSortController.GetSortParamButton(SORT_TYPES, RuntimeData.PanzerCatalogSortTypeParam), OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), m_CtrlSort.transform.parent.gameObject);
		m_CtrlSort.Open();
	}

	private void OnClickButtonSortDecide(int refine_type, int sort_type)
	{
		if (sort_type < 0 || sort_type == RuntimeData.PanzerCatalogSortTypeParam)
		{
			return;
		}
		RuntimeData.PanzerCatalogSortTypeParam = sort_type;
		if (m_Adapter != null)
		{
			m_Adapter.Sort<PanzerCatalogListItem.Data>(PanzerCatalogListItem.Compare);
		}
		m_LabelSortButton.SafeText(CmnSortController.GetSortTypeName(sort_type));
	}

	#endregion

	#region 通信

	/// <summary>
	/// 通信: 戦車売却.
	/// </summary>
	private void RequestSell()
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();

		RequestData_FormationSellPanzer data = new RequestData_FormationSellPanzer();
		data.tankIDArray = new int[m_SellList.Count];
		for (int i = 0; i < m_SellList.Count; i++)
		{
			data.tankIDArray[i] = m_SellList[i].tank_id;
		}
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_SELL_PANZER, data, ResponseSell);
	}

	/// <summary>
	/// 応答: 戦車売却. 売った戦車を消し (付けていたパーツは外れて残る)、所持金を更新する.
	/// </summary>
	private void ResponseSell(HttpMsgPackRequest response)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();

		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_FormationSellPanzer data = response.GetResponseData<ResponseData_FormationSellPanzer>();
		if (data == null || !data.isSuccess)
		{
			return;
		}

		foreach (int tank_id in data.tankIDArray)
		{
			PanzerData panzer = m_ServerData.GetPanzer(tank_id);
			if (panzer == null)
			{
				continue;
			}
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

		UserInfoController user = FrontMenu.GetUserParamController();
		if (user != null)
		{
			user.SetMoney(data.game_money);
		}

		ChangeMode(PanzerCatalogListItem.EDispMode.eSell);

		OpenDialog(ref m_DialogResult, AppDialog.EDialogType.eOk, TextData.GetText("Panzer", 81022),
			CMNUtil.StrFormat(TextData.GetText("Panzer", 81023), new string[] { data.sell_price.ToString() }), null);
	}

	#endregion

	/// <summary>
	/// ダイアログを開く (初回に作って使い回す).
	/// </summary>
	private static void OpenDialog(ref AppDialog dialog, AppDialog.EDialogType type, string title, string message, System.Action<int> func)
	{
		if (dialog == null)
		{
			Camera camera = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, type, "DialogPanzerSell", camera != null ? camera.transform.Find("Panel") : null);
		}
		dialog.SetData(title, message, null);
		dialog.ButtonFunction = func;
		dialog.Open();
	}
}
