/*
 * Runs the continue-or-quit choice after a defeat. Open compares the player's currency with the
 * continue price and shows the matching panel, along with counts of drop items by rarity. Yes
 * either continues the battle or opens a currency shop, which reopens this dialog when it ends. No
 * closes this dialog, opens a confirmation dialog, and then either ends the battle or reopens this
 * dialog.
 */
using UnityEngine;
using System.Collections;
using DrariLia;
using Battle;

public class BattleContinueDialogController : WindowBase, IWindowController
{
	[SerializeField, DisplayName("表示オブジェクト"), BeginGroup("コンティニュー可能時")]
	private GameObject m_AllowContinueObj;
	[SerializeField, DisplayName("消費戦車魂数ラベル")]
	private UILabel m_AllowUseVMoneyLabel;
	[SerializeField, DisplayName("所持戦車魂数ラベル"), EndGroup]
	private UILabel m_AllowHasVMoneyLabel;
	[SerializeField, DisplayName("表示オブジェクト"), BeginGroup("コンティニュー不可時")]
	private GameObject m_DenyContinueObj;
	[SerializeField, DisplayName("消費戦車魂数ラベル")]
	private UILabel m_DenyUseVMoneyLabel;
	[SerializeField, DisplayName("所持戦車魂数ラベル"), EndGroup]
	private UILabel m_DenyHasVMoneyLabel;

	[SerializeField, DisplayName("ドロップアイテムラベルA"), BeginGroup("ドロップアイテム")]
	private UILabel m_LabelItemNumA;
	[SerializeField, DisplayName("ドロップアイテムラベルB")]
	private UILabel m_LabelItemNumB;
	[SerializeField, DisplayName("ドロップアイテムラベルC"), EndGroup]
	private UILabel m_LabelItemNumC;

	private BattleContinueCancelDialogController m_CancelDialog;
	private ShopListController m_ShopCtrlList;
	private bool m_EnableContinue;
	private bool m_Clicked = false;

	protected System.Action CloseFunction{
		set{ m_CloseFunction = value; }
	}

	public override void Awake()
	{
		base.Awake();
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public override void Open()
	{
		int currentMoney = BattleData.virtualMoney;
		int requiredMoney = BattleData.continuePrice;
		// Equal amounts allow continuing: holding 5 when the price is 5 shows the allow panel.
		m_EnableContinue = (currentMoney >= requiredMoney);
		if(m_EnableContinue){
			m_AllowContinueObj.SafeActive(true);
			m_AllowHasVMoneyLabel.SafeText(currentMoney.ToString());
			m_AllowUseVMoneyLabel.SafeText(requiredMoney.ToString());
			m_DenyContinueObj.SafeActive(false);
		} else {
			m_DenyContinueObj.SafeActive(true);
			m_DenyHasVMoneyLabel.SafeText(currentMoney.ToString());
			m_DenyUseVMoneyLabel.SafeText(requiredMoney.ToString());
			m_AllowContinueObj.SafeActive(false);
		}

		int boxNumA = 0;
		int boxNumB = 0;
		int boxNumC = 0;
		foreach(BattleDropItemData data in BattleData.getDropItems){
			switch(data.rarity){
			case 3:
				boxNumA++;
				break;
			case 2:
				boxNumB++;
				break;
			default:
				boxNumC++;
				break;
			}
		}
		m_LabelItemNumA.SafeText(boxNumA.ToString());
		m_LabelItemNumB.SafeText(boxNumB.ToString());
		m_LabelItemNumC.SafeText(boxNumC.ToString());
		// Reopening resets the click guard. Every exit path that comes back here goes through
		// Open.
		m_Clicked = false;

		base.Open();
	}

	public void OnClickButtonYes()
	{
		// Drops further clicks until the next Open, so a double tap cannot continue twice or open
		// two shops.
		if (m_Clicked) { return; }
		m_Clicked = true;
		if (m_EnableContinue) {
			Close ();
			var scene = DrariLia.SceneBase.Instance as BattleScene;
			scene.NotifyContinue ();
		} else {
			//魂買い
			Close ();
			CreateShopList ();
		}
	}

	public WindowBase CreateShopList()
	{
		// The shop is created once and reused on later purchases.
		if (null == m_ShopCtrlList) {
			var scene = DrariLia.SceneBase.Instance as AppScene;
			var go	  = scene.CreateLinkPrefab ("CmnShopPanzerSoul");
			m_ShopCtrlList = go.GetComponent<ShopListController>();
		}

		if (null != m_ShopCtrlList) {
			m_ShopCtrlList.SetData (ShopListController.SHOP_MODE.BATTLE, ShopListEnd);
			m_ShopCtrlList.Open ();
		}

		return m_ShopCtrlList;
	}

	public void ShopListEnd(){
		UserInfoController userInfo = FrontMenu.GetUserParamController ();
		if (null != userInfo && null != userInfo.UserParam) {
			// Copies the refreshed balance into BattleData before Open runs, so the affordability
			// check sees new purchases.
			BattleData.virtualMoney = userInfo.UserParam.real_money;
		}
			
		Open ();
	}

	public void OnClickButtonNo()
	{
		if (m_Clicked) { return; }
		m_Clicked = true;
		// The coroutine runs on the scene object rather than on this window, so it does not depend
		// on this window's own active state.
		DrariLia.SceneBase.Instance.StartCoroutine(CloseAndConfirm());
	}

	private IEnumerator CloseAndConfirm()
	{

		{
			Close();
			// Waits for the close to finish so the two dialogs do not overlap on screen.
			while(IsClosing){
				yield return 0;
			}
		}

		DrariLia.CMNBehaviour<BattleManager>.Instance.PlayVoice(10317, BattleCharaVoiceList.EVoicePriority.ePhase, false);

		if(null == m_CancelDialog){
			AppScene scene = DrariLia.SceneBase.Instance as AppScene;
			GameObject go = scene.CreateLinkPrefab("BattleContinueCancel");
			m_CancelDialog = go.GetComponent<BattleContinueCancelDialogController>();
		}

		if(null != m_CancelDialog){
			m_CancelDialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.7f));
			m_CancelDialog.Open();
		}

		while(m_CancelDialog.IsOpen || m_CancelDialog.IsClosing){
			yield return 0;
		}

		// Defaults to leaving the battle when no confirmation dialog could be created.
		bool battleExit = true;
		if(null != m_CancelDialog){
			battleExit = m_CancelDialog.clickButtonYes;
		}

		if(battleExit){
			BattleScene scene = DrariLia.SceneBase.Instance as BattleScene;
			scene.NotifyContinueCancel();
		} else {
			Open();
		}
	}

}
