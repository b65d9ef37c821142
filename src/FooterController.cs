/*
 * Drives the bottom bar, which shows either a global menu of scene buttons or a select menu with
 * count, result, level and experience labels plus decide and cancel buttons. Awake sorts the
 * global menu's children by name and wires each child's button to OnClickButton with its sorted
 * index. That index is first offered to HookEvent, which can veto it, and otherwise picks a scene.
 * For the select menu, the string overload of SetSelectMenu (reached through InitSelectMenu)
 * stores the maximum count that the other overloads print. The decide buttons and the button
 * labels only arrive through ReceiveLinkPrefab, so any button text set earlier is cached and
 * applied on arrival.
 */
using UnityEngine;
using System;

using DrariLia;

using LantaTec;

/// <summary>
/// フッターを管理する.
/// </summary>
public class FooterController : CEIBehaviour, IWindowController {
	/// <summary>
	/// フッターに表示するテキスト情報.
	/// </summary>
	[Serializable]
	struct GroupLabel {
		public UILabel m_LabelTitle; // 見出しラベル.
		public UILabel m_LabelValue; // 値ラベル.

		public string Title {
			get {
				return m_LabelTitle.text;
			}
			set {
				m_LabelTitle.SafeText(value);
			}
		}

		public string Value {
			get {
				return m_LabelValue.text;
			}
			set {
				m_LabelValue.SafeText(value);
			}
		}

		/// <summary>
		/// Each label is toggled only when it is assigned, so a group with just one label linked
		/// still works.
		/// </summary>
		public void SetActive(bool _active) {
			if (m_LabelTitle != null) {
				m_LabelTitle.gameObject.SafeActive(_active);
			}
			if (m_LabelValue != null) {
				m_LabelValue.gameObject.SafeActive(_active);
			}
		}
	};
	
	/// <summary>
	/// The children of this object are the menu entries, and their name order fixes the index each
	/// one passes to OnClickButton.
	/// </summary>
	[DisplayName("グローバルメニュー[GameObject]")]
	[SerializeField]
	GameObject m_ObjGlobalMenu = null; // グローバルメニューオブジェ.
	
	/// <summary>
	/// Shown in place of the global menu. Awake hides it, and Init and ChangeMenu swap it with the
	/// global menu.
	/// </summary>
	[SerializeField]
	[DisplayName("選択メニュー[GameObject]")]
	GameObject m_ObjSelectMenu = null; // 決定オブジェ.

	//フッター表示用.具体的な入れ物と中身のテキストリンクさせ保持する
	[DisplayName("選択")]
	[SerializeField]
	GroupLabel m_GroupSelect;

	[SerializeField]
	[DisplayName("結果")]
	GroupLabel m_GroupResult;

	[SerializeField]
	[DisplayName("レベル")]
	GroupLabel m_GroupLevel;

	[DisplayName("獲得経験値")]
	[SerializeField]
	GroupLabel m_GroupExp;

	/// <summary>
	/// Awake applies this as the local position, so a scene value is overwritten at startup.
	/// </summary>
	[DisplayName("初期位置")]
	[SerializeField]
	Vector3 m_InitPosition = new Vector3(0,-320,0);

	[DisplayName("経験値ゲージ")]
	[SerializeField]
	ExpGauge m_GaugeExp;

	[SerializeField]
	[DisplayName("テロップ")]
	Marquee m_Marquee;

	[DisplayName("バッジ制御")]
	[SerializeField]
	FooterBadgeController m_BadgeCtrl = null;

	[DisplayName("対戦ボタンのON")]
	[SerializeField]
	GameObject m_PvPEnableButton = null;

	[DisplayName("対戦ボタンのOFF")]
	[SerializeField]
	GameObject m_PvPDisableButton = null;

	/// <summary>
	/// テロップを取得する.
	/// </summary>
	public Marquee Telop { get { return m_Marquee; } }

	/// <summary>
	/// バッジ制御を取得する.
	/// </summary>
	public FooterBadgeController BadgeCtrl { get { return m_BadgeCtrl; } }

	//モードの決定ボタン等.
	UIButton[] m_ButtonDecideArray = null;
	/// <summary>
	/// Null until ReceiveLinkPrefab links the decide prefab.
	/// </summary>
	UILabel m_LabelButtonDecide = null;
	/// <summary>
	/// Text from SetSelectMenuButtonText is kept here so ReceiveLinkPrefab can apply it if the
	/// label arrives later.
	/// </summary>
	string m_TextButtonDecide = string.Empty;
	UILabel m_LabelButtonCancel = null;
	string m_TextButtonCancel = string.Empty;
	/// <summary>
	/// Gets the clicked menu index before any scene change. Returning false keeps the footer from
	/// switching scenes and leaves the handlers in place. After a switch the event is cleared, so
	/// handlers must be added again for each screen.
	/// </summary>
	public event Predicate<int> HookEvent = null;
	System.Action m_ClickButtonSelectMenuDecide = null;
	System.Action m_ClickButtonSelectMenuCancel = null;
	/// <summary>
	/// Set only by the string overload of SetSelectMenu and shown as the denominator by the other
	/// overloads; it stays 0 until that overload runs.
	/// </summary>
	int m_SelectMax = 0;

