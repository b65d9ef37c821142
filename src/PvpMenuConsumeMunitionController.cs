/*
 * Shows up to three PvP entry options, each with a munition cost, and on a button press checks the
 * player's stamina against the chosen cost before moving on. SetData stores the cost array and the
 * recovery price, and each button handler saves its index in m_No and runs CheckStamina.
 * CheckStamina either passes the matching stage number to the scene and opens the mission menu, or
 * opens one of three dialogs: a notice, a recovery offer, or a purchase offer that leads to the
 * shop. Closing the shop reruns the check with the saved m_No, and a confirmed recovery sends a
 * request through the scene while input is locked. The single-button dialog and the yes/no dialog
 * are each created on first use and reused.
 */
using DrariLia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

public class PvpMenuConsumeMunitionController : AppWindowBase, IWindowController
{
	[BeginGroup("消費弾薬１")]
	[SerializeField, DisplayName("消費弾薬親１")] private GameObject m_objStone1Parent;
	[SerializeField, DisplayName("消費弾薬テキスト１")] private UILabel m_uiStone1Text;
	[SerializeField, DisplayName("消費弾薬数１")] private UILabel m_uiStone1Num;
	[SerializeField, DisplayName("獲得段位ポイントテキスト１"), EndGroup] private UILabel m_uiStone1PointText;
	[BeginGroup("消費弾薬２")]
	[SerializeField, DisplayName("消費弾薬親２")] private GameObject m_objStone2Parent;
	[SerializeField, DisplayName("消費弾薬テキスト２")] private UILabel m_uiStone2Text;
	[SerializeField, DisplayName("消費弾薬数２")] private UILabel m_uiStone2Num;
	[SerializeField, DisplayName("獲得段位ポイントテキスト２"), EndGroup] private UILabel m_uiStone2PointText;
	[BeginGroup("消費弾薬３")]
	[SerializeField, DisplayName("消費弾薬親３")] private GameObject m_objStone3Parent;
	[SerializeField, DisplayName("消費弾薬テキスト３")] private UILabel m_uiStone3Text;
	[SerializeField, DisplayName("消費弾薬数３")] private UILabel m_uiStone3Num;
	[SerializeField, DisplayName("獲得段位ポイントテキスト３"), EndGroup] private UILabel m_uiStone3PointText;

	// 消費弾薬数
	private int[] m_StaminaNums;
	/// <summary>
	/// Price shown in the stamina dialogs and compared against the user's real_money to choose
	/// between the recovery offer and the purchase offer.
	/// </summary>
	private int m_StaminaVmoney;
	// 次のクエスト（No）
	private int m_No;
	// ショップリスト
	private ShopListController m_ShopCtrlList;
	// ダイアログ
	private AppDialog m_Dialog;
	private AppDialog m_Dialog2;



	/*
		public member
	 */

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	// データ設定
	public void SetData(int[] staminaNums, int stamina, int staminaMax, int staminaVmoney)
	{
		// タイトル
		m_MenuData.text = TextData.GetText("PvpMenu", 181565); //対人戦挑戦

		SettingMenu();

		// The array is stored by reference, and CheckStamina indexes it by button (0 to 2), so it
		// must hold at least as many entries as the highest button that can be pressed.
		m_StaminaNums = staminaNums;
		m_StaminaVmoney = staminaVmoney;

		// 消費弾薬１
		m_objStone1Parent.SafeActive(false);
		// All three rows are hidden first, so rows from an earlier call don't stay visible. For
		// example, a two-element array shows rows 1 and 2 and leaves row 3 hidden, and a null
		// array hides all three.
		m_objStone2Parent.SafeActive(false);
		m_objStone3Parent.SafeActive(false);
		if (staminaNums != null)
		{
			if (staminaNums.Length >= 1)
			{
				m_uiStone1Text.SafeText(TextData.GetText("PvpMenu", 181570)); //消費弾薬 ○
				m_uiStone1Num.SafeText(staminaNums[0].ToString());
				// The shared format text is filled with the row's rank, "1" here, and "2" and "3"
				// in the rows below.
				m_uiStone1PointText.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181580), "1")); //１位獲得段位ポイント

