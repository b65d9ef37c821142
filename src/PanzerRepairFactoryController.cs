/*
 * Builds the repair factory's garage list and turns a tap on a slot into a buy, collect,
 * quick-finish or start-repair flow. CreateList fills the adapter from m_ServerData and pushes
 * repair badge state to the footer. A click stores its slot in m_GarageData, which the dialog
 * callbacks later read. Each server request locks scene input and its response unlocks it. On
 * success the response patches the server data, the platoon data in m_CtrlParam, the footer badges
 * and the user's currency in place instead of fetching them again. SetData must run before any
 * click, because CreateList and both responses dereference m_ServerData.
 */
using UnityEngine;
using LantaTec;
using DrariLia;

public class PanzerRepairFactoryController : AppWindowBase, IWindowController {

	/// <summary>
	/// List rows shown in the window; CreateList clears and rebuilds them, while a completed repair
	/// only refreshes them.
	/// </summary>
	[SerializeField, DisplayName("ListItemAdapter")] private ListItemAdapter  m_Adapter			= null;

	/// <summary>
	/// Set by SetData and changed in place by both responses (garage slots and the panzer
	/// dictionary), so later list builds see the patched state.
	/// </summary>
	private FormationScene.FormationServerData m_ServerData = null;
	private FormationScene.FormationCtrlParam  m_CtrlParam  = null;

	/// <summary>
	/// Dialogs are created on first use and reused afterwards.
	/// </summary>
	private AppDialog m_DialogQucik		= null;
	/// <summary>
	/// The complete, buy-result and quick-error dialogs all share this one field, so whichever of
	/// them runs first creates it with its own prefab name, and later calls only replace the texts
	/// and button label.
	/// </summary>
	private AppDialog m_DialogComplete	= null;
	private AppDialog m_DialogBuy		= null;

	/// <summary>
	/// Slot from the most recent list click; the dialog handlers and OpenDialogBuyGarage read it,
	/// and a successful purchase clears it.
	/// </summary>
	private GarageData m_GarageData = null;

	private ShopListController m_ShopCtrlList = null;

	//---------------------------
	// public.
	//---------------------------

	public void Enable()
	{
		this.gameObject.SetActive(true);
	}

	public void Disable()
	{
		this.gameObject.SetActive(false);
	}

	public override void Close(bool deleteEnable = false)
	{
		base.Close(deleteEnable);
	}

	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		// The menu is set up first; CreateList must come after the two assignments because it
		// reads m_ServerData.
		this.SettingMenu();
		
		m_ServerData = serverData;
		m_CtrlParam  = ctrlParam;

		this.CreateList();

