/*
 * Drives the platoon-editing page of the formation screen. SetData fills in each team's tank data,
 * builds or restores a working array of platoon copies (m_PlatoonArray) and shows one list page
 * per platoon. Team, friend, flag, AI, sort and recommend actions then edit that array and raise
 * the edit flag, which turns on the decide button and makes the back button ask for confirmation.
 * On decide, the whole array is sent to the server, and after a successful response it is copied
 * back into the server data and the flag is cleared.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections;

using DrariLia;
using LantaTec.Battle;

/// <summary>
/// 編成画面 小隊画面のクラス.
/// </summary>
public class FormationPlatoonCustomController : AppWindowBase, IWindowController {

	/// <summary>
	/// モード.
	/// </summary>
	private enum EMode {
		eNormal = 0,	// 通常
		/// <summary>
		/// While the mode is sort, OnStoppedScrolling turns the scroll view off instead of
		/// re-enabling the sort button.
		/// </summary>
		eSort,			// ソート
	}

	//-------------------------------------------------------------------------
	// プロパティ.
	//-------------------------------------------------------------------------
	/// <summary>
	/// 編集フラグ.
	/// </summary>
	private bool EditFlag {
		// Reads as false until SetData has supplied a control parameter.
		get {
			if (m_CtrlParam != null) {
				return m_CtrlParam.m_EditPlatoonFlag;
			}
			return false;
		}
		// Keeps the decide button's enabled state in step with the flag; with no control
		// parameter, both the flag and the button stay unchanged.
		set {
			if (m_CtrlParam != null) {
				m_CtrlParam.m_EditPlatoonFlag = value;
				if (m_ButtonDecide != null) {
					m_ButtonDecide.SetEnableAll(m_CtrlParam.m_EditPlatoonFlag);
				}
			}
		}
	}

	//-------------------------------------------------------------------------
	// 参照.
	[SerializeField]
	[DisplayName("ページ番号")]
	private UILabel m_LabelPageNumber = null;

	[SerializeField]
	[DisplayName("ListItemAdapter")]
	private ListItemAdapter m_Adapter;

	[UnityEngine.SerializeField]
	[DisplayName("ScrollView")]
	private CMNUIScrollView m_ScrollView;

	/// <summary>
	/// Shown only while sort mode is active; SetData and both sort exits hide them again.
	/// </summary>
	[SerializeField]
	[DisplayName("モード切替時に表示ONにするGameObject")]
	private GameObject[] m_ObjONArray = null;

	/// <summary>
	/// The reverse of m_ObjONArray: visible in normal mode and hidden in sort mode.
	/// </summary>
	[SerializeField]
	[DisplayName("モード切替時に表示OFFにするGameObject")]
	private GameObject[] m_ObjOFFArray = null;

	/// <summary>
	/// Enabled exactly when EditFlag is true, through SetData and the EditFlag setter.
	/// </summary>
	[DisplayName("編成確定ボタン")]
	[UnityEngine.SerializeField]
	private UIButton m_ButtonDecide;

	/// <summary>
	/// Disabled when a drag starts and enabled again when scrolling stops in normal mode.
	/// </summary>
	[UnityEngine.SerializeField]
	[DisplayName("並び替えボタン")]
	private UIButton m_ButtonSort;

	//-------------------------------------------------------------------------
	// メンバ変数.

	//--------------------------------------------------------------
	// UI.

	//--------------------------------------------------------------

	private EMode m_Mode	// 状態
		= EMode.eNormal;

	//--------------------------------------------------------------
	// サーバから返却されるデータ.
	private FormationScene.FormationServerData m_ServerData;

	//--------------------------------------------------------------
	// シーンクラスから渡されるデータ.
	private FormationScene.FormationCtrlParam m_CtrlParam;

	/// <summary>
	/// Its back-button handler is switched between OnClickButtonBack, OnClickButtonSortCancel and
	/// null as the screen changes mode or is left.
	/// </summary>
	private HeaderController m_Header;

	/// <summary>
	/// Created once on first use and shared by the back confirmation and the recommend
	/// confirmation; each opener reassigns ButtonFunction before opening it.
	/// </summary>
	private AppDialog m_Dialog;

	/// <summary>
	/// OK-only dialog with no button callback, created once and reused.
	/// </summary>
	private AppDialog m_DialogEmptySeat;

	/// <summary>
	/// おすすめ本日の編成更新用に編成を復元するために保持しておく大盾ずーた.
	/// </summary>
	private LantaTec.PlatoonData[] m_PlatoonArray;

	//-------------------------------------------------------------------------
	// メンバ関数.

	//-------------------------------------------------------------
	public override void Awake() {
		// These handlers are removed again in OnDestroy, so the adapter and scroll view do not
		// keep calling a destroyed window.
		base.Awake();

		if (m_Adapter != null) {
			m_Adapter.OnPageChanged += OnPageChanged;
			m_Adapter.OnStoppedScrolling += OnStoppedScrolling;
		}
		if (m_ScrollView != null) {
			m_ScrollView.onDragStarted += OnDragStart;
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 破棄時の処理.
	/// </summary>
	public void OnDestroy() {
		if (m_Adapter != null) {
			m_Adapter.OnPageChanged -= this.OnPageChanged;
			m_Adapter.OnStoppedScrolling -= this.OnStoppedScrolling;
		}
		if (m_ScrollView != null) {
			m_ScrollView.onDragStarted -= this.OnDragStart;
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 有効化.
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 無効化.
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}

	//-------------------------------------------------------------
	/// <summary>
	/// データ設定.
	/// </summary>
	public void SetData(
		FormationScene.FormationServerData serverData,
		FormationScene.FormationCtrlParam ctrlParam
		) {
		SettingMenu();

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		// Resets the screen to normal-mode visibility, in case it was left in sort mode.
		foreach (GameObject go in m_ObjONArray) {
			go.SafeActive(false);
		}

		foreach (GameObject go in m_ObjOFFArray) {
			go.SafeActive(true);
		}

		// Routes the shared header's back button to this window's back handling.
		m_Header = FrontMenu.Instance.Header;
		m_Header.ButtonBackFunction = OnClickButtonBack;


		// 戦車の実データをセットする.
		foreach (var kv in m_ServerData.m_DictPlatoon) {
			// Links each non-empty tank slot to its full tank record, looked up by TankId.
			var platoonData = kv.Value;

			if (platoonData != null) {
				foreach (var teamData in platoonData.teamArray) {
					if (teamData.panzer.IsEmpty == false) {
						teamData.panzer.data = m_ServerData.m_DictPanzer[teamData.panzer.TankId];
					}
				}
			}
		}

		// バックアップを作成する.
		if (m_PlatoonArray == null) {
			// A null array means a fresh entry to the screen: index i holds a copy of platoon i+1,
			// so index 0 is platoon 1.
			int count = m_ServerData.PlatoonCount;
			m_PlatoonArray = new LantaTec.PlatoonData[count];

			for (int i = 0; i < count; i++) {
				int platoon_no = i + 1;
				m_PlatoonArray[i] = CMNUtil.Copy(m_ServerData.GetPlatoon(platoon_no));
			}
		} else {
			// クエスト画面から戻ってきた場合.
			if (m_CtrlParam.m_PlatoonData != null) {
				// Only the entry whose No matches the platoon handed back in the control parameter
				// is replaced; the other entries keep any edits made before leaving.
				for (int i = 0, cnt = m_PlatoonArray.Length; i < cnt; i++) {
					var platoon_data = m_PlatoonArray[i];

					if (platoon_data != null &&
						platoon_data.No == m_CtrlParam.m_PlatoonData.No) {
						m_PlatoonArray[i] = m_CtrlParam.m_PlatoonData;
					}
				}
			}
		}

		if (m_ButtonDecide != null) {
			m_ButtonDecide.SetEnableAll(m_CtrlParam.m_EditPlatoonFlag);
		}

		// Opens the list on the page of m_PlatoonNo, then builds the page label once for the
		// starting page.
		CreateList(m_CtrlParam.m_PlatoonNo);
		OnPageChanged();

    // forced_formation_platoon1 ハマナの小隊1の1戦車の右に追加
    if (AppUtil.IsNeedTutorial(9999))
    {
        // Within tutorial 9999, step 1060 takes priority; step 1070 runs only once 1060 is no
        // longer needed.
        if (AppUtil.IsNeedTutorial(1060))
        {
            // The arrow points at child 1 of the first page's team grid, that is, its second slot,
            // and at the decide button once a team has been edited.
            var item = m_Adapter.GetObject(0).GetComponent<FormationPlatoonCustomListItem>();
            var targetObj = m_CtrlParam.m_EditPlatoonFlag ? m_ButtonDecide.gameObject : item.TeamGrid.GetChild(1).gameObject;
            PlayForcedTutorial("forced_formation_platoon1", targetObj, TutorialTapArrow.EType.eLeft);
        }
        else if (AppUtil.IsNeedTutorial(1070))
        {
            // forced_formation_platoon2 ハマナの出撃時、デフォルト小隊が選ばれるが、これが2小隊目であることを説明
            var targetObj = FrontMenu.Instance.Footer.GetGlobalMenuObj(1);
            PlayForcedTutorial("forced_formation_platoon2", targetObj, TutorialTapArrow.EType.eLeft);
        }
    }
    }

	//-------------------------------------------------------------
	/// <summary>
	/// リストの作成.
	/// </summary>
	private void CreateList(
		int select_platoon_no
		) {
		// Always builds five pages from the first five entries of m_PlatoonArray, so the array
		// needs at least five entries here.
		int platoon_count = 5;

		if (m_Adapter != null) {
			var list = new FormationPlatoonCustomListItem.Data[platoon_count];

			int page_index = 0;

			for (int i = 0; i < platoon_count; ++i) {
				int platoon_no = i + 1;
				LantaTec.PlatoonData platoon_data = m_PlatoonArray[i];

				list[i].no = platoon_no;
				list[i].data = platoon_data;
				list[i].onClickButtonFriendFunction = OnClickButtonFriend;
				list[i].onClickButtonTeamFunction = OnClickButtonTeam;
				list[i].onClickButtonFlagFunction = OnClickButtonFlag;
				list[i].onClickButtonChangeAIFunction = OnClickButtonChangeAI;

				// 選択している小隊を保持しておく.
				if (platoon_no == select_platoon_no) {
					// Turns the platoon number into a zero-based page, for example platoon 3 gives
					// page 2; a number outside 1–5 leaves page 0.
					page_index = i;
				}
			}
			m_Adapter.Create(list);
			m_Adapter.ScrollByPage(page_index);
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// リストアダプターから現在選択している小隊のデータを取得する.
	/// </summary>
	private LantaTec.PlatoonData SelectPlatoon() {
		// Works because CreateList adds exactly one list entry per page, in platoon order, so the
		// page index is also the list index.
		return ((FormationPlatoonCustomListItem.Data)m_Adapter[m_Adapter.PageIndex]).data;
	}

	//-------------------------------------------------------------
	/// <summary>
	/// おすすめの編成ボタンを押した時の処理.
	/// </summary>
	public void OnClickButtonRecommend() {
		OpenDialogRecommend();
	}

	//-------------------------------------------------------------
	/// <summary>
	/// おすすめの編成に切り替えを待つコルーチン.
	/// </summary>
	private IEnumerator Wait(FormationScene scene) {
		// RecommendPlatoon returns a negative result on failure; in both cases the list is redrawn
		// and the formation is marked as edited.
		var platoon_data = SelectPlatoon();
		int ret = scene.RecommendPlatoon(ref platoon_data, m_ServerData.GetPanzerArray(), m_ServerData.GetCharaArray());

		if (ret < 0) {
			CMNDebug.Log("result: " + ret);
			m_Adapter.Refresh();
			EditFlag = true;
			// ダイアログが閉じるまで待つ.
			while (m_Dialog.IsClosing) { yield return null; }
			scene.OpenRecommendErrorDialog(ret);
		} else {
			m_Adapter.Refresh();
			EditFlag = true;
		}

		SEPlayer.PlayOneShot("formation_change", 1.0f, 1.0f);

		// Releases the input lock taken in OnClickDialogButtonRecommend, on both the success and
		// the error path.
		scene.UnLockInput();
		yield return null;
	}

	//-------------------------------------------------------------
	/// <summary>
	/// スロット下の並び替えボタンを押した時の処理.
	/// </summary>
	public void OnClickButtonSort() {
		// The mode is set first so that OnStoppedScrolling, once scrolling ends, disables the
		// scroll view instead of re-enabling the sort button.
		m_Mode = EMode.eSort;

		FrontMenu.Instance.Header.Title = TextData.GetText("Formation", 60022);
		FrontMenu.Instance.Footer.Telop.SetText(TextData.GetText("Telop", 300009));

		FrontMenu.SwitchDisplayHeader(true, false);
		FrontMenu.SwitchDisplayFooter(false, true);
		// While sorting, the header back button cancels the sort rather than leaving the screen.
		m_Header.ButtonBackFunction = OnClickButtonSortCancel;

		foreach (GameObject go in m_ObjONArray) {
			go.SafeActive(true);
		}

		foreach (GameObject go in m_ObjOFFArray) {
			go.SafeActive(false);
		}

		// DontRequireReceiver lets the broadcast reach only the children that handle ChangeMode,
		// without raising an error for those that don't.
		gameObject.BroadcastMessage("ChangeMode", true, SendMessageOptions.DontRequireReceiver);
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 並び替え画面で決定を押した時の処理.
	/// </summary>
	public void OnClickButtonSortDecide() {
		foreach (GameObject go in m_ObjONArray) {
			go.SafeActive(false);
		}

		foreach (GameObject go in m_ObjOFFArray) {
			go.SafeActive(true);
		}

		// FinishSort gets true here, while cancel sends false; ExecuteSort follows with true on
		// both paths.
		gameObject.BroadcastMessage("FinishSort", true, SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("ExecuteSort", true, SendMessageOptions.DontRequireReceiver);

		// Unlike cancel, confirming the sort marks the formation as edited.
		EditFlag = true;

		m_Header.ButtonBackFunction = OnClickButtonBack;
		if (m_ScrollView != null) {
			// Undoes the scroll-view disabling done by OnStoppedScrolling during sort mode.
			m_ScrollView.enabled = true;
		}

		FrontMenu.Instance.Header.Title = TextData.GetText("Formation", 60000);
		FrontMenu.Instance.Footer.Telop.SetText(TextData.GetText("Telop", 300006));

		FrontMenu.SwitchDisplayHeader(true, true);
		FrontMenu.SwitchDisplayFooter(true, true);
		m_Mode = EMode.eNormal;
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 並び替え画面のキャンセルボタンを押した時の処理.
	/// </summary>
	public void OnClickButtonSortCancel() {
		foreach (GameObject go in m_ObjONArray) {
			go.SafeActive(false);
		}

		foreach (GameObject go in m_ObjOFFArray) {
			go.SafeActive(true);
		}

		// Ends sort mode without raising the edit flag, so the back button's behaviour depends
		// only on earlier edits.
		gameObject.BroadcastMessage("FinishSort", false, SendMessageOptions.DontRequireReceiver);
		gameObject.BroadcastMessage("ExecuteSort", true, SendMessageOptions.DontRequireReceiver);

		m_Header.ButtonBackFunction = OnClickButtonBack;
		if (m_ScrollView != null) {
			m_ScrollView.enabled = true;
		}

		FrontMenu.Instance.Header.Title = TextData.GetText("Formation", 60000);
		FrontMenu.Instance.Footer.Telop.SetText(TextData.GetText("Telop", 300006));

		FrontMenu.SwitchDisplayHeader(true, true);
		FrontMenu.SwitchDisplayFooter(true, true);
		m_Mode = EMode.eNormal;
	}


  //-------------------------------------------------------------
  /// <summary>
  /// フレンド小隊を導入を押した時の処理.
  /// </summary>
  public void OnClickButtonFriend(int index)
  {
    // Only marks the formation as edited, which enables the decide button.
    EditFlag = true;
  }

	//-------------------------------------------------------------
	/// <summary>
	/// 中隊を一括編成ボタンを押した時の処理.
	/// </summary>
	public void OnClickButtonTeam(int no) {
		CMNDebug.Log("OnClickButtonTeam: " + no);
		// Stores the platoon number of the current page and its data, so that SetData can put this
		// platoon back into m_PlatoonArray when the screen returns.
		m_CtrlParam.m_PlatoonNo = m_Adapter.PageIndex + 1;
		m_CtrlParam.m_PlatoonData = SelectPlatoon();
		m_CtrlParam.m_TeamNo = no;
		m_CtrlParam.m_EditTeamFlag = false;

		FormationScene scene = SceneBase.Instance as FormationScene;
		scene.OpenMenuAnimWait(
			19,
			m_CtrlParam,
			true,
			true
			);
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 旗艦変更を押した時の処理.
	/// </summary>
	public void OnClickButtonFlag(int no) {
		EditFlag = true;
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 戻るボタンを押した時の処理.
	/// </summary>
	private void OnClickButtonBack() {
		// Unsaved edits trigger a yes/no confirmation; otherwise the working copies are dropped
		// and the screen goes back straight away.
		if (EditFlag) {
			if (m_Dialog == null) {
				Camera camera = SceneBase.Instance.FrontCamera();
				m_Dialog = AppDialog.CreateDialog(
					AppDialog.EDialogSize.eM,
					AppDialog.EDialogType.eYesNo,
					"DialogWindowYesNo",
					camera != null ? camera.transform.Find("Panel") : null
					);
			}

			string title = TextData.GetText("Formation", 60310);
			string message = TextData.GetText("Formation", 60311);

			m_Dialog.SetData(title, message);
			m_Dialog.ButtonFunction = OnClickDialogButtonBack;
			m_Dialog.Open();
		} else {
			// A null array makes the next SetData rebuild the working copies from server data.
			m_PlatoonArray = null;
			SceneBase.Instance.ChangeBackHistory();

			m_Header = FrontMenu.Instance.Header;
			m_Header.ButtonBackFunction = null;
		}
	}


	//-------------------------------------------------------------
	/// <summary>
	/// 戻る確認ダイアログのボタンを押した時の処理.
	/// </summary>
	private void OnClickDialogButtonBack(int result) {
		// A result of 1 discards the edits and leaves the screen; a result of 0 only lets the
		// dialog close, keeping the edits.
		if (result == 1) {
			m_PlatoonArray = null;
			// Clearing the flag also disables the decide button through the setter.
			EditFlag = false;

			m_Header = FrontMenu.Instance.Header;
			m_Header.ButtonBackFunction = null;

			SceneBase.Instance.ChangeBackHistory();
		} else if(result == 0) {
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 編成確定ボタンを押した時の処理.
	/// </summary>
	public void OnClickButtonDecide() {
		// 空の座席がないか.
		bool is_empty_seat = false;
		// Checks the teams of every platoon, not just the shown one; a single empty seat anywhere
		// blocks the server request.
		foreach (var platoon in m_PlatoonArray) {
			if (platoon != null) {
				foreach (var team in platoon.teamArray) {
					if (team != null && team.CheckEmptySeat()) {
						is_empty_seat = true;
					}
				}
			}
		}
		if (is_empty_seat) {
			OpenDialogEmptySeat();
		} else {
			RequestUpdate();
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 指揮官AI一括設定を押した時の処理.
	/// </summary>
	private void OnClickButtonChangeAI() {
		EditFlag = true;
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 長押し.
	/// </summary>
	public void OnLongPress() {
		// Drops the working copies, so the next SetData starts again from server data.
		m_PlatoonArray = null;

		FormationScene scene = SceneBase.Instance as FormationScene;
		// Menu 17 opens only when the current scene is a FormationScene.
		if (scene != null) {
			scene.OpenMenuAnimWait(
				17,
				true,
				true
				);
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// おすすめの編成変更のダイアログを開く.
	/// </summary>
	private void OpenDialogRecommend() {

		// The recommend and back confirmations share m_Dialog, so the callback set below decides
		// which handler a tap reaches.
		Camera camera = SceneBase.Instance.UICamera();
		if (m_Dialog == null) {
			m_Dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eYesNo,
				"DialogWindowYesNo",
				camera != null ? camera.transform.Find("Panel") : null
				);
		}

		string title = TextData.GetText("Formation", 60150);
		string message = TextData.GetText("Formation", 60151);

		m_Dialog.SetData(title, message);
		m_Dialog.ButtonFunction = OnClickDialogButtonRecommend;
		m_Dialog.Open();
	}

	//-------------------------------------------------------------
	/// <summary>
	/// おすすめの編成変更ダイアログのボタンを押した時の処理.
	/// </summary>
	public void OnClickDialogButtonRecommend(int result) {
		// Input stays locked from here until the Wait coroutine finishes and unlocks it.
		if (result == 1) {
			CMNDebug.Log("YES");

			FormationScene scene = SceneBase.Instance as FormationScene;
			scene.LockInput();
			StartCoroutine(Wait(scene));
		} else if(result == 0) {
			CMNDebug.Log("NO");
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// 空の席があるダイアログを開く.
	/// </summary>
	private void OpenDialogEmptySeat() {

		// Only displays a message; the user has to fix the empty seats and press decide again.
		Camera camera = SceneBase.Instance.UICamera();
		if (m_DialogEmptySeat == null) {
			m_DialogEmptySeat = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eOk,
				"DialogEmptySeat",
				camera != null ? camera.transform.Find("Panel") : null
				);
		}

		string title = TextData.GetText("Formation", 60400);
		string message = TextData.GetText("Formation", 60402);

		m_DialogEmptySeat.SetData(title, message);
		m_DialogEmptySeat.Open();
	}

	//-------------------------------------------------------------
	/// <summary>
	/// リクエストの送信.
	/// </summary>
	public void RequestUpdate() {
		FormationScene scene = SceneBase.Instance as FormationScene;
		// Stays locked until ResponseUpdate runs.
		scene.LockInput();

		LantaTec.PlatoonData selectedPlatoonData = SelectPlatoon();

		// Sends all working platoons together with the number of the platoon on the current page.
		RequestData_FormationUpdate data = scene.MakeFormationUpdateRequestData(selectedPlatoonData.No, m_PlatoonArray);
		// 強制チュートリアルの編成はこの更新で済み.
		if (AppUtil.IsNeedTutorial(9999) && AppUtil.IsNeedTutorial(1060)) {
			data.tutorial_type = 1060;
		}
		HttpRequestManager.Request(HttpRequestDefine.FORMATION_UPDATE, data, ResponseUpdate);
	}

	//-------------------------------------------------------------
	/// <summary>
	/// レスポンス受け取り.
	/// </summary>
	private void ResponseUpdate(HttpMsgPackRequest response) {
		FormationScene scene = SceneBase.Instance as FormationScene;
		// Input is unlocked before any check, so a failed response does not leave the screen
		// locked.
		scene.UnLockInput();

		// 通信成功したかどうか.
		if (response.isSuccess) {
			// レスポンスのデータを取得する.
			ResponseData_FormationUpdate data = response.GetResponseData<ResponseData_FormationUpdate>();
			if (data != null) {
				if (data.isSuccess) {
					// The server data is updated only after a successful response, each platoon
					// copied back under its No.
					foreach (var platoon in m_PlatoonArray) {
						if (platoon != null) {
							m_ServerData.m_DictPlatoon[platoon.No] = CMNUtil.Copy(platoon);
						}
					}

					// 更新した小隊の番号を取得できるように.
					LantaTec.PlatoonData selectPlatoonData = SelectPlatoon();
					if (selectPlatoonData != null) {
						m_CtrlParam.m_PlatoonNo = selectPlatoonData.No;

						AppUtil.SetUnloadVoice(selectPlatoonData);
					}
					// On any failure the flag stays set, so the back button still asks for
					// confirmation and the decide button stays enabled.
					EditFlag = false;
				} else {
					// サーバーからエラーレスポンスが返ってきた.
					CMNDebug.Log("Error");
				}
			}
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// ページ移動した時の処理.
	/// </summary>
	private void OnPageChanged() {
		// Builds the label from a text prefix followed by slash-separated page numbers, with the
		// current page wrapped in colour tags; for five pages on page index 2 it gives prefix +
		// "/1/2/[FF0000]3[FFFFFF]/4/5/".
		if (m_LabelPageNumber != null) {
			int selectPage = m_Adapter.PageIndex;
			string pageNumber = TextData.GetText("Formation", 60104);
			int maxPlatoonCount = m_Adapter.PageCount;

			for (int i = 0; i < maxPlatoonCount; i++) {
				pageNumber += "/";
				if (selectPage == i) {
					pageNumber += "[FF0000]" + (i + 1) + "[FFFFFF]";
				} else {
					pageNumber += (i + 1);
				}
			}
			pageNumber += "/";

			m_LabelPageNumber.text = pageNumber;
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// スクロールが止まった時の処理.
	/// </summary>
	void OnStoppedScrolling() {
		// Normal mode re-enables the sort button that OnDragStart turned off; sort mode disables
		// the scroll view, and a sort decide or cancel turns it back on.
		if (m_Mode == EMode.eNormal) {
			if (m_ButtonSort != null) {
				m_ButtonSort.SetEnableAll(true);
			}
		} else {
			if (m_Mode == EMode.eSort) {
				if (m_ScrollView != null) {
					m_ScrollView.enabled = false;
				}
			}
		}
	}

	//-------------------------------------------------------------
	/// <summary>
	/// ドラッグを開始した時の処理.
	/// </summary>
	void OnDragStart() {
		// Keeps the sort button disabled from the start of a drag until OnStoppedScrolling runs in
		// normal mode.
		if (m_ButtonSort != null) {
			m_ButtonSort.SetEnableAll(false);
		}
	}
}
