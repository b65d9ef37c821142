/*
 * Runs a currency shop window. SetData opens it empty and then shows an age-check dialog, whose
 * result decides what is fetched. A passed check requests the shop list, runs a purchase restore,
 * and then fills the list from the stored products, items and currency. A failed check fetches
 * only the currency: SHOP mode shows it with an empty-list message, while the other modes close
 * and call the end callback. Clicking a row starts a purchase through AppSystem by product id, and
 * the purchase callback adds the bought amounts to the local currency totals.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

public class ShopListController : AppWindowBase, IWindowController
{
	/// <summary>
	/// SHOP shows the window without the popup frame and stays open when the age check fails.
	/// BATTLE and QUEST show the popup frame over a dim background and close on that path.
	/// </summary>
	public enum SHOP_MODE
	{
		SHOP = 0,
		BATTLE,
		QUEST,
	}

    [SerializeField]
    [DisplayName("ListItemAdapter")]
    private ListItemAdapter     m_Adapter           = null;

    [DisplayName("リストがない場合親オブジェクト")]
    [SerializeField]
    private GameObject          m_objNonData        = null;

    [DisplayName("リストがない場合テキスト")]
    [SerializeField]
    private UILabel             m_uiNonDataText     = null;

    [DisplayName("リストがない場合テキストシャドウ")]
    [SerializeField]
    private UILabel             m_uiNonDataShadowText = null;

    [SerializeField]
    [DisplayName("ポップアップウィンドウ用親オブジェクト")]
    private GameObject          m_objPopupParent    = null;

    private SHOP_MODE           m_ShopMode          = SHOP_MODE.SHOP;
    private System.Action       m_EndFunc           = null;

    private ShopVMoneyData      m_VMoney            = new ShopVMoneyData();
    private ShopStoneProduct[]  m_ProductList       = null;
    private ShopStoneItem[]     m_ItemList          = null;

    private AppDialog           m_DialogM1          = null;		// ショップ　ソウルコインについて
    private AppDialog           m_DialogM2          = null;		// ショップ　所持ビトリオを追加購入する
    private WebViewDialog       m_DialogWebView     = null;
    private ShopAgeDialog       m_AgeDialog         = null;
    private AppDialog           m_ErrorDialog       = null;
	/// <summary>
	/// Holds every product id of the last non-null product list and is passed with each purchase. A
	/// null list leaves the old ids in place.
	/// </summary>
	private string[]			m_ProductIds		= null;



    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    public void SetData(SHOP_MODE shopMode, System.Action func)
    {
        m_ShopMode = shopMode;
        m_EndFunc = func;

        // Without a popup parent, neither the background nor the popup flag is changed.
        if(m_objPopupParent != null)
        {
            if(m_ShopMode == SHOP_MODE.SHOP)
            {
                BackGround = null;

                m_PopupEnable = false;
                m_objPopupParent.SetActive(false);
            }
            else
            {
                // A half-transparent black background, parented to this window's parent.
                BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), transform.parent.gameObject);

                m_PopupEnable = true;
                m_objPopupParent.SetActive(true);
            }
        }

		// Clears the list and, because textEnable is false, hides the no-data message while the
		// age check runs.
		CallSetData(null, null, null, false);
        Open();
        CreateAgeDialog();
    }

    private void CallSetData(
        ShopVMoneyData vmoney, 
        ShopStoneProduct[] productList,
        ShopStoneItem[] itemList,
		bool textEnable = true)
    {
		// A null currency is replaced with a new object, so the later additions and formatted
		// totals need no null check.
		m_VMoney = vmoney != null ? vmoney : new ShopVMoneyData();
		m_ProductList = productList;
		m_ItemList = itemList;

		CreateList();

		if (productList != null)
		{
			m_ProductIds = new string[productList.Length];
			for (int n = 0; n < productList.Length; n++)
			{
				m_ProductIds[n] = productList[n].product_id;
			}
		}

		// A null or empty product list shows the no-data text only when textEnable is true.
		// Otherwise the message is hidden.
		if ((m_ProductList == null || m_ProductList.Length <= 0) && textEnable == true)
		{
			m_objNonData.SetActive(true);
			m_uiNonDataText.SafeText(TextData.GetText("Shop", 100900));
			m_uiNonDataShadowText.SafeText(TextData.GetText("Shop", 100900));
		}
		else
		{
			m_objNonData.SetActive(false);
		}
	}


    private void CreateList()
    {
        if(m_Adapter != null)
        {
			if (m_ProductList != null)
			{
				int max = m_ProductList.Length;
				ShopPriceListItem.Data[] values = new ShopPriceListItem.Data[max];

				for (int n = 0; n < max; n++)
				{
					values[n].productData = m_ProductList[n];
					// Pairs each product with the item whose shop_goods_id matches. A product
					// without a match gets null item data.
					values[n].itemData = SearchItemData(m_ProductList[n].shop_goods_id);
					values[n].onClickFunction = OnClickButtonListItem;
				}

				// リスト作成.
				m_Adapter.Create(values);
			}
			else
			{
				m_Adapter.Clear();
			}
        }
    }

    private ShopStoneItem SearchItemData(int goods_id)
    {
        // A linear scan that returns the first match, so when goods ids repeat, the earliest item
        // wins.
        foreach (ShopStoneItem item in m_ItemList)
        {
            if (item.shop_goods_id == goods_id) { return item; }
        }

        return null;
    }

    private void OnCheckAgeResult(int result)
    {
        // Result 1 means the age check passed and the full list is requested. Any other value only
        // refreshes the currency.
        if (result == 1)
        {
            // 年齢確認完了処理.
            RequestShopList();
        }
        else
        {
            // ショップ終了処理.
            RequestVMoney();
        }
    }


    public void CreateAgeDialog()
    {
        if (m_AgeDialog == null)
        {
            m_AgeDialog = new ShopAgeDialog();
        }

        m_AgeDialog.CreateAgeDialog(
			SceneBase.Instance, m_DialogM2, OnCheckAgeResult);
    }
    
    /// <summary>
    /// ダイアログ(Mサイズ、その他はからボタンあり)の作成と情報指定.
    /// 装備品無限装填ボタンを押した時等の音石購入からの遷移時に使うため、
    /// ここでZ値制御を行う.
    /// </summary>
	public AppDialog OpenDialogM1(AppDialog dialog, string title, string mess1, 
							string mess2 = "", string messNotice = "",
							string textButton = "", System.Action<int> func = null)
	{
        // g_PopupZCount stays raised only while the dialog is created and opened, and is lowered
        // again before returning.
        ++g_PopupZCount;
		if (dialog == null)
		{
			Camera cam = SceneBase.Instance.UICamera();
			// A new dialog is OK-only and parented to the UI camera's Panel child, or to nothing
			// when there is no camera. Callers store the returned dialog so it can be reused on
			// the next open.
			dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM, 
				AppDialog.EDialogType.eOk,
				"DialogWindowYesNo",
				cam != null ? cam.transform.Find("Panel") : null);
		}

		dialog.SetDataNotice(title, mess1, mess2, messNotice);
		dialog.SetButtonText(textButton);
		dialog.ButtonFunction = func;
		dialog.Open();
        --g_PopupZCount;

        return dialog;
	}

    /// <summary>
    /// ダイアログ(Mサイズ)の作成と情報指定.
    /// ここでZ値制御を行わない.
    /// </summary>
    public AppDialog OpenDialogM2(AppDialog dialog, string title, string mess1, 
                            string mess2 = "", string messNotice = "",
                            System.Action<int> func = null)
	{
		if (dialog == null)
		{
			Camera cam = SceneBase.Instance.UICamera();
			dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM, 
				AppDialog.EDialogType.eYesNo,
				"DialogWindowYesNo",
				cam != null ? cam.transform.Find("Panel") : null);
		}

		dialog.SetDataNotice(title, mess1, mess2, messNotice);
		dialog.ButtonFunction = func;
		dialog.Open();

		return dialog;
	}

	private void OnClickButtonListItem(int id)
	{
		// id is an index into m_ProductList, and indexes at or past its length are ignored.
		if (m_ProductList.Length <= id)
        {
			return;
        }

		CMNDebug.Log("Select Item = "+id + ": productId = " + m_ProductList[id].product_id);
		AppSystem appSystem = AppSystem.Instance;
		// A false return means the purchase did not start. An OK-only error dialog is then shown
		// and kept for reuse.
		if (appSystem.PurchaseBuy(m_ProductList[id].product_id, m_ProductIds, OnPurchaseBuy) == false)
		{
			m_ErrorDialog = OpenDialogM1(m_ErrorDialog,
				TextData.GetText("Shop", 100930),
				TextData.GetText("Shop", 100940), string.Empty, string.Empty,
				TextData.GetText("System", 10101));
		}
	}

	private void OnPurchaseBuy(int num_charge, int num_free)
    {
		// Any purchase error dialog still showing is closed before the new amounts are added.
		if (m_ErrorDialog != null && m_ErrorDialog.gameObject.activeInHierarchy == true)
        {
			m_ErrorDialog.Close(false);
        }

		// Paid and free amounts are added separately. For example, 100 paid and 10 free added to
		// totals of 50 and 0 give 150 and 10.
		m_VMoney.vmoney_charge += num_charge;
		m_VMoney.vmoney_free += num_free;
	}

	public void OnClickButtonASCT()
    {
        ++g_PopupZCount;

        // The web view prefab is loaded and instantiated under the parent only once, on this
        // window's layer. Later clicks reuse it.
        if (m_DialogWebView == null)
        {
            string path = "Prefabs/Common/CmnWebInfo";
			GameObject wkObj = CMNResources.Load(path) as GameObject;
            if (wkObj != null)
            {
                GameObject obj = CMNUtil.InstantiatePrefub(wkObj, "WebViewDialog", transform.parent);
                if (obj != null)
                {
					obj.SetLayer(transform.gameObject.layer);
					m_DialogWebView = obj.GetComponent<WebViewDialog>();
                }
            }
        }

        if(m_DialogWebView != null)
        {
			m_DialogWebView.SetData(HttpMsgPackRequest.GetResourceUrl("resource/sctl/"), TextData.GetText("Shop", 100690), null);
            // A new background is created on every open.
            m_DialogWebView.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), null);
            m_DialogWebView.Open();
        }

        --g_PopupZCount;
    }

    public void OnClickButtonSoulInfo()
    {
        // The second message shows the paid and free totals formatted into the text template.
        m_DialogM1 = m_DialogM1 = OpenDialogM1(m_DialogM1,
                 TextData.GetText("Shop", 100500),
                 TextData.GetText("Shop", 100510),
                 CMNUtil.StrFormat(TextData.GetText("Shop", 100520), m_VMoney.vmoney_charge.ToString(), m_VMoney.vmoney_free.ToString()),
                 TextData.GetText("Shop", 100530),
				 TextData.GetText("System", 10101));
    }

    public void OnClickClose()
    {
        // The window closes before the end callback runs.
        Close(false);
        if (m_EndFunc != null)
        {
            m_EndFunc();
        }
    }



    private void RequestShopList()
    {
        RequestData_ShopList request = new RequestData_ShopList();

        // The platform field is always sent as android.
        request.platform = "android";

        HttpRequestManager.Request(HttpRequestDefine.SHOP_LIST, request, ResponseShopList);
    }

    private void ResponseShopList(HttpMsgPackRequest response)
    {
        if(response.isSuccess == true)
        {
            ResponseData_ShopList responseData = response.GetResponseData<ResponseData_ShopList>();

            // データ取得.
            m_VMoney = responseData.vmoney_data;
            m_ProductList = responseData.productList;
            m_ItemList = responseData.itemList;

            // 音石購入処理リカバリー.
            AppSystem appSystem = AppSystem.Instance;
            // Error response dialogs are switched off while the restore runs and switched back on
            // in RestoreOK.
            appSystem.IsErrorResponseDialog = false;
			appSystem.Restore(RestoreOK);
		}
    }

    private void RestoreOK(bool success)
    {
        AppSystem appSystem = AppSystem.Instance;
        appSystem.IsErrorResponseDialog = true;
        // Either result rebuilds the list from the stored data with the no-data text enabled.
        if (success == true)
        {
			CallSetData(m_VMoney, m_ProductList, m_ItemList, true);
		}
		else
        {
			CallSetData(m_VMoney, m_ProductList, m_ItemList, true);
		}
    }



    private void RequestVMoney()
    {
        // Uses the same endpoint as the full list but sends no request body. Only the currency is
        // read from its response.
        HttpRequestManager.Request(HttpRequestDefine.SHOP_LIST, null, ResponseVMoney);
    }

    private void ResponseVMoney(HttpMsgPackRequest response)
    {
        if (response.isSuccess == true)
        {
            ResponseData_ShopList responseData = response.GetResponseData<ResponseData_ShopList>();

            // データ取得.
            if (m_ShopMode == SHOP_MODE.SHOP)
            {
                // In SHOP mode only the currency is shown. The product list is cleared, which
                // brings up the no-data message.
                CallSetData(responseData.vmoney_data, null, null, true);
                return;
            }

            // Modes other than SHOP close the window and then call the end callback.
            Close(false);
            if (m_EndFunc != null)
            {
                m_EndFunc();
            }
        }
    }


}
