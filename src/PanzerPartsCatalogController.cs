using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// パーツ一覧: 一覧で射程や装備先の戦車を見て、売却モードでは選んだパーツをまとめて売る.
/// </summary>
public class PanzerPartsCatalogController : AppWindowBase, IWindowController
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
		ESortTypeParam.eAttackDown, ESortTypeParam.eDefenseDown,
		ESortTypeParam.eHitDown, ESortTypeParam.eEvadeDown,
		ESortTypeParam.eLoadSpeedDown, ESortTypeParam.eMoveDown,
		ESortTypeParam.eHpDown, ESortTypeParam.eAptitudeDown,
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
	private PanzerPartsCatalogListItem.EDispMode m_DispMode = PanzerPartsCatalogListItem.EDispMode.eCatalog;

	/// <summary>
	/// 売却に選んだパーツ (選んだ順).
	/// </summary>
	private List<PanzerPartsData> m_SellList = new List<PanzerPartsData>();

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

		ChangeMode(PanzerPartsCatalogListItem.EDispMode.eCatalog);

		m_LabelSortButton.SafeText(CmnSortController.GetSortTypeName(RuntimeData.PartsCatalogSortTypeParam));

		if (AppUtil.IsNeedTutorial(TutorialType.PANZER_PARTS_LIST))
		{
			PlayTutorial(TutorialType.PANZER_PARTS_LIST, TutorialName.PANZER_PARTS_LIST);
		}
	}

	/// <summary>
	/// 表示モードを変えてリストを作り直す. 売却の選択は消える.
	/// </summary>
	private void ChangeMode(PanzerPartsCatalogListItem.EDispMode mode)
	{
		m_DispMode = mode;
		m_SellList.Clear();

		bool sell = (mode == PanzerPartsCatalogListItem.EDispMode.eSell);
		m_ObjSellMenu.SafeActive(sell);
		m_LabelModeButton.SafeText(TextData.GetText("Panzer", sell ? 81101 : 81100));

		CreateList();
		UpdateSellMenu();
	}

	/// <summary>
	/// リストを作る.
	/// </summary>
	private void CreateList()
	{
		int count = m_ServerData.PartsCount;
		m_LabelNum.SafeText(count + "/" + m_ServerData.LimitParts);

		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		if (count == 0)
		{
			m_ObjNothing.SafeActive(true);
			m_LabelNothing.SafeText(TextData.GetText("Panzer", 81110));
			return;
		}
		m_ObjNothing.SafeActive(false);

		PanzerPartsCatalogListItem.Data[] array = new PanzerPartsCatalogListItem.Data[count];
		int i = 0;
		foreach (PanzerPartsData parts in m_ServerData.m_DictParts.Values)
		{
			array[i].mode = m_DispMode;
			array[i].data = parts;
			array[i].isAffiliation = parts.IsEquip;
			array[i].selected = false;
			array[i].selectNumber = 0;
			array[i].onClickFunction = OnClickButtonListItem;
			array[i].onClickFunctionAttackRange = OnClickButtonAttackRange;
			i++;
		}
		m_Adapter.Create(array, PanzerPartsCatalogListItem.Compare);
	}

	/// <summary>
	/// リストアイテムを押した.
	/// 一覧では装備先の戦車の詳細を開く (0 を返して選択は変えない). 売却では選択の番号を返す (外す時は -1).
	/// </summary>
	private int OnClickButtonListItem(int parts_id, bool selected)
	{
		PanzerPartsData data = m_ServerData.GetPanzerParts(parts_id);
		if (data == null)
		{
			return 0;
		}

		if (m_DispMode == PanzerPartsCatalogListItem.EDispMode.eCatalog)
		{
			m_CtrlParam.m_PartsData = data;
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
	/// 射程を押した.
	/// </summary>
	private void OnClickButtonAttackRange(string attack_range, string resource)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenAttackRange(attack_range, resource);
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
	/// 選んだパーツの売却額の合計.
	/// </summary>
	private int GetSellPrice()
	{
		int price = 0;
		foreach (PanzerPartsData data in m_SellList)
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
		ChangeMode(m_DispMode == PanzerPartsCatalogListItem.EDispMode.eSell ? PanzerPartsCatalogListItem.EDispMode.eCatalog : PanzerPartsCatalogListItem.EDispMode.eSell);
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
		OpenDialog(ref m_DialogConfirm, AppDialog.EDialogType.eYesNo, TextData.GetText("Panzer", 81120),
			CMNUtil.StrFormat(TextData.GetText("Panzer", 81121), new string[] { m_SellList.Count.ToString(), GetSellPrice().ToString() }),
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
		m_CtrlSort.SetData(null, CmnSortController.GetSortParamButton(SORT_TYPES, RuntimeData.PartsCatalogSortTypeParam), OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), m_CtrlSort.transform.parent.gameObject);
		m_CtrlSort.Open();
	}

	private void OnClickButtonSortDecide(int refine_type, int sort_type)
	{
		if (sort_type < 0 || sort_type == RuntimeData.PartsCatalogSortTypeParam)
		{
			return;
		}
		RuntimeData.PartsCatalogSortTypeParam = sort_type;
		if (m_Adapter != null)
		{
			m_Adapter.Sort<PanzerPartsCatalogListItem.Data>(PanzerPartsCatalogListItem.Compare);
		}
		m_LabelSortButton.SafeText(CmnSortController.GetSortTypeName(sort_type));
	}

	#endregion

	#region 通信

	/// <summary>
	/// 通信: パーツ売却.
	/// </summary>
	private void RequestSell()
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();

		RequestData_FormationSellParts data = new RequestData_FormationSellParts();
		data.partsIDArray = new int[m_SellList.Count];
		for (int i = 0; i < m_SellList.Count; i++)
		{
			data.partsIDArray[i] = m_SellList[i].parts_id;
		}
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_SELL_PARTS, data, ResponseSell);
	}

	/// <summary>
	/// 応答: パーツ売却. 売ったパーツを消し、所持金を更新する.
	/// </summary>
	private void ResponseSell(HttpMsgPackRequest response)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();

		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_FormationSellParts data = response.GetResponseData<ResponseData_FormationSellParts>();
		if (data == null || !data.isSuccess)
		{
			return;
		}

		foreach (int parts_id in data.partsIDArray)
		{
			m_ServerData.m_DictParts.Remove(parts_id);
		}

		UserInfoController user = FrontMenu.GetUserParamController();
		if (user != null)
		{
			user.SetMoney(data.game_money);
		}

		ChangeMode(PanzerPartsCatalogListItem.EDispMode.eSell);

		OpenDialog(ref m_DialogResult, AppDialog.EDialogType.eOk, TextData.GetText("Panzer", 81122),
			CMNUtil.StrFormat(TextData.GetText("Panzer", 81123), new string[] { data.sell_price.ToString() }), null);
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
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, type, "DialogPartsSell", camera != null ? camera.transform.Find("Panel") : null);
		}
		dialog.SetData(title, message, null);
		dialog.ButtonFunction = func;
		dialog.Open();
	}
}
