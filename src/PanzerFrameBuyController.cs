/*
 * Lists frame-shop goods and buys a panzer frame, which needs one free weapon, one free armor and
 * one free drive part of the goods' model. A click first checks the panzer limit. One dialog is
 * reused for both the confirmation and the result, and m_SelectGoods, m_BuyPrice and m_BuyPanzer
 * carry state from the click through the request to the response. On success the new panzer gets
 * its parts equipped, money is deducted, the list is rebuilt and the result is shown.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 戦車フレーム購入: ゴールドフレーム商品の一覧から、その車種のパーツ (武装・装甲・駆動) が揃っている戦車を買う.
/// </summary>
public class PanzerFrameBuyController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	[SerializeField, DisplayName("戦車所持数")]
	private UILabel m_LabelNum;

	[SerializeField, DisplayName("Nothing(GameObject)")]
	private GameObject m_ObjNothing;

	private UILabel m_LabelNothing;

	private FormationScene.FormationServerData m_ServerData;
	private FormationScene.FormationCtrlParam m_CtrlParam;

	private PanzerWindowFrameBuyDialog m_DialogBuy;

	/// <summary>
	/// 購入を送った商品の価格 (応答で所持金から引く).
	/// </summary>
	private int m_BuyPrice;

	/// <summary>
	/// 購入を確かめている商品.
	/// </summary>
	private FrameShopGoodsData m_SelectGoods;

	/// <summary>
	/// 買った戦車 (購入結果を出している間だけ).
	/// </summary>
	private PanzerData m_BuyPanzer;

	public override void Awake()
	{
		base.Awake();

		if (m_ObjNothing != null)
		{
			// The label under the empty-list object is looked up once; it stays null when
			// m_ObjNothing is unset.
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
	/// データ設定 (商品一覧は m_GoodsArray).
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		SettingMenu();

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		CreateList();

		if (AppUtil.IsNeedTutorial(TutorialType.PANZER_BUY))
		{
			PlayTutorial(TutorialType.PANZER_BUY, TutorialName.PANZER_BUY);
		}
	}

	/// <summary>
	/// 商品のリストを作る.
	/// </summary>
	private void CreateList()
	{
		// Shown as owned/limit, e.g. 12/50, before the adapter check, so the count still updates
		// when there is no adapter.
		m_LabelNum.SafeText(m_ServerData.PanzerCount + "/" + m_ServerData.LimitPanzer);

		if (m_Adapter == null)
		{
			return;
		}
		m_Adapter.Clear();

		FrameShopGoodsData[] goods = m_ServerData.m_GoodsArray;
		int count = (goods != null) ? goods.Length : 0;
		if (count == 0)
		{
			m_ObjNothing.SafeActive(true);
			m_LabelNothing.SafeText(TextData.GetText("Panzer", 83010));
			return;
		}
		m_ObjNothing.SafeActive(false);

		PanzerFrameBuyListItem.Data[] array = new PanzerFrameBuyListItem.Data[count];
		for (int i = 0; i < count; i++)
		{
			int model_id = goods[i].tank_item.model_id;
			array[i].data = goods[i];
			array[i].isPartsWeapon = FindFreeParts(model_id, ItemCategory.ePartsWeapon) != null;
			array[i].isPartsArmor = FindFreeParts(model_id, ItemCategory.ePartsArmor) != null;
			array[i].isPartsDrive = FindFreeParts(model_id, ItemCategory.ePartsDrive) != null;
			array[i].onClickFunction = OnClickButtonListItem;
		}
		m_Adapter.Create(array);
	}

	/// <summary>
	/// 車種と種類の合う、どの戦車にも付いていないパーツ (無ければ null).
	/// </summary>
	private PanzerPartsData FindFreeParts(int model_id, ItemCategory category)
	{
		foreach (PanzerPartsData parts in m_ServerData.m_DictParts.Values)
		{
			// The first match in dictionary order is returned; callers here only test whether it
			// is null.
			if (parts.model_id == model_id && parts.category == (int)category && !parts.IsEquip)
			{
				return parts;
			}
		}
		return null;
	}

	/// <summary>
	/// 商品を押した: 所持数に空きがあれば購入確認を開く.
	/// </summary>
	private void OnClickButtonListItem(FrameShopGoodsData goods)
	{
		if (goods == null)
		{
			return;
		}

		// 戦車の所持数が上限なら保管枠の拡張か整理へ.
		NumMax panzerNum = new NumMax(m_ServerData.PanzerCount + 1, m_ServerData.LimitPanzer);
		if (AppUtil.CheckNumOver(null, null, panzerNum, null, false, AppDialog.EDialogType.eYesNo))
		{
			return;
		}

		m_SelectGoods = goods;
		// Clearing m_BuyPanzer puts the dialog in the confirmation stage for
		// OnClickDialogButtonBuy.
		m_BuyPanzer = null;

		int model_id = goods.tank_item.model_id;
		UserParamData user = FrontMenu.GetUserParam();
		OpenDialogBuy().SetData(goods, (user != null) ? user.game_money : 0,
			FindFreeParts(model_id, ItemCategory.ePartsWeapon) != null,
			FindFreeParts(model_id, ItemCategory.ePartsArmor) != null,
			FindFreeParts(model_id, ItemCategory.ePartsDrive) != null);
		m_DialogBuy.Open();
	}

	/// <summary>
	/// 購入ダイアログ (初回に作って使い回す).
	/// </summary>
	private PanzerWindowFrameBuyDialog OpenDialogBuy()
	{
		if (m_DialogBuy == null)
		{
			FormationScene scene = SceneBase.Instance as FormationScene;
			GameObject obj = scene.CreateLinkPrefab("PanzerWindowFrameBuy");
			m_DialogBuy = obj.GetComponent<PanzerWindowFrameBuyDialog>();
			m_DialogBuy.DecideButtonFunction = OnClickDialogButtonBuy;
		}
		// A new dim background is made on every open, not only when the dialog is first created.
		m_DialogBuy.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), m_DialogBuy.transform.parent.gameObject);
		return m_DialogBuy;
	}

	/// <summary>
	/// 購入ダイアログのボタン (1: 決定, 0: キャンセル).
	/// 確認中なら決定で購入し、購入結果なら決定で買った戦車の詳細を開く.
	/// </summary>
	private void OnClickDialogButtonBuy(int result, int price)
	{
		if (result != 1)
		{
			// Cancelling at either stage means the next decide is treated as a confirmation.
			m_BuyPanzer = null;
			return;
		}

		// A stored panzer means the dialog is showing a result, so decide opens that panzer's
		// detail instead of buying again.
		if (m_BuyPanzer != null)
		{
			PanzerData panzer = m_BuyPanzer;
			// Cleared before opening, so a later decide is not taken as another result.
			m_BuyPanzer = null;
			m_CtrlParam.SetDetailPanzer(panzer, (int)PanzerDetailInfoController.EDispMode.eDetail);
			FormationScene scene = SceneBase.Instance as FormationScene;
			scene.OpenMenuAnimWait((int)FormationScene.EMenu.ePanzerDetail, m_CtrlParam, true, true);
			return;
		}

		// お金かパーツが足りない時の確認は閉じるだけ.
		int model_id = m_SelectGoods.tank_item.model_id;
		UserParamData user = FrontMenu.GetUserParam();
		// Money and parts are checked again against the price the dialog reports; if either falls
		// short, no request is sent.
		bool enable = (user != null && user.game_money >= price)
			&& FindFreeParts(model_id, ItemCategory.ePartsWeapon) != null
			&& FindFreeParts(model_id, ItemCategory.ePartsArmor) != null
			&& FindFreeParts(model_id, ItemCategory.ePartsDrive) != null;
		if (enable)
		{
			RequestBuyFrame(m_SelectGoods, price);
		}
	}

	#region 通信

	/// <summary>
	/// 通信: 戦車フレーム購入.
	/// </summary>
	private void RequestBuyFrame(FrameShopGoodsData goods, int price)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		// Input stays locked until ResponseBuyFrame unlocks it.
		scene.LockInput();

		// The price is kept so the response handler can deduct it.
		m_BuyPrice = price;
		RequestData_FormationBuyFrame data = new RequestData_FormationBuyFrame();
		data.tank_shop_id = goods.tank_shop_id;
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_BUY_FRAME, data, ResponseBuyFrame);
	}

	/// <summary>
	/// 応答: 戦車フレーム購入. 買った戦車にパーツを付けて登録し、所持金を減らして結果を出す.
	/// </summary>
	private void ResponseBuyFrame(HttpMsgPackRequest response)
	{
		FormationScene scene = SceneBase.Instance as FormationScene;
		// Unlocked first, so the failure returns below do not leave input locked.
		scene.UnLockInput();

		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_FormationBuyFrame data = response.GetResponseData<ResponseData_FormationBuyFrame>();
		if (data == null || !data.isSuccess || data.panzer == null)
		{
			return;
		}

		PanzerData panzer = data.panzer;
		panzer.Init();
		// Parts are looked up by the IDs the server set on the new panzer and marked as equipped
		// on it; an unknown ID leaves that slot null.
		panzer.parts_weapon = EquipParts(panzer.parts_id_weapon, panzer.tank_id);
		panzer.parts_armor = EquipParts(panzer.parts_id_armor, panzer.tank_id);
		panzer.parts_drive = EquipParts(panzer.parts_id_drive, panzer.tank_id);
		// Assigned by key, so an existing entry with the same tank ID is replaced.
		m_ServerData.m_DictPanzer[panzer.tank_id] = panzer;

		UserInfoController user = FrontMenu.GetUserParamController();
		if (user != null)
		{
			user.UseMoney(m_BuyPrice, true);
		}

		// Rebuilt after the parts are equipped, so the owned count and each item's part flags
		// reflect the purchase.
		CreateList();

		// Set after the rebuild, so the next decide on the dialog opens this panzer's detail.
		m_BuyPanzer = panzer;
		OpenDialogBuy().SetResultData(panzer);
		m_DialogBuy.Open();
	}

	/// <summary>
	/// 所持パーツを戦車に付けた印をつけて返す (無ければ null).
	/// </summary>
	private PanzerPartsData EquipParts(int parts_id, int tank_id)
	{
		PanzerPartsData parts = m_ServerData.GetPanzerParts(parts_id);
		if (parts != null)
		{
			parts.Equip(tank_id);
		}
		return parts;
	}

	#endregion
}
