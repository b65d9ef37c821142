/*
 * Runs the app-wide singleton. Awake destroys any duplicate; the surviving instance builds its own
 * camera and panel, moves the loading display and fade sprite under it, creates the system dialog,
 * and registers itself as the HTTP error handler, which OnDestroy undoes. Fades are counted-frame
 * alpha ramps on one sprite, and AppScene polls them through the static IsFading flag. Purchases
 * go through the store and are then verified by the server. Each receipt is saved before
 * verification and removed only on success, so Restore can send again whatever was left
 * unverified, together with store purchases that were never consumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DrariLia;
using LantaTec;
using Billing;

/// <summary>
/// アプリ全体のシステム.
/// 最初のシーンで一度だけプレハブ "Prefabs/Common/AppSystem" から作られ、シーンをまたいで残る.
/// 画面のフェード、ロード中表示、通信エラーのシステムダイアログ、ストアでの課金を受け持つ.
/// 自分の子に "Camera"（その下に "Panel"）を持ち、シーンをまたぐ表示（フェード、ロード中、システムダイアログ）はその下に置く.
/// </summary>
public class AppSystem : CMNBehaviour<AppSystem>
{
	#region Field

	/// <summary>
	/// プレハブのパス.
	/// </summary>
	public const string PREFAB_PATH = "Prefabs/Common/AppSystem";

	/// <summary>
	/// システムダイアログのプレハブのパス.
	/// </summary>
	public const string DIALOG_PREFAB_PATH = "Prefabs/Common/AppSystemDialog";

	/// <summary>
	/// フェードにかけるフレーム数.
	/// </summary>
	public const int FADE_FRAMES = 10;

	/// <summary>
	/// 購入の検証に送るストアの種類（Android: "gp"）.
	/// </summary>
	private const string STORE_PLATFORM = "gp";

	/// <summary>
	/// 購入の検証に送るファミリー共有コード（不要: -1）.
	/// </summary>
	private const int FAMILY_SHARE_NONE = -1;

	/// <summary>
	/// Re-parented under the system panel in Awake and hidden until ShowLoading.
	/// </summary>
	[SerializeField, DisplayName("ロード中表示")]
	GameObject m_ObjLoading = null;

	/// <summary>
	/// Full-screen cover whose alpha is ramped by yieldFade. It starts black and transparent.
	/// </summary>
	[SerializeField, DisplayName("フェード")]
	UISprite m_FadeSprite = null;

	/// <summary>
	/// フェード中か.
	/// </summary>
	private static bool s_IsFading = false;

	/// <summary>
	/// The fade that is running now, so that StartFade can stop it before starting a new one.
	/// </summary>
	private Coroutine m_FadeCoroutine = null;
	private Transform m_Panel = null;
	private AppSystemDialog m_SystemDialog = null;
	/// <summary>
	/// Defaults to true, so request failures open the system dialog unless a caller turns this off.
	/// </summary>
	private bool m_IsErrorResponseDialog = true;
	private bool m_IsErrorRetry = false;

	// 課金
	private bool m_StoreReady = false;
	/// <summary>
	/// Guards PurchaseBuy so that only one purchase is verified at a time. It is cleared by
	/// yieldPurchase or by ResetRequest.
	/// </summary>
	private bool m_Purchasing = false;
	private Coroutine m_PurchaseCoroutine = null;

	#endregion

	#region Property

	/// <summary>
	/// 作られているか.
	/// </summary>
	public static bool IsExist
	{
		get { return instance != null; }
	}

	/// <summary>
	/// フェード中か. StartFade から FADE_FRAMES フレームの間 true.
	/// </summary>
	public static bool IsFading
	{
		get { return s_IsFading; }
	}

	/// <summary>
	/// 通信エラーのシステムダイアログ.
	/// </summary>
	public AppSystemDialog SystemDialog
	{
		get { return m_SystemDialog; }
	}

	/// <summary>
	/// 通信に失敗した時にシステムダイアログを出すか.
	/// false の間は失敗した応答をそのまま呼び出し元のコールバックへ返す.
	/// </summary>
	public bool IsErrorResponseDialog
	{
		get { return m_IsErrorResponseDialog; }
		set { m_IsErrorResponseDialog = value; }
	}

	/// <summary>
	/// 通信エラーのダイアログで再試行（タイトル経由）を選べるか.
	/// </summary>
	public bool IsErrorRetry
	{
		get { return m_IsErrorRetry; }
		set { m_IsErrorRetry = value; }
	}

	#endregion

	#region Method

	/// <summary>
	/// 取得（無ければプレハブから作る）.
	/// </summary>
	public static AppSystem Load()
	{
		return LoadInstance("AppSystem", PREFAB_PATH);
	}

	protected override void Awake()
	{
		base.Awake();
		// Instances created after the first one destroy themselves here, before they touch the UI
		// or register any handler.
		if (instance != this)
		{
			Destroy(gameObject);
			return;
		}

		m_Panel = CreatePanel();

		// The loading display and fade sprite must be moved under the panel before the dialog is
		// created, so that all three share the system camera.
		m_ObjLoading.transform.parent = m_Panel;
		m_ObjLoading.SetActive(false);

		m_FadeSprite.transform.parent = m_Panel;
		m_FadeSprite.color = Color.black;
		m_FadeSprite.alpha = 0.0f;
		m_FadeSprite.gameObject.SetActive(false);

		CreateSystemDialog();

		// From here on, failed requests are routed to OnRequestError.
		HttpRequestManager.ErrorFunction = OnRequestError;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			// Only the registered instance clears the shared state. A destroyed duplicate leaves
			// the fade flag and error handler alone.
			instance = null;
			s_IsFading = false;
			HttpRequestManager.ErrorFunction = null;
		}
	}

	/// <summary>
	/// "Camera" とその下の "Panel" を作る（プレハブにあればそれを使う）.
	/// </summary>
	private Transform CreatePanel()
	{
		Transform cam = transform.Find("Camera");
		if (cam == null)
		{
			cam = new GameObject("Camera", typeof(Camera)).transform;
			cam.parent = transform;
		}
		Transform panel = cam.Find("Panel");
		if (panel == null)
		{
			panel = new GameObject("Panel", typeof(UIPanel)).transform;
			panel.parent = cam;
		}
		return panel;
	}

	/// <summary>
	/// システムダイアログを作る（閉じた状態）.
	/// 左右のボタンは、リンクプレハブが作ったボタンを渡すのと同じく ReceiveLinkPrefab で渡す（0: 左, 1: 右）.
	/// </summary>
	private void CreateSystemDialog()
	{
		// If the dialog prefab cannot be instantiated, m_SystemDialog stays null. OpenDialog then
		// returns null and errors are not shown in a dialog.
		GameObject obj = CMNUtil.InstantiatePrefub(DIALOG_PREFAB_PATH, "SystemDialog", m_Panel);
		if (obj == null)
		{
			return;
		}
		m_SystemDialog = obj.GetComponent<AppSystemDialog>();
		AddDialogButton("ButtonLeft", 0, new Vector3(-150.0f, -120.0f, 0.0f), m_SystemDialog.OnLeftButton);
		AddDialogButton("ButtonRight", 1, new Vector3(150.0f, -120.0f, 0.0f), m_SystemDialog.OnRightButton);
		// Deactivated only after both buttons are attached, so the dialog starts closed.
		obj.SetActive(false);
	}

	private void AddDialogButton(string name, int number, Vector3 position, EventDelegate.Callback onClick)
	{
		GameObject button = new GameObject(name, typeof(UIButton));
		button.transform.parent = m_SystemDialog.transform;
		button.transform.localPosition = position;
		GameObject label = new GameObject("Label", typeof(UILabel));
		label.transform.parent = button.transform;
		// The click is wired to the dialog's handler before the button is passed to the dialog,
		// which receives it as a linked-prefab object.
		EventDelegate.Add(button.GetComponent<UIButton>().onClick, new EventDelegate(onClick));

		LinkPrefab.SendParam param = new LinkPrefab.SendParam();
		param.gmo = button;
		param.number = number;
		m_SystemDialog.ReceiveLinkPrefab(param);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// フェードを始める. 途中のフェードは今の濃さから引き継ぐ.
	/// </summary>
	/// <param name="isFadeOut">true: 暗くする, false: 明るくする.</param>
	public void StartFade(bool isFadeOut)
	{
		if (m_FadeCoroutine != null)
		{
			// A fade in progress is dropped without finishing. The new fade starts from whatever
			// alpha the sprite has at that moment.
			StopCoroutine(m_FadeCoroutine);
		}
		s_IsFading = true;
		m_FadeCoroutine = StartCoroutine(yieldFade(isFadeOut));
	}

	private IEnumerator yieldFade(bool isFadeOut)
	{
		m_FadeSprite.gameObject.SetActive(true);
		// Example: a fade-out started at alpha 0.3 moves by 0.07 per frame, giving 0.37 after the
		// first frame and exactly 1.0 after frame 10.
		float from = m_FadeSprite.alpha;
		float to = isFadeOut ? 1.0f : 0.0f;
		for (int i = 1; i <= FADE_FRAMES; i++)
		{
			// Yields before each step, so the first alpha change appears one frame after
			// StartFade.
			yield return null;
			m_FadeSprite.alpha = from + (to - from) * i / FADE_FRAMES;
		}
		// 暗くした後は覆ったまま残す.
		if (!isFadeOut)
		{
			m_FadeSprite.gameObject.SetActive(false);
		}
		m_FadeCoroutine = null;
		s_IsFading = false;
	}

	//----------------------------------------------------------------
	/// <summary>
	/// ロード中表示を出す.
	/// </summary>
	/// <param name="isAnim">表示のアニメーションを再生するか.</param>
	public void ShowLoading(bool isAnim)
	{
		m_ObjLoading.SetActive(true);
		Animation anim = m_ObjLoading.GetComponent<Animation>();
		// The animation is optional. Without an Animation component, the display is simply shown.
		if (isAnim && anim != null)
		{
			anim.Play();
		}
	}

	/// <summary>
	/// ロード中表示を消す.
	/// </summary>
	public void HideLoading()
	{
		HideLoading(false);
	}

	/// <summary>
	/// ロード中表示を消す.
	/// </summary>
	/// <param name="isAnim">アニメーションを止めてから消すか.</param>
	public void HideLoading(bool isAnim)
	{
		Animation anim = m_ObjLoading.GetComponent<Animation>();
		if (isAnim && anim != null)
		{
			anim.Stop();
		}
		m_ObjLoading.SetActive(false);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// システムダイアログを背景付きで開く.
	/// </summary>
	public AppSystemDialog OpenDialog()
	{
		if (m_SystemDialog == null)
		{
			return null;
		}
		// The half-transparent black background is created once, under the system panel, and
		// reused for every later dialog.
		if (m_SystemDialog.BackGround == null)
		{
			m_SystemDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), m_Panel.gameObject);
		}
		m_SystemDialog.Open();
		return m_SystemDialog;
	}

	/// <summary>
	/// 通信に失敗した時（HttpRequestManager.ErrorFunction）.
	/// システムダイアログを出す時はコールバックをダイアログに任せて true を返す.
	/// </summary>
	private bool OnRequestError(HttpMsgPackRequest request, Action<HttpMsgPackRequest> callback)
	{
		if (!m_IsErrorResponseDialog)
		{
			// Returning false tells the caller that no dialog took the request, so the failure
			// goes back to the request's own callback.
			return false;
		}
		AppSystemDialog dialog = OpenDialog();
		if (dialog == null)
		{
			return false;
		}
		// The dialog receives the request and callback and decides when to run the callback.
		dialog.SetData(request, callback);
		return true;
	}

	/// <summary>
	/// 通信をすべて終わらせる（コールバックは呼ばない）. ロード中表示と途中の購入も終わらせる.
	/// </summary>
	public void ResetRequest()
	{
		HttpRequestManager.ResetRequest();
		if (m_PurchaseCoroutine != null)
		{
			// Stopping here leaves the receipt saved, so a later Restore can still verify that
			// purchase.
			StopCoroutine(m_PurchaseCoroutine);
			m_PurchaseCoroutine = null;
		}
		m_Purchasing = false;
		HideLoading(false);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// ストアにつなぐ（売る商品を知らせる）.
	/// </summary>
	/// <param name="productIds">ストアの商品ID.</param>
	/// <param name="callback">つながったか（商品が買えるか）を渡す.</param>
	public void Begin(string[] productIds, Action<bool> callback)
	{
		// The store is considered ready only when Connect reports success. A failed connect leaves
		// m_StoreReady false, and PurchaseBuy then refuses.
		m_StoreReady = Store.Connect(productIds);
		CMNDebug.Log("AppSystem.Begin: store " + (m_StoreReady ? "ready" : "not ready"));
		if (callback != null)
		{
			callback(m_StoreReady);
		}
	}

	/// <summary>
	/// 商品を買う. 支払われた購入はサーバーで検証し、増えた有償・無償ストーンの数をコールバックに渡す.
	/// 支払われなかった（キャンセルされた）購入は何も起こさない.
	/// </summary>
	/// <returns>購入を始められなかったら false（ストアにつながらない、商品が無い、購入中）.</returns>
	/// <param name="productId">買う商品のストアの商品ID.</param>
	/// <param name="productIds">ショップに並んでいる商品のID（ストアにつないでいなければこれでつなぐ）.</param>
	/// <param name="onPurchaseBuy">検証が済んだら（有償ストーン, 無償ストーン）の増えた数を渡す.</param>
	public bool PurchaseBuy(string productId, string[] productIds, Action<int, int> onPurchaseBuy)
	{
		// A second purchase started while one is still being verified is refused immediately.
		if (m_Purchasing || string.IsNullOrEmpty(productId))
		{
			return false;
		}
		// Reconnects with the shop's product list when the store is not ready or does not know the
		// requested product.
		if (!m_StoreReady || !Store.HasProduct(productId))
		{
			Begin(productIds, null);
		}
		if (!m_StoreReady)
		{
			return false;
		}

		Receipt receipt;
		PurchaseResult result = Store.Purchase(productId, out receipt);
		CMNDebug.Log("AppSystem.PurchaseBuy: " + productId + " " + result);
		if (result == PurchaseResult.Failed)
		{
			return false;
		}
		// A cancelled purchase counts as started but does nothing: no receipt is saved and the
		// callback is never called.
		if (result == PurchaseResult.Cancelled)
		{
			return true;
		}

		// 検証が済むまで失わないようにレシートを残す.
		SavePurchase(receipt, true);
		// Set only after the receipt has been saved, so any purchase that is in flight already has
		// a saved copy.
		m_Purchasing = true;
		m_PurchaseCoroutine = StartCoroutine(yieldPurchase(receipt, onPurchaseBuy));
		return true;
	}

	private IEnumerator yieldPurchase(Receipt receipt, Action<int, int> onPurchaseBuy)
	{
		ShopVMoneyData before = null;
		// Takes a snapshot of the stone balance before verification. The gain is measured as the
		// difference against a second snapshot taken after verification.
		yield return StartCoroutine(yieldRequestVMoney(delegate(ShopVMoneyData data) { before = data; }));

		bool verified = false;
		yield return StartCoroutine(yieldVerify(receipt, delegate(bool success) { verified = success; }));

		ShopVMoneyData after = null;
		if (verified)
		{
			yield return StartCoroutine(yieldRequestVMoney(delegate(ShopVMoneyData data) { after = data; }));
		}

		m_Purchasing = false;
		m_PurchaseCoroutine = null;
		if (verified && onPurchaseBuy != null)
		{
			// Example: a paid balance of 100 before and 160 after reports 60. If either snapshot
			// failed, both counts are reported as 0.
			int charge = (before != null && after != null) ? after.vmoney_charge - before.vmoney_charge : 0;
			int free = (before != null && after != null) ? after.vmoney_free - before.vmoney_free : 0;
			onPurchaseBuy(charge, free);
		}
	}

	/// <summary>
	/// 検証の済んでいない購入（保存したレシートとストアに残る購入）をサーバーに送り直す.
	/// </summary>
	/// <param name="restoreOK">すべて検証できたか（送るものが無ければ true）を渡す.</param>
	public void Restore(Action<bool> restoreOK)
	{
		List<Receipt> pending = new List<Receipt>();
		// Saved receipts are listed first. A store purchase with the same order id is skipped, so
		// each order is verified only once.
		foreach (OrderReceipt order in GetPurchaseData().restore.Values)
		{
			Receipt receipt = new Receipt();
			receipt.productId = order.productId;
			receipt.orderId = order.orderId;
			receipt.receipt = order.receipt;
			receipt.signature = order.signature;
			pending.Add(receipt);
		}
		foreach (Receipt receipt in Store.GetUnconsumed())
		{
			if (!pending.Exists(delegate(Receipt r) { return r.orderId == receipt.orderId; }))
			{
				pending.Add(receipt);
			}
		}

		// Nothing to verify counts as success, and the callback runs at once.
		if (pending.Count == 0)
		{
			if (restoreOK != null)
			{
				restoreOK(true);
			}
			return;
		}
		StartCoroutine(yieldRestore(pending, restoreOK));
	}

	private IEnumerator yieldRestore(List<Receipt> pending, Action<bool> restoreOK)
	{
		bool success = true;
		// Receipts are verified one after another. A failure makes the overall result false, but
		// the remaining receipts are still sent.
		foreach (Receipt receipt in pending)
		{
			bool verified = false;
			yield return StartCoroutine(yieldVerify(receipt, delegate(bool result) { verified = result; }));
			success &= verified;
		}
		if (restoreOK != null)
		{
			restoreOK(success);
		}
	}

	/// <summary>
	/// 購入をサーバーで検証する. 検証できたらレシートを消し、ストアの購入を使用済みにする.
	/// </summary>
	private IEnumerator yieldVerify(Receipt receipt, Action<bool> callback)
	{
		RequestData_BuyStone request = new RequestData_BuyStone();
		request.platform = STORE_PLATFORM;
		request.productId = receipt.productId;
		request.orderId = receipt.orderId;
		request.receipt = receipt.receipt;
		request.signature = receipt.signature;
		request.familyShareCode = FAMILY_SHARE_NONE;

		bool done = false;
		bool success = false;
		HttpRequestManager.Request(HttpRequestDefine.SHOP_BUY_STONE, request, delegate(HttpMsgPackRequest response)
		{
			if (response.isSuccess)
			{
				ResponseData_BuyStone data = response.GetResponseData<ResponseData_BuyStone>();
				// Success needs both a successful transport and a success flag in the response
				// body.
				success = data != null && data.isSuccess;
			}
			// Set on both success and failure, so the loop below ends once the request has
			// answered either way.
			done = true;
		});
		while (!done)
		{
			yield return null;
		}

		if (success)
		{
			// The saved receipt is removed and the store purchase consumed only after the server
			// has accepted it. On failure both remain for Restore.
			SavePurchase(receipt, false);
			Store.Consume(receipt.orderId);
		}
		callback(success);
	}

	/// <summary>
	/// ストーンの所持数を取得する（取れなければ null）.
	/// </summary>
	private IEnumerator yieldRequestVMoney(Action<ShopVMoneyData> callback)
	{
		RequestData_ShopList request = new RequestData_ShopList();
		request.platform = AppUtil.GetPlatform();

		bool done = false;
		ShopVMoneyData vmoney = null;
		HttpRequestManager.Request(HttpRequestDefine.SHOP_LIST, request, delegate(HttpMsgPackRequest response)
		{
			if (response.isSuccess)
			{
				ResponseData_ShopList data = response.GetResponseData<ResponseData_ShopList>();
				if (data != null && data.isSuccess)
				{
					vmoney = data.vmoney_data;
				}
			}
			done = true;
		});
		while (!done)
		{
			yield return null;
		}
		// Passes null when the request or its response failed. yieldPurchase treats that as an
		// unknown balance.
		callback(vmoney);
	}

	/// <summary>
	/// 検証を待つレシート（セーブデータ）.
	/// </summary>
	private static SDPurchase GetPurchaseData()
	{
		// The save data is loaded on first use, so purchase code may run before anything else has
		// loaded it.
		if (!SaveDataAccessor<SDPurchase>.IsLoaded)
		{
			SaveDataAccessor<SDPurchase>.Load();
		}
		return SaveDataAccessor<SDPurchase>.Data;
	}

	/// <summary>
	/// 検証を待つレシートを保存する（add: false なら消す）.
	/// </summary>
	private static void SavePurchase(Receipt receipt, bool add)
	{
		SDPurchase data = GetPurchaseData();
		if (add)
		{
			// Keyed by order id, so saving the same order again overwrites the entry instead of
			// duplicating it.
			data.restore[receipt.orderId] = new OrderReceipt(receipt.productId, receipt.orderId, receipt.receipt, receipt.signature);
		}
		else
		{
			data.restore.Remove(receipt.orderId);
		}
		// The save is written after every change, so a saved or removed receipt is on disk before
		// verification continues.
		SaveDataAccessor<SDPurchase>.Save();
	}

	#endregion
}