				m_objStone1Parent.SafeActive(true);
			}
			if (staminaNums.Length >= 2)
			{
				m_uiStone2Text.SafeText(TextData.GetText("PvpMenu", 181570)); //消費弾薬 ○
				m_uiStone2Num.SafeText(staminaNums[1].ToString());
				m_uiStone2PointText.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181580), "2")); //２位獲得段位ポイント

				m_objStone2Parent.SafeActive(true);
			}
			if (staminaNums.Length >= 3)
			{
				m_uiStone3Text.SafeText(TextData.GetText("PvpMenu", 181570)); //消費弾薬 ○
				m_uiStone3Num.SafeText(staminaNums[2].ToString());
				m_uiStone3PointText.SafeText(CMNUtil.StrFormat(TextData.GetText("PvpMenu", 181580), "3")); //３位獲得段位ポイント

				m_objStone3Parent.SafeActive(true);
			}
		}
	}

	// 弾薬ショップ
	public WindowBase CreateShopList()
	{
		// The shop prefab is created once and kept, so later calls reuse the same controller.
		if (m_ShopCtrlList == null)
		{
			AppScene scene = SceneBase.Instance as AppScene;
			GameObject obj = scene.CreateLinkPrefab("CmnShopPanzerSoul");
			m_ShopCtrlList = obj.GetComponent<ShopListController>();
		}

		if (m_ShopCtrlList != null)
		{
			// ShopListEnd is passed as the close callback, so the stamina check runs again once
			// the shop closes.
			m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.QUEST, ShopListEnd);
			m_ShopCtrlList.Open();
		}

		// Returns null if the created prefab has no ShopListController.
		return m_ShopCtrlList;
	}

	/// <summary>
	/// Uses the index saved by the last button press, so the recheck targets the same option the
	/// player chose.
	/// </summary>
	public void ShopListEnd()
	{
		// 弾薬数チェック
		CheckStamina(m_No);
	}

	// スタミナチェック
	private void CheckStamina(int no)
	{
		// Supplies the current stamina, the stamina maximum and the real money used in the
		// three-way choice below.
		UserParamData userParam = FrontMenu.GetUserParam();

		// 体力不足のリトライ
		if (userParam.stamina < m_StaminaNums[no])
		{
			// 体力最大値まで足らない
			if (userParam.stamina_max < m_StaminaNums[no])
			{
				// The cost is above even full stamina, so recovery can't help and only a notice is
				// shown. For example, a cost of 30 with a maximum of 25 ends here.
				string title = TextData.GetText("Quest", 40606);
				string mess = CMNUtil.StrFormat(TextData.GetText("Quest", 40607), m_StaminaVmoney.ToString());
				OpenDialog(title, mess, TextData.GetText("Quest", 40608));
			}
			else
			{
				// 回復出来る時
				if (userParam.real_money >= m_StaminaVmoney)
				{
					// 回復させるかのダイアログを表示
					string title = TextData.GetText("Quest", 40430);
					string mess = CMNUtil.StrFormat(TextData.GetText("Quest", 40431), m_StaminaVmoney.ToString());

					// The dialog reports the pressed button's index, and OnCheckUse acts only on
					// index 1.
					OpenDialogYesNo(title, mess, "はい", "いいえ", i =>
					{
						OnCheckUse(i);
					});
				}
				else
				{
					// 与えられたレートが足りない時
					// レート購入促進
					string title = TextData.GetText("Quest", 40432);
					// Real money is below the recovery price, so the offer leads to the shop
					// instead, through OnCheckBuy.
					string mess = CMNUtil.StrFormat(TextData.GetText("Quest", 40433), m_StaminaVmoney.ToString());

					OpenDialogYesNo(title, mess, "はい", "いいえ", i =>
					{
						OnCheckBuy(i);
					});
				}
			}
		}
		else
		{
			// Stamina covers the cost, for example 20 against a cost of 15. The option's index
			// picks the stage from the server's stage list.
			PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

			// 次のシーンへデータを送る
			scene.m_SceneParam.m_StageNo = scene.m_ServerData.m_Stages[no];

			scene.OpenMenuAnimWait(PvpMenuScene.EMenu.eMission, false, true);
		}
	}

	// 体力回復させるかどうかの関数
	private void OnCheckUse(int result)
	{
		// Only button index 1 sends the request; any other result just closes the dialog.
		if (result == 1)
		{
			// スタミナ回復リクエスト送信
			RecoverStamina();
		}
	}

	// レート購入ショップを開く関数
	private void OnCheckBuy(int result)
	{
		if (result == 1)
		{
			CreateShopList();
		}
	}

	// スタミナ回復リクエスト送信
	public void RecoverStamina()
	{
		// The coroutine runs on this component, so deactivating its GameObject through Disable
		// stops it.
		StartCoroutine(yieldRecoverStaminaRequest());
	}

	// スタミナ回復リクエスト送信
	private IEnumerator yieldRecoverStaminaRequest()
	{
		PvpMenuScene scene = SceneBase.Instance as PvpMenuScene;

		// Input stays locked from the request until RequestWait completes, so no further button
		// presses can start a second request.
		scene.LockInput();

		// スタミナ回復リクエスト
		scene.RecoverStaminaRequest();

		// 成功を待つ
		yield return StartCoroutine(scene.RequestWait());

		scene.UnLockInput();

		// 成功
		string title = TextData.GetText("Quest", 40434);
		string text = TextData.GetText("Quest", 40435);
		OpenDialog(title, text, "はい");
	}

	// ダイアログを開く
	public AppDialog OpenDialog(string title, string mess, string buttonText, System.Action<int> func = null)
	{
		// Created on the first call under the UI camera's "Panel" child, or with no parent when
		// there is no UI camera.
		if (m_Dialog == null)
		{
			Camera cam = DrariLia.SceneBase.Instance.UICamera();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
		}
		m_Dialog.SetData(title, mess, null);
		// The callback is replaced on each call, so the default null clears any callback left from
		// an earlier use.
		m_Dialog.ButtonFunction = func;
		m_Dialog.SetButtonText(buttonText, null);
		m_Dialog.Open();

		return m_Dialog;
	}

	// ダイアログを開く
	public AppDialog OpenDialogYesNo(string title, string mess, string button1Text, string button2Text, System.Action<int> func)
	{
		// Kept apart from m_Dialog so that each instance keeps its own dialog type: one button
		// here, two buttons there.
		if (m_Dialog2 == null)
		{
			Camera cam = DrariLia.SceneBase.Instance.UICamera();
			m_Dialog2 = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "DialogWindowYesNo", cam != null ? cam.transform.Find("Panel") : null);
		}
		m_Dialog2.SetData(title, mess, null);
		m_Dialog2.ButtonFunction = func;
		m_Dialog2.SetButtonText(button1Text, button2Text);
		m_Dialog2.Open();

		return m_Dialog2;
	}


	/*
		button event
	 */

	// ボタン押下
	public void OnClickButton_1()
	{
		// The index is saved before the check so that ShopListEnd can repeat the check for this
		// option.
		m_No = 0;
		CheckStamina(m_No);
	}

	public void OnClickButton_2()
	{
		m_No = 1;
		CheckStamina(m_No);
	}

	public void OnClickButton_3()
	{
		m_No = 2;
		CheckStamina(m_No);
	}
}