	/// <summary>
	/// Sorted copy of the global menu children, used by GetGlobalMenuObj.
	/// </summary>
	GameObject[] m_GlobalMenuList = null;

	/// <summary>
	/// 起動時に呼ばれる.
	/// </summary>
	void Awake() {
		transform.localPosition = m_InitPosition;

		int buttonIndex = 0;
		// Without a global menu, no buttons are wired and GetGlobalMenuObj returns null.
		if (m_ObjGlobalMenu != null) {
			int cnt = m_ObjGlobalMenu.transform.childCount;
			GameObject[] obj_array = new GameObject[cnt];
			for (int i = 0; i < cnt; i++) {
				obj_array[i] = m_ObjGlobalMenu.transform.GetChild(i).gameObject;
			}
			// Ordinal name order decides the indices, so a child named "A" gets index 0 ahead of
			// "B", whatever its place in the hierarchy.
			System.Array.Sort<GameObject>(
				obj_array,
				delegate(GameObject a, GameObject b) { return
					string.Compare(a.name, b.name);
				}
			);
			m_GlobalMenuList = obj_array;
			UIButton[] button_array = new UIButton[cnt];
			for (int i = 0; i < cnt; i++) {
				button_array[i] = obj_array[i].GetComponentInChildren<UIButton>();
			}
			
			foreach(UIButton button in button_array) {
				EventDelegate onClick = new EventDelegate();
				onClick.target = this;
				onClick.methodName = "OnClickButton";

				UIButtonParameter buttonParameter = button.gameObject.GetComponent<UIButtonParameter>();
				if(buttonParameter == null)
				{
					buttonParameter = button.gameObject.AddComponent<UIButtonParameter>();
				}
				// The index follows the sorted order and is stored on a UIButtonParameter, added
				// if the button lacks one. OnClickButton later receives it as a boxed int.
				buttonParameter.value = buttonIndex++;
				
				// The delegate reads the parameter component's "value" field when it fires, so it
				// passes the current stored number.
				onClick.parameters[0].obj = buttonParameter;
				onClick.parameters[0].field = "value";
				
				EventDelegate.Add(button.onClick, onClick);
			}
		}
		
		m_ObjSelectMenu.SafeActive(false);
	}

	/// <summary>
	/// 起動時以外で表示する.
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 非表示にする.
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 左メニューを表示する.
	/// </summary>
	public void EnableMenu() {
		m_ObjGlobalMenu.SetActive(true);
	}
	
	/// <summary>
	/// 左メニューを非表示にする.
	/// </summary>
	public void DisableMenu() {
		m_ObjGlobalMenu.SetActive(false);
	}

	/// <summary>
	/// テロップを表示する.
	/// </summary>
	public void EnableTelop()
	{
		if (m_Marquee != null)
		{
			m_Marquee.Enable();
		}
	}

	/// <summary>
	/// テロップを非表示にする.
	/// </summary>
	public void DisableTelop()
	{
		if (m_Marquee != null)
		{
			m_Marquee.Disable();
		}
	}

	/// <summary>
	/// UIButtonのイベント用.
	/// </summary>
	/// <param name="value">ボタンのパラメータ値.</param>
	public void OnClickButton(object value)
	{
		string menu_key = string.Empty;

		// A string value only gets logged. menu_no stays -1, which maps to no scene.
		if(value.GetType() == typeof(string))
		{
			menu_key = (string)value;
			CMNDebug.Log("OnClickButton: " + menu_key);
		}
		
		int menu_no = -1;
		if(value.GetType() == typeof(int))
		{
			menu_no = (int)value;
			CMNDebug.Log("OnClickButton: " + menu_no);
		}

		// Starts true so that, with no handler, the click always proceeds. With several handlers,
		// the multicast call returns only the last handler's result.
		bool used = true;

		if(HookEvent != null)
		{
			used &= HookEvent(menu_no); // イベント通知.
		}
		
		if (used == true)
		{
			HookEvent = null;
			string next_scene = string.Empty;

			// Sorted indices 0 to 6 map to scenes. For example, index 2 gives "PvpMenu". Any other
			// index leaves next_scene empty, so nothing changes.
			switch (menu_no)
			{
				case 0: next_scene = "Mypage"; break;
				case 1: next_scene = "Quest"; break;
				case 2: next_scene = "PvpMenu"; break;
				case 3: next_scene = "Formation"; break;
				case 4: next_scene = "Gacha"; break;
				case 5: next_scene = "Shop"; break;
				case 6: next_scene = "AppMenu"; break;
			}
			
			if (string.IsNullOrEmpty(next_scene) == false
				&& SceneBase.Instance != null)
			{
				// バックボタンをなしでシーン切替.
				FrontMenu.Instance.Header.ButtonBackFunction = null;
				// The header's back callback is cleared first, so its back button falls back to
				// the scene history after the switch.
				SceneBase.Instance.ChangeScene(next_scene, null, true, true);
			}
		}
	}

