/*
 * Shows the player's damaged tanks in a scroll list and lets them start a normal repair in a
 * garage slot or a paid quick repair for the selected tank. SetData stores the formation server
 * data and control parameters, resets the selection menu and buttons, and rebuilds the list from
 * the shared panzer dictionary. A list click fills in the selection menu and enables both buttons,
 * and the buttons later read the selection back from the adapter. Each repair request locks scene
 * input, and its response unlocks it, updates the shared server data in place and refreshes the
 * footer damage badge.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// ポップアップスクロールリスト.
/// </summary>
public class PanzerRepairSelectPanzerController : AppWindowBase, IWindowController
{
	/// <summary>
	/// リストアダプター.
	/// </summary>
	[SerializeField]
	[DisplayName("ListItemAdapter")]
	private ListItemAdapter		m_Adapter;

	/// <summary>
	/// 存在.
	/// </summary>
	[SerializeField]
	[DisplayName("Exist(GameObject)")]
	private GameObject			m_ObjExist;

	/// <summary>
	/// 存在しない.
	/// </summary>
	[SerializeField]
	[DisplayName("Nothing(GameObject)")]
	private GameObject			m_ObjNothing;

	/// <summary>
	/// 存在しない.
	/// </summary>
	private UILabel				m_LabelNothing;

	/// <summary>
	/// 選択メニュー.
	/// </summary>
	[SerializeField]
	[DisplayName("親オブジェクト(GameObject)")]
	[BeginGroup("選択メニュー")]
	private GameObject	m_ObjSelectMenu;

	/// <summary>
	/// 戦車名.
	/// </summary>
	[SerializeField]
	[DisplayName("選択戦車名(UILabel)")]
	private UILabel		m_LabelPanzerName;

	/// <summary>
	/// 修理時間.
	/// </summary>
	[SerializeField]
	[DisplayName("選択戦車修理時間(UILabel)")]
	[EndGroup()]
	private UILabel		m_LabelRepairTime;

	/// <summary>
	/// 高速修理ボタン.
	/// </summary>
	[SerializeField]
	[DisplayName("高速修理ボタン(GameObject)")]
	private GameObject	m_ObjFastButton;

	/// <summary>
	/// 高速修理ボタン.
	/// </summary>
	private UIButton	m_ButtonFast;
	/// <summary>
	/// 高速修理ボタン.
	/// </summary>
	private UILabel		m_LabelFast;


	/// <summary>
	/// 修理ボタン.
	/// </summary>
	[SerializeField]
	[DisplayName("修理ボタン(GameObject)")]
	private GameObject	m_ObjRepairButton;

	/// <summary>
	/// 修理ボタン.
	/// </summary>
	private UIButton	m_ButtonRepair;
	/// <summary>
	/// 修理ボタン.
	/// </summary>
	private UILabel		m_LabelRepair;

	/// <summary>
	/// Shared server state: the panzer dictionary and garage array are read to build the list and
	/// are changed in place by both repair responses.
	/// </summary>
	private FormationScene.FormationServerData	m_ServerData;
	/// <summary>
	/// Control parameters; their garage data supplies the slot number used for a normal repair.
	/// </summary>
	private FormationScene.FormationCtrlParam	m_CtrlParam;

	/// <summary>
	/// 修理ダイアログ.
	/// </summary>
	AppDialog	m_DialogRepair;

	/// <summary>
	/// 修理結果ダイアログ.
	/// </summary>
	AppDialog	m_DialogResult;

	/// <summary>
	/// ショップリスト
	/// </summary>
	private ShopListController m_ShopCtrlList;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		// The base Awake runs first, before the child buttons and labels are looked up.
		base.Awake();

		if (m_ObjNothing != null) {
			m_LabelNothing = m_ObjNothing.GetComponentInChildren<UILabel>();
		}

		// 高速修理ボタン.
		if( m_ObjFastButton != null ){
			m_ButtonFast = m_ObjFastButton.GetComponentInChildren<UIButton>();
			m_LabelFast  = m_ObjFastButton.GetComponentInChildren<UILabel>();
			// Each button's caption comes from the first UILabel under it, so the button object
			// should hold a single label.
			m_LabelFast.SafeText(TextData.GetText("Panzer", 84001));
		}
		
		// 修理ボタン.
		if( m_ObjRepairButton != null ){
			m_ButtonRepair = m_ObjRepairButton.GetComponentInChildren<UIButton>();
			m_LabelRepair  = m_ObjRepairButton.GetComponentInChildren<UILabel>();
			m_LabelRepair.SafeText(TextData.GetText("Panzer", 84002));
		}
	}

	/// <summary>
	/// Enable this instance.
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Disable this instance.
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Close the specified deleteEnable.
	/// </summary>
	/// <param name="deleteEnable">If set to <c>true</c> delete enable.</param>
	public override void Close(bool deleteEnable = false)
	{
		base.Close(deleteEnable);
	}

	/// <summary>
	/// Sets the data.
	/// </summary>
	/// <param name="serverData">Server data.</param>
	/// <param name="ctrlParam">Control parameter.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		// メニュー設定.
		SettingMenu();

		// Set before CreateList runs, because the list is built from this data's panzer
		// dictionary.
		m_ServerData = serverData;
		m_CtrlParam  = ctrlParam;

		// 戦車の選択状態クリア
		m_ObjSelectMenu.SafeActive(false);

		// ボタン制御
		if (m_ButtonFast != null) {
			// 選択未選択でボタンを有効化しているので一度すべて無効に
			m_ButtonFast.isEnabled = false;
		}

		// Both buttons stay disabled until OnClickButtonListItem enables them for a chosen tank.
		if (m_ButtonRepair != null) {
			// 選択未選択でボタンを有効化しているので一度すべて無効に
			m_ButtonRepair.isEnabled = false;
		}

		// リスト作成
		CreateList();
	}

	/// <summary>
	/// Creates the list.
	/// </summary>
	void CreateList()
	{
		if (m_Adapter != null)
		{
			m_Adapter.Clear();

			// 破損している戦車を集める
			System.Collections.Generic.List<LantaTec.PanzerData> datalist = new System.Collections.Generic.List<LantaTec.PanzerData>();
			foreach (System.Collections.Generic.KeyValuePair<int, LantaTec.PanzerData> pair in m_ServerData.m_DictPanzer)
			{
				// A tank is listed only when IsFailure is set and IsRepair is not.
				if (!pair.Value.IsRepair && pair.Value.IsFailure)
				{
					datalist.Add(pair.Value);
				}
			}

			int count = datalist.Count;
			if (count > 0)
			{
				m_ObjExist.SafeActive(true);
				m_ObjNothing.SafeActive(false);

				// The elements are filled in place, which only works because Data is a value type;
				// with a class each slot would start as null.
				PanzerRepairSelectPanzerListItem.Data[] aList = new PanzerRepairSelectPanzerListItem.Data[count];
				for (int nAi = 0; nAi < count; nAi++)
				{
					aList[nAi].data = datalist[nAi];
					// Each item calls back with a tank id, which OnClickButtonListItem looks up
					// again in the dictionary.
					aList[nAi].onClickFunction = OnClickButtonListItem;
				}
				
				m_Adapter.Create(aList, PanzerRepairSelectPanzerListItem.Compare);

				FooterBadgeController badge = FrontMenu.GetFooterBadgeController();
				// Here the footer badge follows the list: it is on whenever at least one tank is
				// listed.
				badge.SetFormationDamage(true);
			}
			else
			{
				// データが無かった場合は「該当戦車データがありません。」を表示.
				m_ObjExist.SafeActive(false);
				m_ObjNothing.SafeActive(true);
				m_LabelNothing.SafeText(TextData.GetText("Panzer", 84003));

				FooterBadgeController badge = FrontMenu.GetFooterBadgeController();
				badge.SetFormationDamage(false);
			}
		}
	}

	/// <summary>
	/// Selects the panzer.
	/// </summary>
	/// <returns>The panzer.</returns>
	private LantaTec.PanzerData SelectPanzer()
	{
		// Stays null when no adapter item is selected, and callers then do nothing.
		LantaTec.PanzerData result = null;

		// 選択状態を調べる
		for( int nAi = 0, nCount = m_Adapter.ItemCount; nAi < nCount; ++nAi ){
			PanzerRepairSelectPanzerListItem.Data data = (PanzerRepairSelectPanzerListItem.Data)m_Adapter[nAi];
			if( !data.selected ){
				continue;
			}
			// Only the first selected item is returned, even if more than one carries the flag.
			result = data.data;
			break;
		}

		return result;
	}
	
	/// <summary>
	/// ショップリストを作成します.
	/// </summary>
	public WindowBase CreateShopList()
	{
		// The shop prefab is created once and reused on later calls.
		if (m_ShopCtrlList == null) {
			AppScene app_scene = SceneBase.Instance as AppScene;
			GameObject obj_shop = app_scene.CreateLinkPrefab("CmnShopPanzerSoul");
			m_ShopCtrlList = obj_shop.GetComponent<ShopListController>();
		}

		// ショップリストを開きます.
		if (m_ShopCtrlList != null) {
			// The quest shop mode is used, and its close callback ShopListEnd does nothing.
			m_ShopCtrlList.SetData(ShopListController.SHOP_MODE.QUEST, ShopListEnd);
			m_ShopCtrlList.Open();
		}

		// May be null if the prefab has no ShopListController.
		return m_ShopCtrlList;
	}

	/// <summary>
	/// ショップリストからのコールバック
	/// </summary>
	public void ShopListEnd()
	{
	}

	/// <summary>
	/// Raises the click button list item event.
	/// </summary>
	/// <param name="tank_id">Tank identifier.</param>
	private void OnClickButtonListItem(int tank_id)
	{
		// An id missing from the dictionary changes nothing, so the menu and buttons keep their
		// state.
		if (m_ServerData.m_DictPanzer.ContainsKey(tank_id))
		{
			LantaTec.PanzerData data = m_ServerData.m_DictPanzer[tank_id];

			m_LabelPanzerName.SafeText(data.ShortName);

			// The label is the caption text, a space, and the repair time from CalcRepairTime in
			// hours, minutes and seconds.
			string buf = TextData.GetText("Panzer", 84005)  + " " + CMNUtil.StrTimeCountHMS(data.CalcRepairTime());
			m_LabelRepairTime.SafeText(buf);

			// This method does not store the tank id; the repair buttons later find the tank
			// through the adapter's selected flag.
			m_ObjSelectMenu.SafeActive(true);

			// ボタンを有効化に.
			if (m_ButtonFast != null) {
				m_ButtonFast.isEnabled = true;
			}
			
			if (m_ButtonRepair != null) {
				m_ButtonRepair.isEnabled = true;
			}
		}
	}

	/// <summary>
	/// Raises the click button repair event.
	/// </summary>
	public void OnClickButtonRepair()
	{
		LantaTec.PanzerData panzer_data = SelectPanzer();
		if (panzer_data != null)
		{
			// The repair starts in the garage slot from the control parameters.
			RequestRepairStart(m_CtrlParam.m_GarageData.slot_no, panzer_data.tank_id);
		}
	}

	/// <summary>
	/// Raises the click button quick repair event.
	/// </summary>
	public void OnClickButtonQuickRepair()
	{
		OpenDialogQuickRepair();
	}

	/// <summary>
	/// ダイアログによる確認を開きます.
	/// </summary>
	void OpenDialogQuickRepair()
	{
		// Nothing opens without a selection.
		LantaTec.PanzerData panzer_data = SelectPanzer();
		if (panzer_data == null)
		{
			return;
		}

		// The dialog is created once, under the UI camera's Panel child, or with no parent if
		// there is no camera.
		if (m_DialogRepair == null)
		{
			Camera cameraUI = SceneBase.Instance.UICamera();
			m_DialogRepair = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo,
			                                        "DialogQuickRepair", cameraUI != null ? cameraUI.transform.Find("Panel") : null);

		}

		// 【高速修理しますか？】
		string title = TextData.GetText("Panzer", 84015);

		// 残りのパンツァーソウル数を調査する.
		LantaTec.UserParamData user = FrontMenu.GetUserParam();
		// real_money is the soul count shown in the dialog; with no user data it counts as zero,
		// which leads to the purchase branch.
		int possessParnzerSoul = (user != null) ? user.real_money : 0;

		string text, caption, coin, note;
		// With one or more souls, Yes sends the quick repair; with zero, Yes opens the shop.
		if( possessParnzerSoul > 0 ){
			// 【この戦車を5分で修理します。】
			text = TextData.GetText("Panzer", 84016);
			coin = CMNUtil.StrFormat( TextData.GetText("Common", 20006), new string[]{possessParnzerSoul.ToString()} );
			note = string.Empty;
			
			// ボタンコールバックを設定.
			m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepair;

		} else {
			// 【戦車を修理しますか？】
			text = TextData.GetText("Panzer", 84016);
			coin = CMNUtil.StrFormat( TextData.GetText("Common", 20006), new string[]{possessParnzerSoul.ToString()} );
			// 【パンツァーソウルが足りないので今すぐ購入しますか？】.
			note = TextData.GetText("Panzer", 84017);

			// ボタンコールバックを設定.
			m_DialogRepair.ButtonFunction = OnClickDialogButtonQuickRepairError;
		}
		// An empty note leaves the purchase hint off in the affordable case.
		m_DialogRepair.SetDataNotice(title, text, coin, note);
		m_DialogRepair.Open();
	}

	/// <summary>
	/// ダイアログの決定を押したときの処理.
	/// </summary>
	/// <param name="result">Result.</param>
	void OnClickDialogButtonQuickRepair(int result)
	{
		// Result 1 is Yes; 0 does nothing.
		if( result == 1 ){

			// The selection is read again when the button is pressed, not when the dialog opened.
			LantaTec.PanzerData panzer_data = SelectPanzer();
			if (panzer_data != null)
			{
				RequestQuickRepair(panzer_data.tank_id);
			}
		}
		else if( result == 0 ){
		}
	}

	/// <summary>
	/// ダイアログの表示（お金がない場合）.
	/// </summary>
	/// <param name="result">Result.</param>
	void OnClickDialogButtonQuickRepairError(int result)
	{
		if (result == 1) {
			// Yes opens the soul shop instead of repairing.
			CreateShopList();

		} else if (result == 0) {
		}
	}

	/// <summary>
	/// ダイアログによる確認を開きます.
	/// </summary>
	void OpenDialogQuickRepairResult()
	{
		// Created once and reused, like the confirm dialog.
		if (m_DialogResult == null)
		{
			Camera cameraUI = SceneBase.Instance.UICamera();
			m_DialogResult = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk,
			                                        "DialogResult", cameraUI != null ? cameraUI.transform.Find("Panel") : null);
			
		}

		// 高速修理しました.
		string title = TextData.GetText("Panzer", 84020);

		// 以降出撃・演習・レベル上げに参加させることが可能になりました.
		string text = TextData.GetText("Panzer", 84021);
		
		m_DialogResult.SetData(title, text);
		// A single OK caption is set and no second caption.
		m_DialogResult.SetButtonText( TextData.GetText("System", 10101), null);
		m_DialogResult.Open();
	}

	/// <summary>
	/// Requests the repair start.
	/// </summary>
	void RequestRepairStart(int slot_no, int tank_id)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		// Input stays locked until ResponseRepairStart runs.
		formationScene.LockInput();

		RequestData_FormationRepairStart data = new RequestData_FormationRepairStart();
		data.slot_no = slot_no;
		data.tank_id = tank_id;

		// The response comes back asynchronously in ResponseRepairStart.
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_REPAIR_START, data, ResponseRepairStart);
	}

	/// <summary>
	/// レスポンス受け取り.
	/// </summary>
	void ResponseRepairStart(HttpMsgPackRequest response)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		// Input is unlocked before any check, so a failed request does not leave the screen
		// locked.
		formationScene.UnLockInput();

		if (response.isSuccess)
		{
			ResponseData_FormationRepairStart responseData = response.GetResponseData<ResponseData_FormationRepairStart>();
			if (responseData != null && responseData.isSuccess)
			{
				// ガレージ更新.
				foreach (LantaTec.GarageData garage in m_ServerData.m_GarageArray)
				{
					// Only the first garage with the returned slot number is updated.
					if (garage != null && garage.slot_no == responseData.slot_no)
					{
						garage.tank_id			= responseData.tank_id;
						garage.complete_date	= responseData.complete_date;
						garage.complete_sec		= responseData.complete_sec;
						// Init runs after the new tank id and completion values are copied in.
						garage.Init();
						break;
					}
				}

				// パンツァーデータ更新.
				LantaTec.PanzerData panzerData = null;
				if (m_ServerData.m_DictPanzer.ContainsKey(responseData.tank_id))
				{
					panzerData = m_ServerData.m_DictPanzer[responseData.tank_id];
				}
				if (panzerData != null)
				{
					// Init runs before the repair time and warehouse flag are set, so the assigned
					// values are what remain afterward.
					panzerData.Init();
					panzerData.repair_time   = responseData.complete_sec;
					panzerData.in_warehouse  = true;
				}

				// 破損している戦車があるかを調査する.
				bool damaged = false;

				foreach (LantaTec.PanzerData panzer in m_ServerData.m_DictPanzer.Values)
				{
					// Each pass overwrites the flag, and the loop stops at the first tank outside
					// the warehouse below max HP, so the result is true only if such a tank
					// exists.
					damaged = !panzer.in_warehouse && (panzer.hp_current < panzer.hp_max);
					if (damaged)
					{
						break;
					}
				}

				FooterBadgeController badge = FrontMenu.GetFooterBadgeController();
				// This badge test uses HP and the warehouse flag, not the IsFailure/IsRepair test
				// used by CreateList.
				badge.SetFormationDamage(damaged);

				// フォーメーション画面に戻る.
				formationScene.ChangeBackHistory();
			}
		}
	}

	/// <summary>
	/// Requests the quick repair.
	/// </summary>
	void RequestQuickRepair(int tank_id)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		formationScene.LockInput();
		
		RequestData_FormationRepairQuick data = new RequestData_FormationRepairQuick();
		data.tank_id = tank_id;
		
		// Handled asynchronously by ResponseQucikRepair.
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_REPAIR_QUICK, data, ResponseQucikRepair);
	}

	/// <summary>
	/// レスポンス受け取り.
	/// </summary>
	void ResponseQucikRepair(HttpMsgPackRequest response)
	{
		FormationScene formationScene = SceneBase.Instance as FormationScene;
		// Unlocked first, whatever the outcome.
		formationScene.UnLockInput();
		
		if (response.isSuccess)
		{
			ResponseData_FormationRepairQuick responseData = response.GetResponseData<ResponseData_FormationRepairQuick>();
			if (responseData != null && responseData.isSuccess)
			{
				// パンツァーデータ更新.
				LantaTec.PanzerData panzerData = null;
				if (m_ServerData.m_DictPanzer.ContainsKey(responseData.tank_id))
				{
					panzerData = m_ServerData.m_DictPanzer[responseData.tank_id];
				}
				if (panzerData != null)
				{
					// Quick repair restores full HP, takes the tank out of the warehouse and
					// clears its repair time.
					panzerData.hp_current = panzerData.hp_max;
					panzerData.in_warehouse = false;
					panzerData.repair_time = 0;
				}

				// パンツァーソウル更新.
				UserInfoController userInfoController = FrontMenu.GetUserParamController();
				if (userInfoController != null)
				{
					// The local soul count is reduced by one.
					userInfoController.UsePanzerSoul(1, true);
				}

				// Rebuilds the list from the updated dictionary, which also clears the selection
				// menu and disables both buttons.
				SetData(m_ServerData, m_CtrlParam);
				
				// The result dialog opens after the list is rebuilt.
				OpenDialogQuickRepairResult();
			}
		}
	}
}
