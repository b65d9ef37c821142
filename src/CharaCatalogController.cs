using UnityEngine;
using System.Collections.Generic;
using DrariLia;
using LantaTec;

/// <summary>
/// 生徒一覧. 表示モードで押した生徒の行き先が変わる.
/// 一覧: 生徒詳細 / スキル強化: 素材選択 / 覚醒: 素材選択 / 売却: 選んだ生徒をまとめて売る.
/// </summary>
public class CharaCatalogController : AppWindowBase, IWindowController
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
		ESortTypeParam.eLevelDown, ESortTypeParam.eLevelUp,
		ESortTypeParam.eAttackDown, ESortTypeParam.eEvadeDown,
		ESortTypeParam.eHitDown, ESortTypeParam.eDefenseDown,
		ESortTypeParam.eLoadSpeedDown, ESortTypeParam.eUniqueIDUp,
		ESortTypeParam.ePriceDown, ESortTypeParam.eSkillLvDown,
		ESortTypeParam.eAwakeLvDown, ESortTypeParam.eSchoolUp,
	};

	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("所持数")]
	private UILabel m_LabelNum;

	[SerializeField, DisplayName("ソートボタンラベル")]
	private UILabel m_LabelSortButton;

	[SerializeField, DisplayName("売却切替ボタン(GameObject)")]
	private GameObject m_ObjModeButton;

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

	/// <summary>
	/// 開いた時のモード (一覧・スキル強化・覚醒).
	/// </summary>
	private CharaCatalogListItem.EDispMode m_OpenMode = CharaCatalogListItem.EDispMode.eCatalog;
	private CharaCatalogListItem.EDispMode m_DispMode = CharaCatalogListItem.EDispMode.eCatalog;

	/// <summary>
	/// 売却に選んだ生徒 (選んだ順).
	/// </summary>
	private List<CharaData> m_SellList = new List<CharaData>();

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
	/// データ設定.
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ.</param>
	/// <param name="mode">表示モード (eCatalog / eSkillUp / eAwake).</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam, CharaCatalogListItem.EDispMode mode)
	{
		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;
		m_OpenMode = mode;

		// メニュー名はモードごと.
		switch (mode)
		{
		case CharaCatalogListItem.EDispMode.eSkillUp:
			m_MenuData.text = TextData.GetText("Chara", 71000);
			break;
		case CharaCatalogListItem.EDispMode.eAwake:
			m_MenuData.text = TextData.GetText("Chara", 72000);
			break;
		default:
			m_MenuData.text = TextData.GetText("Chara", 70000);
			break;
		}
		SettingMenu();

		// 売却は一覧からだけ.
		m_ObjModeButton.SafeActive(mode == CharaCatalogListItem.EDispMode.eCatalog);

		ChangeMode(mode);

		m_LabelSortButton.SafeText(CmnSortController.GetSortTypeName(RuntimeData.CharaCatalogSortTypeParam));

		int tutorial = TutorialType.CHARACTER_LIST;
		string tutorialName = TutorialName.CHARACTER_LIST;
		if (mode == CharaCatalogListItem.EDispMode.eSkillUp)
		{
			tutorial = TutorialType.CHARACTER_SKILL_UP;
			tutorialName = TutorialName.CHARACTER_SKILL_UP;
		}
		else if (mode == CharaCatalogListItem.EDispMode.eAwake)
		{
			tutorial = TutorialType.CHARACTER_AWAKE;
			tutorialName = TutorialName.CHARACTER_AWAKE;
		}
		if (AppUtil.IsNeedTutorial(tutorial))
		{
			PlayTutorial(tutorial, tutorialName);
		}
	}

	/// <summary>
	/// 表示モードを変えてリストを作り直す. 売却の選択は消える.
	/// </summary>
	private void ChangeMode(CharaCatalogListItem.EDispMode mode)
	{
		m_DispMode = mode;
		m_SellList.Clear();

		bool sell = (mode == CharaCatalogListItem.EDispMode.eSell);
		m_ObjSellMenu.SafeActive(sell);
		m_LabelModeButton.SafeText(TextData.GetText("Chara", sell ? 70011 : 70010));

		CreateList();
		UpdateSellMenu();
	}

	/// <summary>
	/// 小隊に編成中の生徒に印をつける.
	/// </summary>
	private void SetAffiliationPlatoon()
	{
		foreach (CharaData chara in m_ServerData.m_DictChara.Values)
		{
			chara.IsAffiliationPlatoon = false;
		}
		foreach (PlatoonData platoon in m_ServerData.m_DictPlatoon.Values)
		{
			foreach (TeamData team in platoon.teamArray)
			{
				if (team == null || team.charaArray == null)
				{
					continue;
				}
				foreach (TeamCharaData seat in team.charaArray)
				{
					if (seat != null && seat.data != null && m_ServerData.m_DictChara.ContainsKey(seat.data.card_id))
					{
						m_ServerData.m_DictChara[seat.data.card_id].IsAffiliationPlatoon = true;
					}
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

		int count = m_ServerData.CharaCount;
		m_LabelNum.SafeText(count + "/" + m_ServerData.LimitChara);

		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		if (count == 0)
		{
			m_ObjNothing.SafeActive(true);
			m_LabelNothing.SafeText(TextData.GetText("Chara", 70020));
			return;
		}
		m_ObjNothing.SafeActive(false);

		CharaData[] charas = m_ServerData.GetCharaArray();
		CharaCatalogListItem.Data[] array = new CharaCatalogListItem.Data[charas.Length];
		for (int i = 0; i < charas.Length; i++)
		{
			array[i].mode = m_DispMode;
			array[i].info = CharaCatalogListItem.EDispInfo.eInfo1;
			array[i].data = charas[i];
			array[i].selected = false;
			array[i].selectNumber = 0;
			array[i].onClickFunction = OnClickButtonListItem;
			if (m_DispMode == CharaCatalogListItem.EDispMode.eAwake)
			{
				array[i].onItemShowFuction = OnItemShowAwake;
			}
		}
		m_Adapter.Create(array, CharaCatalogListItem.Compare);
	}

	/// <summary>
	/// 覚醒: 素材 (同じキャラの他のカード) がいない生徒は選べない.
	/// </summary>
	private CharaCatalogListItem.SettingData OnItemShowAwake(int index, CharaData data)
	{
		bool enable = HasAwakeMaterial(data);
		return new CharaCatalogListItem.SettingData(enable, enable ? string.Empty : TextData.GetText("Common", 20017));
	}

	/// <summary>
	/// 覚醒の素材になれる生徒 (同じキャラの、保護も編成もされていない他のカード) がいるか.
	/// </summary>
	private bool HasAwakeMaterial(CharaData data)
	{
		foreach (CharaData chara in m_ServerData.m_DictChara.Values)
		{
			if (chara.card_id != data.card_id && chara.character_id == data.character_id && !chara.IsProtect && !chara.IsAffiliationPlatoon)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// リストアイテムを押した.
	/// 売却では選択の番号を返す (外す時は -1). それ以外は次の画面を開いて 0 を返す.
	/// </summary>
	private int OnClickButtonListItem(int card_id, bool selected)
	{
		CharaData data = m_ServerData.GetChara(card_id);
		if (data == null)
		{
			return 0;
		}

		FormationScene scene = SceneBase.Instance as FormationScene;
		switch (m_DispMode)
		{
		case CharaCatalogListItem.EDispMode.eCatalog:
			m_CtrlParam.SetDetailChara(data, true, (int)CharaDetailInfoController.eButtonType.eTwo);
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaDetail, m_CtrlParam, true, true);
			return 0;

		case CharaCatalogListItem.EDispMode.eSkillUp:
			m_CtrlParam.m_CharaData = data;
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaSkillUp, m_CtrlParam, true, true);
			return 0;

		case CharaCatalogListItem.EDispMode.eAwake:
			m_CtrlParam.m_CharaData = data;
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.eCharaAwake, m_CtrlParam, true, true);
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
	/// 選んだ生徒の売却額の合計.
	/// </summary>
	private int GetSellPrice()
	{
		int price = 0;
		foreach (CharaData data in m_SellList)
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
		ChangeMode(m_DispMode == CharaCatalogListItem.EDispMode.eSell ? m_OpenMode : CharaCatalogListItem.EDispMode.eSell);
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
		OpenDialog(ref m_DialogConfirm, AppDialog.EDialogType.eYesNo, TextData.GetText("Chara", 70030),
			CMNUtil.StrFormat(TextData.GetText("Chara", 70031), new string[] { m_SellList.Count.ToString(), GetSellPrice().ToString() }),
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
		m_CtrlSort.SetData(null, CmnSortController.GetSortParamButton(SORT_TYPES, RuntimeData.CharaCatalogSortTypeParam), OnClickButtonSortDecide);
		m_CtrlSort.BackGround = AppUtil.CreateBackGround(new Color(0, 0, 0, 0.5f), m_CtrlSort.transform.parent.gameObject);
		m_CtrlSort.Open();
	}

	private void OnClickButtonSortDecide(int refine_type, int sort_type)
	{
		if (sort_type < 0 || sort_type == RuntimeData.CharaCatalogSortTypeParam)
		{
			return;
		}
		RuntimeData.CharaCatalogSortTypeParam = sort_type;
		if (m_Adapter != null)
		{
			m_Adapter.Sort<CharaCatalogListItem.Data>(CharaCatalogListItem.Compare);
		}
		m_LabelSortButton.SafeText(CmnSortController.GetSortTypeName(sort_type));
	}

	#endregion

	#region 通信

	/// <summary>
	/// 通信: 生徒売却.
	/// </summary>
	private void RequestSell()
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.LockInput();

		RequestData_FormationSellChara data = new RequestData_FormationSellChara();
		data.cardIDArray = new int[m_SellList.Count];
		for (int i = 0; i < m_SellList.Count; i++)
		{
			data.cardIDArray[i] = m_SellList[i].card_id;
		}
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_SELL_CHARA, data, ResponseSell);
	}

	/// <summary>
	/// 応答: 生徒売却. 売った生徒を消し、所持金を更新する.
	/// </summary>
	private void ResponseSell(HttpMsgPackRequest response)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.UnLockInput();

		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_FormationSellChara data = response.GetResponseData<ResponseData_FormationSellChara>();
		if (data == null || !data.isSuccess)
		{
			return;
		}

		foreach (int card_id in data.cardIDArray)
		{
			m_ServerData.m_DictChara.Remove(card_id);
		}

		UserInfoController user = FrontMenu.GetUserParamController();
		if (user != null)
		{
			user.SetMoney(data.game_money);
		}

		ChangeMode(CharaCatalogListItem.EDispMode.eSell);

		OpenDialog(ref m_DialogResult, AppDialog.EDialogType.eOk, TextData.GetText("Chara", 70032),
			CMNUtil.StrFormat(TextData.GetText("Chara", 70033), new string[] { data.sell_price.ToString() }), null);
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
			dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, type, "DialogCharaSell", camera != null ? camera.transform.Find("Panel") : null);
		}
		dialog.SetData(title, message, null);
		dialog.ButtonFunction = func;
		dialog.Open();
	}
}