	/// <summary>
	/// Runs the callback given to InitSelectMenu, or does nothing if none was given.
	/// </summary>
	public void OnClickButtonSelectMenuDecide() {
		if(m_ClickButtonSelectMenuDecide != null)
		{
			m_ClickButtonSelectMenuDecide();
		}
	}

	public void OnClickButtonSelectMenuCancel() {
		if(m_ClickButtonSelectMenuCancel != null)
		{
			m_ClickButtonSelectMenuCancel();
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init() {
		// Returns to the global menu only when the select menu is showing. It does nothing if
		// either object is missing.
		if (m_ObjGlobalMenu != null && m_ObjSelectMenu != null) {
			if (m_ObjSelectMenu.activeInHierarchy) {
				m_ObjGlobalMenu.SetActive(true);
				m_ObjSelectMenu.SetActive(false);
			}
		}
	}

	/// <summary>
	/// メニューが変わる.
	/// </summary>
	public void ChangeMenu() {
		// Swaps whichever menu is active. If neither is active in the hierarchy, for example
		// because the footer is hidden, nothing changes.
		if (m_ObjGlobalMenu != null && m_ObjSelectMenu != null) {
			if (m_ObjGlobalMenu.activeInHierarchy) {
				m_ObjGlobalMenu.SetActive(false);
				m_ObjSelectMenu.SetActive(true);
			} else if (m_ObjSelectMenu.activeInHierarchy) {
				m_ObjGlobalMenu.SetActive(true);
				m_ObjSelectMenu.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 選択メニュー初期化処理.
	/// </summary>
	/// <param name="select_title">選択した項目の名前.</param>
	/// <param name="select_max">選択した項目の数（名前の横に出る）.</param>
	/// <param name="result_title">結果表示の項目名.</param>
	/// <param name="decideFunction">決定時の処理.</param>
	/// <param name="cancelFunction">キャンセル時の処理.</param>
	public void InitSelectMenu(string select_title, int select_max, string result_title, Action decideFunction = null, Action cancelFunction = null) {
		m_ClickButtonSelectMenuDecide = decideFunction;
		m_ClickButtonSelectMenuCancel = cancelFunction;
		// Starts at zero selected with a zero result, and hides the level and experience parts.
		SetSelectMenu(select_title, 0, select_max, result_title, 0);
	}

	/// <summary>
	/// 選択メニュー入力制御.
	/// </summary>
	/// <param name="select_num">選択数.</param>
	/// <param name="result_value">結果の値.</param>
	public void SetSelectMenu(int select_num, int result_value) {
		// With m_SelectMax 10 and select_num 3, this shows "3/10".
		m_GroupSelect.Value = select_num.ToString() + "/" + m_SelectMax;
		m_GroupResult.Value = result_value.ToString();

		// Zero selections disable every decide button. Buttons are only touched once the decide
		// prefab is linked.
		bool enableDecideButtons = (select_num > 0) ? true : false;

		if (m_ButtonDecideArray != null) {
			foreach (UIButton btn in m_ButtonDecideArray) {
				btn.isEnabled = enableDecideButtons;
			}
		}
	}

	/// <summary>
	/// 選択メニュー入力制御.
	/// </summary>
	/// <param name="select_num">選択数.</param>
	/// <param name="result_value">結果の値.</param>
	///経験値まで含めた新たなセット
	public void SetSelectMenu(int select_num, int result_value, int level_now, int level_max, bool level_up, int now_exp, int get_exp, int exp_from, int exp_to, bool over) {
		m_GroupSelect.SetActive(true);
		m_GroupResult.SetActive(true);
		m_GroupLevel.SetActive(true);
		m_GroupExp.SetActive(true);
		m_GaugeExp.gameObject.SetActive(true);

		// Titles come from text data ids rather than from caller strings, unlike the string
		// overload.
		m_GroupSelect.Title = TextData.GetText("Common", 20014);
		m_GroupSelect.Value = select_num.ToString() + "/" + m_SelectMax;
		m_GroupResult.Title = TextData.GetText("Common", 20015);
		m_GroupResult.Value = result_value.ToString();
		m_GroupExp.Title = TextData.GetText("Common", 20018);
		m_GroupExp.Value = get_exp.ToString();
		m_GroupLevel.Title = TextData.GetText("Common", 20017);

		// A level up wraps the current level in the color markup, e.g. level 5 of 50 shows the
		// marked 5 followed by "/50".
		string now_level = level_up ? "[FF0000]" + level_now.ToString() + "[-]" : level_now.ToString();
		m_GroupLevel.Value = now_level + "/" + level_max.ToString();


		m_GaugeExp.SetData(now_exp, get_exp, exp_from, exp_to, level_up, string.Empty);

		bool enableDecideButtons = (select_num > 0) ? true : false;

		// Over limit replaces the result text with the marked value and suffix, and disables
		// decide regardless of select_num.
		if(over) {
			m_GroupResult.Value = "[FF0000]" + result_value.ToString() + "(資金不足)[FFFFFF]";
			enableDecideButtons = false;
		}

		if (m_ButtonDecideArray != null) {
			foreach (UIButton btn in m_ButtonDecideArray) {
				btn.isEnabled = enableDecideButtons;
			}
		}
	}

	/// <summary>
	/// 選択メニュー入力制御.
	/// </summary>
	/// <param name="select_title">選択した項目の名前.</param>
	/// <param name="select_num">選択した項目の数（名前の横に出る）.</param>
	/// <param name="select_max">選択した項目の数（名前の横に出る）.</param>
	/// <param name="result_title">結果表示の項目名.</param>
	/// <param name="result_value">結果の値.</param>
	public void SetSelectMenu(string select_title, int select_num, int select_max, string result_title, int result_value) {
		m_GroupSelect.SetActive(true);
		m_GroupSelect.Title = select_title;
		// Values are only displayed here and the decide buttons are left as they are. The stored
		// maximum feeds later calls of the int overloads.
		m_GroupSelect.Value = select_num + "/" + select_max;
		m_GroupResult.SetActive(true);
		m_GroupResult.Title = result_title;
		m_GroupResult.Value = result_value.ToString();
		m_GroupLevel.SetActive(false);
		m_GroupExp.SetActive(false);
		m_GaugeExp.gameObject.SetActive(false);
		
		m_SelectMax = select_max;
	}

	/// <summary>
	/// 選択メニュー内のボタンの文字を変更.
	/// </summary>
	/// <param name="decide">決定.</param>
	/// <param name="cancel">キャンセル.</param>
	public void SetSelectMenuButtonText(string decide, string cancel) {
		// Cached so that ReceiveLinkPrefab can still apply the text if the labels are not linked
		// yet.
		m_TextButtonDecide = decide;
		m_TextButtonCancel = cancel;
		m_LabelButtonDecide.SafeText(decide);
		m_LabelButtonCancel.SafeText(cancel);
	}

	/// <summary>
	/// プレハブアタッチ後取得する.
	/// </summary>
	/// <param name="param">プレハブ送信パラメータ.</param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param) {
		UIButton[] btnObjArray = param.gmo.GetComponentsInChildren<UIButton>();
		UILabel btnLabel = param.gmo.GetComponentInChildren<UILabel>();

		// Prefab 0 is the decide button: every UIButton in it is kept for enabling, plus its first
		// label. Prefab 1 supplies only the cancel label. Other numbers are ignored.
		if (param.number == 0) {
			m_ButtonDecideArray = btnObjArray;
			m_LabelButtonDecide = btnLabel;
			if (string.IsNullOrEmpty(m_TextButtonDecide) == false) {
				m_LabelButtonDecide.SafeText(m_TextButtonDecide);
			}
		} else if (param.number == 1) {
			m_LabelButtonCancel = btnLabel;
			if (string.IsNullOrEmpty(m_TextButtonCancel) == false) {
				m_LabelButtonCancel.SafeText(m_TextButtonCancel);
			}
		}
	}

	public GameObject GetGlobalMenuObj(int _index)
	{
		if (m_GlobalMenuList == null
		    || m_GlobalMenuList.Length == 0)
			return null;

		// Out-of-range indices are clamped. With 7 entries, 9 gives entry 6 and -2 gives entry 0.
		int index = _index;
		if (index < 0)
			index = 0;
		if (index >= m_GlobalMenuList.Length)
			index = m_GlobalMenuList.Length - 1;

		return m_GlobalMenuList [index];
	}
	
	/// <summary>
	/// The two objects always show opposite states, and each one is skipped if unassigned.
	/// </summary>
	public void SetPvPActive(bool active)
	{
		if(m_PvPEnableButton != null)
		{
			m_PvPEnableButton.SafeActive(active);
		}
		if(m_PvPDisableButton != null)
		{
			m_PvPDisableButton.SafeActive(!active);
		}
	}
}