		// Tutorial 92 is played here only when AppUtil reports it is still needed.
		if(AppUtil.IsNeedTutorial(92)) {
			this.PlayTutorial(92, "panzer_repair");
		}
	}

	/********************************
	 * プライベートメソッド
	 * 
	 *******************************/
	private void CreateList()
	{
		if(m_Adapter != null) {
			m_Adapter.Clear();

			// Badge accumulators. min_time starts at int.MaxValue so the first positive repair
			// time replaces it. For example, repair times 30, 0 and 120 give isExistRepair true,
			// min 30, max 120 and isExistRepaired true.
			bool isExistRepair = false;
			bool isExistRepaired = false;
			int min_time = int.MaxValue;
			int max_time = 0;
			
			int num = 0;
			if(m_ServerData.m_GarageArray != null) {
				num = m_ServerData.m_GarageArray.Length;
			}
			// With no garages the adapter stays empty and the footer badges keep their previous
			// state.
			if(num > 0) {
				PanzerRepairFactoryListItem.Data[] panzerRepairFactoryListItemDataArray = new PanzerRepairFactoryListItem.Data[num];
				for(int i = 0; i < num; i++) {
					GarageData garage = m_ServerData.m_GarageArray[i];
					// panzer is left unset when the slot is null or its tank_id has no entry in
					// m_DictPanzer; such rows still get their garage data and click handler.
					if(garage != null && m_ServerData.m_DictPanzer.ContainsKey(garage.tank_id)) {
						panzerRepairFactoryListItemDataArray[i].panzer = m_ServerData.m_DictPanzer[garage.tank_id];
					}
					panzerRepairFactoryListItemDataArray[i].data = garage;
					panzerRepairFactoryListItemDataArray[i].onClickFunction = this.OnClickButtonListItem;

					// Rows without a panzer do not affect either badge.
					if(panzerRepairFactoryListItemDataArray[i].panzer != null) {
						if(panzerRepairFactoryListItemDataArray[i].panzer.RepairTime > 0) {
							if(isExistRepair == false) {
								isExistRepair = true;
							}
							if(panzerRepairFactoryListItemDataArray[i].panzer.RepairTime < min_time) {
								min_time = panzerRepairFactoryListItemDataArray[i].panzer.RepairTime;
							}
							if(panzerRepairFactoryListItemDataArray[i].panzer.RepairTime > max_time) {
								max_time = panzerRepairFactoryListItemDataArray[i].panzer.RepairTime;
							}
						}
						if(isExistRepaired == false && panzerRepairFactoryListItemDataArray[i].panzer.RepairTime <= 0) {
							isExistRepaired = true;
						}
					}
				}
				
				FooterBadgeController footerCtrl = FrontMenu.GetFooterBadgeController();
				// If no tank is under repair, 0 is sent instead of the int.MaxValue sentinel.
				if(min_time == int.MaxValue) {
					min_time = 0;
				}
				footerCtrl.SetFormationRepair(isExistRepair, min_time, max_time);
				footerCtrl.SetFormationRepaired(isExistRepaired);

				m_Adapter.Create<PanzerRepairFactoryListItem.Data>(panzerRepairFactoryListItemDataArray);
			}
		}
	}

	// ショップを開く.
	public WindowBase CreateShopList()
	{
		// The shop prefab is instantiated once and cached; later calls only reset its mode and
		// reopen it. The return value is null if the prefab has no ShopListController.
		if(m_ShopCtrlList == null) {
			AppScene scene = DrariLia.SceneBase.Instance as AppScene;
			UnityEngine.GameObject linkObj = scene.CreateLinkPrefab("CmnShopPanzerSoul");
			m_ShopCtrlList = linkObj.GetComponent<ShopListController>();
		}
		if(m_ShopCtrlList != null) {
			m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.QUEST, this.ShopListEnd);
			m_ShopCtrlList.Open();
		}

		return m_ShopCtrlList;
	}

	public void ShopListEnd()
	{
	}


	/********************************
	 * ボタン
	 * 
	 *******************************/
	private void OnClickButtonListItem(GarageData data)
	{
		m_GarageData = data;
		// A null slot does nothing. A slot for sale opens the purchase dialog. An occupied slot
		// whose repair has finished is collected without using an item. A slot still repairing
		// offers quick completion. Any other slot opens menu 18 with the slot passed through
		// m_CtrlParam.
		if(m_GarageData != null && m_GarageData.sale == true) {
			// 購入
			this.OpenDialogBuyGarage();
		} else {
			if(m_GarageData != null) {
				if(m_GarageData.IsRepair) {
					// 作成中なら格納
					if(m_GarageData.RepairTime <= 0) {
						this.RequestRepairComplete(m_GarageData.slot_no, false);
					} else {
						// 即時完了ないとダメ
						this.OpenDialogQuick();
					}
				} else {
					// ないならば作成
					FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
					m_CtrlParam.m_GarageData = m_GarageData;
					scene.OpenMenuAnimWait(18, m_CtrlParam);
				}
			}
		}
	}

	// 即時完了ダイアログ.
	private void OpenDialogQuick()
	{
		if(m_DialogQucik == null) {
			UnityEngine.Camera camera = DrariLia.SceneBase.Instance.UICamera();
			
			m_DialogQucik = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "FastRepairDialog", camera != null ? camera.transform.Find("Panel") : null);
		}
		if(m_DialogQucik != null) {
			string title;
			string message;
			string numMessage;
			string errorMessage;
			
			UserParamData userParam = FrontMenu.GetUserParam();
			int nowPsv = (userParam != null) ? userParam.real_money : 0;
			
			title = TextData.GetText("Panzer", 84015);	// クイック完了
			
			// Both branches show the same texts apart from the error line. A zero balance swaps
			// the Yes handler so that it leads to the shop instead of sending a request.
			if(nowPsv > 0) {
				message = TextData.GetText("Panzer", 84016);		// すぐに完成させますか？
				numMessage = CMNUtil.StrFormat(TextData.GetText("Common", 20006), "" + nowPsv);		// 所持ダイヤ：
				errorMessage = string.Empty;
				m_DialogQucik.ButtonFunction = this.OnClickDialogButtonQuick;
			} else {
				message = TextData.GetText("Panzer", 84016);		// すぐに完成させますか？
				numMessage = CMNUtil.StrFormat(TextData.GetText("Common", 20006), "" + nowPsv);		// 所持ダイヤ：
				errorMessage = TextData.GetText("Panzer", 84017);	// ダイヤを入手してください。
				m_DialogQucik.ButtonFunction = this.OnClickDialogButtonQuickError;
			}
			
			m_DialogQucik.SetDataNotice(title, message, numMessage, errorMessage);
			m_DialogQucik.Open();
		}
	}
	// 即時完了ダイアログ.
	private void OnClickDialogButtonQuick(int result)
	{
		// Result 1 is Yes. RepairTime is checked again at answer time; if it has reached 0 or
		// less, an error dialog is shown instead of sending a request with use_item true.
		if(result == 1) {
			if(m_GarageData.RepairTime <= 0) {
				this.OpenDialogQuickError();
			} else {
				this.RequestRepairComplete(m_GarageData.slot_no, true);
			}
		} else if(result == 0) {
		}
	}
	// 即時完了ダイアログ.
	private void OnClickDialogButtonQuickError(int result)
	{
		if(result == 1) {
			// ショップへ
			this.CreateShopList();
		} else if(result == 0) {
		}
	}

	// 作成完了ダイアログ.
	private void OpenDialogComplete()
	{
		if(m_DialogComplete == null) {
			UnityEngine.Camera camera = DrariLia.SceneBase.Instance.UICamera();
			
			m_DialogComplete = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "CompleteRepairDialog", camera != null ? camera.transform.Find("Panel") : null);
		}
		
		string title;
		string message;
		
		title = TextData.GetText("Panzer", 84020);		// 修理完了
		message = TextData.GetText("Panzer", 84021);	// 修理が完了しました。
		
		m_DialogComplete.SetData(title, message);
		
		m_DialogComplete.SetButtonText(TextData.GetText("System", 10101), null);
		m_DialogComplete.Open();
	}

	// 格納庫購入ダイアログ.
	private void OpenDialogBuyGarage()
	{
		if(m_DialogBuy == null) {
			UnityEngine.Camera camera = DrariLia.SceneBase.Instance.UICamera();
			
			m_DialogBuy = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "FastRepairDialog", camera != null ? camera.transform.Find("Panel") : null);
		}
		if(m_DialogBuy != null) {
			string title;
			string message;
			string numMessage;
			string errorMessage;
			
			UserParamData userParam = FrontMenu.GetUserParam();
			int nowPsv = (userParam != null) ? userParam.real_money : 0;
			
			title = TextData.GetText("Panzer", 84022);	// 格納庫購入
			// The price and a fixed count of "1" fill the two placeholders of the confirmation
			// text.
			message = CMNUtil.StrFormat(TextData.GetText("Panzer", 84023), "" + m_GarageData.price, "1");		// {0}を消費して格納庫を購入しますか？\n（{1}回のみ購入可能）
			numMessage = CMNUtil.StrFormat(TextData.GetText("Common", 20006), "" + nowPsv);		// 所持ダイヤ：
			
			// The slot is affordable when the balance covers the price. For example, a balance of
			// 500 against a price of 300 routes Yes to the purchase, while 200 routes it to the
			// shop.
			if(nowPsv >= m_GarageData.price) {
				errorMessage = string.Empty;
				m_DialogBuy.ButtonFunction = this.OnClickDialogButtonBuyGarage;
			} else {
				errorMessage = TextData.GetText("Panzer", 84024);	// ダイアが足りません。
				m_DialogBuy.ButtonFunction = this.OnClickDialogButtonBuyGarageError;
			}
			
			m_DialogBuy.SetDataNotice(title, message, numMessage, errorMessage);
			m_DialogBuy.Open();
		}
	}
	// 格納庫購入ダイアログ.
	private void OnClickDialogButtonBuyGarage(int result)
	{
		if(result == 1) {
			this.RequestBuyGarage();
		} else if(result == 0) {
		}
	}
	// 格納庫購入ダイアログ.
	private void OnClickDialogButtonBuyGarageError(int result)
	{
		if(result == 1) {
			// ショップへ
			this.CreateShopList();
		} else if(result == 0) {
		}
	}

	// 格納庫購入結果ダイアログ.
	private void OpenDialogBuyGarageResult()
	{
		if(m_DialogComplete == null) {
			UnityEngine.Camera camera = DrariLia.SceneBase.Instance.UICamera();
			
			m_DialogComplete = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogBuyGarageResult", camera != null ? camera.transform.Find("Panel") : null);
		}
		
		string title;
		string message;
		
		title = TextData.GetText("Panzer", 84025);			// 格納庫購入
		message = CMNUtil.StrFormat(TextData.GetText("Panzer", 84026), "1");	// 格納庫が1開放されました
		
		m_DialogComplete.SetData(title, message);
		
		m_DialogComplete.SetButtonText(TextData.GetText("System", 10101), null);
		m_DialogComplete.Open();
	}

	// 即時完了エラーダイアログ.
	private void OpenDialogQuickError()
	{
		if(m_DialogComplete == null) {
			UnityEngine.Camera camera = DrariLia.SceneBase.Instance.UICamera();
			
			m_DialogComplete = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "ErrorDialog", camera != null ? camera.transform.Find("Panel") : null);
		}
		
		string title;
		string message;
		
		title = TextData.GetText("Panzer", 84015);			// クイック完了
		message = TextData.GetText("Panzer", 84027);		// 即時完了はできません。
		
		m_DialogComplete.SetData(title, message);
		
		m_DialogComplete.SetButtonText(TextData.GetText("System", 10101), null);
		m_DialogComplete.Open();
	}

	/********************************
	 * サーバー通信
	 * 
	 *******************************/
	private void RequestRepairComplete(int slot_no, bool use_item)
	{
		FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
		// Input stays locked until ResponseRepairComplete unlocks it. That method unlocks before
		// checking success, so a failed request also releases the lock.
		scene.LockInput();

		RequestData_FormationRepairComplete requestData = new RequestData_FormationRepairComplete();
		requestData.slot_no	 = slot_no;
		requestData.use_item = use_item;
		
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_REPAIR_COMPLETE, requestData, this.ResponseRepairComplete);
	}
	private void ResponseRepairComplete(HttpMsgPackRequest response)
	{
		FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.UnLockInput();
		
		if(response.isSuccess == true) {
			ResponseData_FormationRepairComplete responseData = response.GetResponseData<ResponseData_FormationRepairComplete>();
			if(responseData != null && responseData.isSuccess == true) {
				// The badges are recomputed over every occupied slot except the completed one,
				// since that slot is about to be emptied.
				bool isExistRepair = false;
				bool isExistRepaired = false;
				int min_time = int.MaxValue;
				int max_time = 0;
				PanzerData updatePanzerData = null;

				foreach(GarageData garage in m_ServerData.m_GarageArray) {
					// tank_id 0 marks an empty slot; such slots are skipped here, and the
					// completed slot is set to 0 below.
					if(garage != null && garage.tank_id != 0 && garage.slot_no != responseData.slot_no) {
						PanzerData stockPanzerData = null;
						if(m_ServerData.m_DictPanzer.ContainsKey(garage.tank_id)) {
							stockPanzerData = m_ServerData.m_DictPanzer[garage.tank_id];
						}
						if(stockPanzerData != null) {
							if(stockPanzerData.RepairTime > 0) {
								if(isExistRepair == false) {
									isExistRepair = true;
								}
								if(min_time > stockPanzerData.RepairTime) {
									min_time = stockPanzerData.RepairTime;
								}
								if(max_time < stockPanzerData.RepairTime) {
									max_time = stockPanzerData.RepairTime;
								}
							}
							if(isExistRepaired == false && stockPanzerData.RepairTime <= 0) {
								isExistRepaired = true;
							}
						}
					}
					// Captures the completed slot's panzer before its tank_id is cleared, because
					// the dictionary lookup needs the id.
					if(garage != null && garage.slot_no == responseData.slot_no) {
						if(m_ServerData.m_DictPanzer.ContainsKey(garage.tank_id)) {
							updatePanzerData = m_ServerData.m_DictPanzer[garage.tank_id];
						}
						garage.tank_id = 0;
					}
				}

				// The repaired panzer goes back to full HP, out of the warehouse, with no repair
				// time left.
				if(updatePanzerData != null) {
					updatePanzerData.hp_current = updatePanzerData.hp_max;
					updatePanzerData.in_warehouse = false;
					updatePanzerData.repair_time = 0;

					// 編成に登録してたら更新.
					if(m_CtrlParam != null && m_CtrlParam.m_PlatoonTempData != null && m_CtrlParam.m_PlatoonTempData.teamArray != null) {
						foreach(TeamData team in m_CtrlParam.m_PlatoonTempData.teamArray) {
							if(team != null && team.panzer != null && team.panzer.data.tank_id == updatePanzerData.tank_id) {
								team.panzer.data = updatePanzerData;
								break;
							}
						}
					}
					if(m_CtrlParam != null && m_CtrlParam.m_PlatoonData != null && m_CtrlParam.m_PlatoonData.teamArray != null) {
						foreach(TeamData team in m_CtrlParam.m_PlatoonData.teamArray) {
							if(team != null && team.panzer != null && team.panzer.data.tank_id == updatePanzerData.tank_id) {
								team.panzer.data = updatePanzerData;
								break;
							}
						}
					}
					// dict更新.
					if(m_ServerData.m_DictPanzer.ContainsKey(updatePanzerData.tank_id) == true) {
						m_ServerData.m_DictPanzer[updatePanzerData.tank_id] = updatePanzerData;
					}
				}

				FooterBadgeController footerCtrl = FrontMenu.GetFooterBadgeController();
				if(min_time == int.MaxValue) {
					min_time = 0;
				}
				footerCtrl.SetFormationRepair(isExistRepair, min_time, max_time);
				footerCtrl.SetFormationRepaired(isExistRepaired);

				// A quick completion costs one item, which is deducted from the local balance here
				// instead of being read back from the server.
				if(responseData.use_item == true) {
					UserInfoController userCtrl = FrontMenu.GetUserParamController();
					if(userCtrl != null) {
						userCtrl.UsePanzerSoul(1, true);
					}
				}
				// Refresh
				m_Adapter.Refresh();
				// ダイアログ.
				this.OpenDialogComplete();
			}
		}
	}

	// 格納庫購入.
	private void RequestBuyGarage()
	{
		FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.LockInput();

		RequestData_FormationBuyGarage requestData = new RequestData_FormationBuyGarage();
		
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_BUY_GARAGE, requestData, this.ResponseBuyGarage);
	}
	private void ResponseBuyGarage(HttpMsgPackRequest response)
	{
		FormationScene scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.UnLockInput();
		
		if(response.isSuccess == true) {
			ResponseData_FormationBuyGarage responseData = response.GetResponseData<ResponseData_FormationBuyGarage>();
			if(responseData != null && responseData.isSuccess == true) {
				// The bought slot is unlocked and taken off sale, and the slot after it goes on
				// sale. For example, buying slot 3 unlocks slot 3 and offers slot 4.
				foreach(GarageData garage in m_ServerData.m_GarageArray) {
					if(garage != null) {
						if(garage.slot_no == responseData.slot_no) {
							garage.locked = false;
							garage.sale = false;
							garage.price = 0;
						}
						if(garage.slot_no == responseData.slot_no + 1) {
							garage.sale = true;
						}
					}
				}
				// The list is rebuilt rather than refreshed so that row states and footer badges
				// pick up the changed slots.
				this.CreateList();
				m_GarageData = null;
				UserInfoController userCtrl = FrontMenu.GetUserParamController();
				if(userCtrl != null) {
					// The amount deducted is the price from the response, not the price shown in
					// the dialog.
					userCtrl.UsePanzerSoul(responseData.price, true);
				}
				this.OpenDialogBuyGarageResult();
			}
		}
	}
}
