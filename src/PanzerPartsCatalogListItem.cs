/*
 * Shows one row of a scrollable parts list and handles taps on it. The list adapter calls
 * OnItemShow with a Data entry, which stores the row index and selection callback. OnItemShow then
 * fills labels, texture, stats and the protect toggle through SetData. After that it sets the
 * selection cursor, order number, equipped or protected badges, and whether the row's button and
 * collider are active for the current mode. A null part turns the row into a remove entry.
 * OnClickButton reports taps to the callback and rewrites selection flags and numbers in the
 * shared adapter data, while the static Compare orders Data entries by a global sort setting.
 */
using UnityEngine;

/// <summary>
/// バトルパーツカタログのリストアイテム.
/// </summary>
public class PanzerPartsCatalogListItem : ListItemGeneric<PanzerPartsCatalogListItem.Data>
{
	// スタータス表示.
	[System.Serializable]
	public struct GroupLabelStatus
	{
		/// <summary>
		/// [タイトル].
		/// </summary>
		[DisplayName("タイトル")] public UILabel m_LabelTitle;

		/// <summary>
		/// [値].
		/// </summary>
		[DisplayName("値")] public UILabel m_LabelValue;

		/// <summary>
		/// 値設定(int型).
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="value">値</param>
		public void SetData(string title, int value)
		{
			UILabelExtension.SafeText(m_LabelTitle, title);
			UILabelExtension.SafeText(m_LabelValue, value.ToString());
		}

		/// <summary>
		/// String overload for values that arrive already formatted; the title and value labels are
		/// written independently, as in the int overload.
		/// </summary>
		public void SetData(string title, string value)
		{
			UILabelExtension.SafeText(m_LabelTitle, title);
			UILabelExtension.SafeText(m_LabelValue, value);
		}
	};

	/// <summary>
	/// 表示内容.
	/// </summary>
	public enum EDispMode : int
	{
		/// <summary>
		/// The mode picks the branch in OnClickButton: eCatalog and eRemodel pass taps to the
		/// callback without numbering, while eSell and eDetail take the numbered-selection path.
		/// </summary>
		eCatalog = 0,	///< カタログ(ActionEx / ClassEx).
		eSell,			///< 売却(ActionEx / ClassEx).
		eDetail,		///< 詳細(ActionEx / ClassEx).
		eRemodel,		///< 改造(ClassEx).
	};

	/// <summary>
	/// 表示情報.
	/// </summary>
	public enum EDispInfo : int
	{
		/// <summary>
		/// Each value indexes m_ObjInfoArray, so this order must match the array set in the
		/// inspector; ChangeDispInfo keeps exactly one of these panels active.
		/// </summary>
		eInfo1 = 0,	///< 武装情報.
		eInfo2,		///< 装甲情報.
		eInfo3,		///< 駆動情報.

		/// <summary>
		/// eMax sizes m_ObjInfoArray and bounds the loop in ChangeDispInfo; it is also the starting
		/// m_DispInfo, so the first ChangeDispInfo call in Awake is never skipped by its same-value
		/// check.
		/// </summary>
		eMax,
	};

	/// <summary>
	/// アイテムのデータ.
	/// </summary>
	public struct Data
	{
		/// <summary>
		/// 表示モード.
		/// </summary>
		public EDispMode mode;

		/// <summary>
		/// パーツデータ.
		/// </summary>
		public LantaTec.PanzerPartsData data;

		/// <summary>
		/// 編成データ.
		/// </summary>
		public bool isAffiliation;

		/// <summary>
		/// 選択ボタン押下関数.
		/// </summary>
		public System.Func<int, bool, int> onClickFunction;

		/// <summary>
		/// 攻撃範囲表示ボタン押下.
		/// </summary>
		public System.Action<string, string> onClickFunctionAttackRange;

		/// <summary>
		/// 選択.
		/// </summary>
		public bool selected;

		/// <summary>
		/// 選択順.
		/// </summary>
		public int selectNumber;

		/// <summary>
		/// 外すか.
		/// </summary>
		public bool remove;

		/// <summary>
		/// 外すボタンが有効か.
		/// </summary>
		public bool remove_active;
	};
	
	/// <summary>
	/// Row index from the last OnItemShow; SelectedItem compares adapter indices with it to mark
	/// this row as the only selected entry.
	/// </summary>
	int itemId;

	/// <summary>
	/// [選択カーソル].
	/// </summary>
	[DisplayName("選択カーソル")]
	[SerializeField] GameObject		m_ObjSelect;

	/// <summary>
	/// [BoxCollider[スクロール専用]].
	/// </summary>
	[DisplayName("BoxCollider[スクロール専用]")]
	[SerializeField] BoxCollider	m_ColliderListItem;

	/// <summary>
	/// [アイテム選択ボタン].
	/// </summary>
	[SerializeField] [DisplayName("アイテム選択ボタン")]
	UIButton					m_ButtonListItem;

	/// <summary>
	/// [表示情報(GameObject)].
	/// </summary>
	[SerializeField] [DisplayName("表示情報(GameObject)")]
	GameObject[]				m_ObjInfoArray = new GameObject[(int)EDispInfo.eMax];

	/// <summary>
	/// [パーツ(GameObject)].
	/// </summary>
	[SerializeField]
	[BeginGroup("パーツ[Parts]")]
	[DisplayName("パーツ(GameObject)")]
	GameObject					m_ObjParts;

	/// <summary>
	/// [パーツランク].
	/// </summary>
	[SerializeField] [DisplayName("パーツランク")]
	UILabel						m_LabelRank;

	/// <summary>
	/// [パーツ名].
	/// </summary>
	[SerializeField] [DisplayName("パーツ名")]
	UILabel						m_LabelName;

	/// <summary>
	/// [パーツタイプ名].
	/// </summary>
	[SerializeField] [DisplayName("パーツタイプ名")]
	UILabel						m_LabelType;

	/// <summary>
	/// [パーツ画像].
	/// </summary>
	[SerializeField]
	[DisplayName("パーツ画像")]
	[EndGroup]
	UITexture					m_TexParts;

	/// <summary>
	/// [攻撃].
	/// </summary>
	[SerializeField]
	[BeginGroup("武装パーツ")]
	[DisplayName("攻撃")]
	GroupLabelStatus			m_GroupAttack;

	/// <summary>
	/// [攻撃範囲ボタン].
	/// </summary>
	[SerializeField]
	[DisplayName("攻撃範囲")]
	UIButton	m_ButtonAttackRange;

	/// <summary>
	/// [照準].
	/// </summary>
	[SerializeField]
	[DisplayName("照準")]
	GroupLabelStatus			m_GroupHit;
	
	/// <summary>
	/// [装填速度].
	/// </summary>
	[SerializeField]
	[DisplayName("装填速度")]
	GroupLabelStatus			m_GroupLoadSpeed;

	/// <summary>
	/// [耐久].
	/// </summary>
	[SerializeField]
	[EndGroup]
	[BeginGroup("装甲パーツ")]
	[DisplayName("耐久")]
	GroupLabelStatus			m_GroupHp;

	/// <summary>
	/// [装甲].
	/// </summary>
	[SerializeField]
	[DisplayName("装甲")]
	GroupLabelStatus			m_GroupDefence;

	/// <summary>
	/// [機動].
	/// </summary>
	[SerializeField]
	[EndGroup]
	[BeginGroup("駆動パーツ")]
	[DisplayName("機動")]
	GroupLabelStatus			m_GroupEvade;

	/// <summary>
	/// [移動速度].
	/// </summary>
	[SerializeField]
	[DisplayName("移動速度")]
	GroupLabelStatus			m_GroupMoveSpeed;

	/// <summary>
	/// [地形適正].
	/// </summary>
	[SerializeField]
	[DisplayName("地形適正")]
	DisplayAptitude				m_Aptitude;

	/// <summary>
	/// [保護ボタン].
	/// </summary>
	[SerializeField] [DisplayName("保護ボタン")] [EndGroup]
	ProtectButton				m_Protect;

	/// <summary>
	/// [売却時装備状態].
	/// </summary>
	[SerializeField] [DisplayName("売却時装備状態")]
	GameObject					m_ObjSellCondition;
	/// <summary>
	/// Not serialized; Awake fills it from the first UILabel found under m_ObjSellCondition.
	/// </summary>
	UILabel						m_LabelSellCondition;

	/// <summary>
	/// [通常時装備状態].
	/// </summary>
	[SerializeField] [DisplayName("通常時装備状態")]
	GameObject					m_ObjCondition;

	/// <summary>
	/// [編成状態].
	/// </summary>
	[SerializeField] [DisplayName("編成状態")]
	GameObject					m_ObjFormationIcon;

	// 外す.
	/// <summary>
	/// [外す(GameObject)].
	/// </summary>
	[SerializeField]
	[BeginGroup("外す[Remove]")] [DisplayName("外す(GameObject)")]
	GameObject					m_ObjRemove;
	
	/// <summary>
	/// [外す(UILabel)].
	/// </summary>
	[SerializeField] [DisplayName("外す(UILabel)")]
	UILabel		m_LabelRemove;

	/// <summary>
	/// [外すボタン(GameObject)].
	/// </summary>
	[SerializeField] [DisplayName("外すボタン(GameObject)")] [EndGroup]
	GameObject					m_ObjRemoveButton;

	/// <summary>
	/// [外すボタン].
	/// </summary>
	UIButton					m_ButtonRemove;

	/// <summary>
	/// 表示モード.
	/// </summary>
	EDispMode					m_DispMode;

	/// <summary>
	/// 表示情報.
	/// </summary>
	EDispInfo					m_DispInfo = EDispInfo.eMax;
	
	/// <summary>
	/// パーツデータ.
	/// </summary>
	LantaTec.PanzerPartsData		m_PartsData;

	/// <summary>
	/// 選択ボタン押下関数.
	/// </summary>
	System.Func<int, bool, int> m_FuncSelectItem;

	/// <summary>
	/// 攻撃範囲ボタン押下関数.
	/// </summary>
	System.Action<string, string>	m_FuncAttackRange;

	/// <summary>
	/// 選択順数値.
	/// </summary>
	UILabel						m_LabelSelectNumber;

	/// <summary>
	/// 初期化.
	/// </summary>
	void Awake()
	{
		// 情報表示を初期化.
		ChangeDispInfo(EDispInfo.eInfo1);

		// These child lookups run once in Awake, before rows are filled, and each is skipped when
		// its parent object is not assigned.
		if(m_ObjSelect != null) {
			m_LabelSelectNumber = m_ObjSelect.GetComponentInChildren<UILabel>();
		}

		if(m_ObjSellCondition != null) {
			m_LabelSellCondition = m_ObjSellCondition.GetComponentInChildren<UILabel>();
		}
	
		if(m_ObjRemoveButton != null) {
			m_ButtonRemove = m_ObjRemoveButton.GetComponentInChildren<UIButton>();
		}
	}
	
	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="data">パーツデータ</param>
	/// <param name="mode">表示モード</param>
	/// <param name="func">攻撃範囲ボタン押下時に呼び出す関数</param>
	public void SetData(LantaTec.PanzerPartsData data, EDispMode mode, System.Action<string, string>  func = null)
	{
		// データを保存.
		m_PartsData = data;
		// Later branches and OnItemShow read m_DispMode rather than the argument, so it is stored
		// before anything else.
		m_DispMode = mode;
		m_FuncAttackRange = func;

		// オブジェクトの非表示を設定.
		m_ObjSelect.SafeActive(false);
		// Rows are reused, so every badge is hidden first; OnItemShow turns on the ones that apply
		// after this call returns.
		m_ObjSellCondition.SafeActive(false);
		m_ObjCondition.SafeActive(false);
		m_ObjFormationIcon.SafeActive(false);

		// はずす情報か.
		if(data == null) {
			// パーツ詳細を表示しない.
			m_ObjParts.SafeActive(false);

			// 外す情報を表示する.
			m_ObjRemove.SafeActive(true);

			// A row without a part becomes a remove entry: detail mode shows one message with no
			// button, and every other mode shows a different message with the remove button
			// visible.
			if(m_DispMode == EDispMode.eDetail) {
				m_LabelRemove.SafeText(DrariLia.TextData.GetText("Panzer", 81103));
				m_ObjRemoveButton.SafeActive(false);
			}
			else {
				m_LabelRemove.SafeText(DrariLia.TextData.GetText("Common", 20013));
				m_ObjRemoveButton.SafeActive(true);
			}
		}
		else {
			// パーツ詳細を表示する.
			m_ObjParts.SafeActive(true);

			// パーツ外す情報を表示しない.
			m_ObjRemove.SafeActive(false);

			// アイテムレアリティ.
			m_LabelRank.SafeText(AppUtil.ConvertRankPanzer(data.Rank));
			// 名称.
			m_LabelName.SafeText(data.ShortName);

			// Only PartsType 502, 503 and 504 write the type label; any other value leaves
			// whatever text an earlier use of this row wrote.
			if(data.PartsType == 502) {
				m_LabelType.SafeText(DrariLia.TextData.GetText("Common", 21200));
			}
			else if(data.PartsType == 503) {
				m_LabelType.SafeText(DrariLia.TextData.GetText("Common", 21201));
			}
			else if(data.PartsType == 504) {
				m_LabelType.SafeText(DrariLia.TextData.GetText("Common", 21202));
			}
			
			// 画像.
			if(m_TexParts != null) {
				// MakePixelPerfect runs after the texture change so the widget takes the size of
				// the new texture.
				AppUtil.ChangePanzerPartsTexture(m_TexParts, data.category, data.Rank);
				m_TexParts.MakePixelPerfect();
			}

			// ステータス.
			m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21203), data.Attack);
			m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21206), data.Hit);
			m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21208), data.LoadSpeed);

			m_GroupHp.SetData(DrariLia.TextData.GetText("Common", 21209), data.Hp);
			
			m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21204), data.Defense);

			m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21205), data.Evade);
			
			m_GroupMoveSpeed.SetData(DrariLia.TextData.GetText("Common", 21207), data.MovingForce);

			// 地形適正.
			if(m_Aptitude != null) {
				// Argument order here is uneven, snowfield, waterside, sands, which differs from
				// the bit order Compare builds for aptitude sorting.
				m_Aptitude.SetData(data.aptitude_uneven, data.aptitude_snowfield, data.aptitude_waterside, data.aptitude_sands, true);
			}

			// The panel is picked after m_PartsData is stored because ChangeDispInfo reads it for
			// the attack range button; a category outside these three keeps the previous panel.
			switch((LantaTec.ItemCategory)data.category) {
				case LantaTec.ItemCategory.ePartsWeapon:
					ChangeDispInfo(EDispInfo.eInfo1);
					break;
				case LantaTec.ItemCategory.ePartsArmor:
					ChangeDispInfo(EDispInfo.eInfo2);
					break;
				case LantaTec.ItemCategory.ePartsDrive:
					ChangeDispInfo(EDispInfo.eInfo3);
					break;
			}
		}

		// 保護ボタンの表示
		if(m_Protect != null) {
			// The protect toggle is hidden in detail and remodel modes and shown in catalog and
			// sell, but in sell mode its collider is off, so it only displays the state.
			if(m_DispMode == EDispMode.eDetail || m_DispMode == EDispMode.eRemodel) {
				m_Protect.Disable();
			}
			else {
				m_Protect.Enable();
				if (m_DispMode == EDispMode.eSell) {
					m_Protect.ColliderEnabled	=	false;
				}
				else {
					m_Protect.ColliderEnabled	=	true;
				}
			}
			// Remove rows skip this; for a part, the toggle loads IsProtect and gets
			// OnToggleValueChange, which writes changes back onto m_PartsData.
			if (data != null) {
				m_Protect.Value		=	data.IsProtect;
				m_Protect.SetData(data.category, data.parts_id, OnToggleValueChange);
			}
		}
	}

	/// <summary>
	/// 項目初期化.
	/// </summary>
	/// <param name="index">インデックス</param>
	/// <param name="item">アイテム</param>
	protected override void OnItemShow(int index, Data item)
	{
		// データIDを保存.
		itemId = index;

		// 親Adapterの更新関数.
		m_FuncSelectItem = item.onClickFunction;

		// データを設定する.
		SetData(item.data, item.mode, item.onClickFunctionAttackRange);

		// 編成状態を表示.
		m_ObjFormationIcon.SafeActive(item.isAffiliation);

		// s starts as the format text with an empty argument, which is what remodel mode shows;
		// every other mode replaces it with the entry's selectNumber.
		string s = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007), new string[] { string.Empty });

		// 選択カーソルの表示を設定.
		m_ObjSelect.SafeActive(item.selected);

		if (m_DispMode != EDispMode.eRemodel) {
			// 選択順を設定.
			s = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007), new string[] { item.selectNumber.ToString() });
		}

		// 選択順を表示.
		m_LabelSelectNumber.SafeText(s);

		// カタログ詳細の時は押せない、選択ボタンのコライダーを無効状態で初期化.
		if(m_ColliderListItem != null && m_ButtonListItem != null) {
			// The button is re-enabled on every show because a reused row may have been disabled
			// by the sell/remodel branch below.
			m_ButtonListItem.isEnabled = true;

			// Both branches start with the collider off; it is switched on only for equipped or
			// protected parts in sell and remodel, where it replaces the disabled button.
			if(m_DispMode == EDispMode.eCatalog) {
				m_ColliderListItem.enabled = false;
				m_ObjCondition.SafeActive(m_PartsData != null && m_PartsData.IsEquip);	// 通常中に装備された時に表示.
			}
			else {
				m_ColliderListItem.enabled = false;

				if(m_DispMode == EDispMode.eSell || m_DispMode == EDispMode.eRemodel) {
					if(m_PartsData != null) {
						// Protected wins over equipped: a part that is both shows only the
						// protected text and stays unpressable, even in remodel mode.
						if(m_PartsData.IsEquip || m_PartsData.IsProtect) {
							m_ButtonListItem.isEnabled = false;
							m_ColliderListItem.enabled = true;
							if(m_PartsData.IsProtect) {
								m_ObjSellCondition.SafeActive(true);
								m_LabelSellCondition.SafeText(DrariLia.TextData.GetText("Common", 20008));
							}
							else if(m_PartsData.IsEquip) {
								m_ObjSellCondition.SafeActive(true);
								m_LabelSellCondition.SafeText(DrariLia.TextData.GetText("Common", 20009));

								// In remodel, an equipped but unprotected part keeps its equipped
								// badge yet is pressable again.
								if (m_DispMode == EDispMode.eRemodel) {
									// 改造の時は装備ボタンを有効にしておく
									m_ButtonListItem.isEnabled = true;
									m_ColliderListItem.enabled = false;
								}
								else if(m_DispMode == EDispMode.eSell) {
									m_ObjCondition.SafeActive(false);
								}
							}
						}
					}
					else if(item.remove) {
						// 外すボタンを有効.
						if(m_ButtonRemove != null) {
							// Reached only for remove rows in sell or remodel mode with
							// item.remove set; otherwise m_ButtonRemove keeps its earlier state.
							m_ButtonRemove.isEnabled = item.remove_active;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 項目削除.
	/// </summary>
	/// <param name="index">インデックス</param>
	/// <param name="item">アイテム</param>
	protected override void OnItemHide(int index, Data item)
	{
	}

	/// <summary>
	/// 項目解放.
	/// </summary>
	/// <param name="index">インデックス</param>
	/// <param name="item">アイテム</param>
	protected override void OnItemRelease(int index, Data item)
	{
	}

	/// <summary>
	/// 選択中のものを設定.
	/// </summary>
	void SelectedItem()
	{
		// Data is a struct, so each modified copy must be assigned back to the adapter; after the
		// loop only the entry at itemId has selected set.
		int count = parentAdapter.ItemCount;
		for(int i = 0; i < count; i++) {
			Data data = (Data)parentAdapter[i];
			data.selected = (i == itemId);
			parentAdapter[i] = data;
		}
	}

	/// <summary>
	/// データ切り替えボタン押下イベント.
	/// </summary>
	public void OnClickButton()
	{
		// Remodel marks the tapped row as the sole selection in the adapter before calling back,
		// and the callback's return value is ignored.
		if(m_DispMode == EDispMode.eRemodel) {
			//	改造時だけはこの仕様、登録したパーツを押したものだけ選択状態とするように
			SelectedItem();
			// A remove row has no part and is reported as id -1.
			int itemID = ItemData.data != null ? ItemData.data.parts_id : -1;
			if (m_FuncSelectItem != null) {
				m_FuncSelectItem(itemID, ItemData.selected);
			}
		}
		else if(m_DispMode == EDispMode.eCatalog) {
			// Catalog passes the current selected flag unchanged and leaves selection state to the
			// callback.
			int itemID = ItemData.data != null ? ItemData.data.parts_id : -1;
			if(m_FuncSelectItem != null) {
				m_FuncSelectItem(itemID, ItemData.selected);
			}
		}
		else {
			if(m_FuncSelectItem != null) {
				int itemID = ItemData.data != null ? ItemData.data.parts_id : -1;
				// The callback is asked to toggle this row: a negative result deselects it, a
				// positive one is the new selection number, and zero changes nothing.
				int num = m_FuncSelectItem(itemID, !ItemData.selected);

				Data data = ItemData;

				// Later selections move down one to keep numbers contiguous. For example, with
				// rows numbered 1, 2, 3, deselecting row 2 turns row 3 into 2. The tapped row
				// itself fails the strict greater-than test and ends with -1.
				if(num < 0) {
					int count = parentAdapter.ItemCount;
					for(int i = 0; i < count; i++) {
						Data set_data = (Data)parentAdapter[i];
						if(set_data.selected && set_data.selectNumber > data.selectNumber) {
							set_data.selectNumber--;
							parentAdapter[i] = set_data;
						}
					}

					data.selected = false;
					data.selectNumber = -1;

					ItemData = data;
				}
				else if(num > 0) {
					// The flag is toggled rather than forced to true, and the returned number is
					// stored either way.
					data.selected = !data.selected;
					data.selectNumber = num;

					ItemData = data;
				}
			}
		}
	}

	/// <summary>
	/// パーツを外すボタンをクリック.
	/// </summary>
	public void OnClickButtonRemove()
	{
		// Remove rows take the same path as a normal tap, where the missing part is sent as id -1.
		OnClickButton();
	}

	/// <summary>
	/// 攻撃範囲表示ボタンをクリック.
	/// </summary>
	public void OnClickButtonAttackRange()
	{
		// Does nothing without a callback or on a remove row; otherwise it passes the part's
		// AttackRange and ModelResource strings.
		if(m_FuncAttackRange != null) {
			if(m_PartsData != null) {
				m_FuncAttackRange(m_PartsData.AttackRange, m_PartsData.ModelResource);
			}
		}
	}

	/// <summary>
	/// 比較.
	/// </summary>
	public static int	Compare(Data x, Data y)
	{
		// An entry with no part data (the remove row) sorts before every part.
		if(x.data == null || y.data == null) {
			// When both entries are null, the -1 and +1 cancel and the result is 0.
			return((x.data == null ? -1 : 0) + (y.data == null ? 1 : 0));
		}

		// Both keys start at 0 and isUp at true, so a sort type not listed below ties every pair
		// and falls through to the ascending item_id and parts_id tiebreaks.
		int	vx	=	0;
		int	vy	=	0;

		// The sort key is read from global runtime data on every comparison, so it must not change
		// while a sort is running. Remodel rows, the parts change's list, use that screen's key.
		LantaTec.ESortTypeParam	sortTypeParam	=	(LantaTec.ESortTypeParam)(x.mode == EDispMode.eRemodel ? LantaTec.RuntimeData.PartsChangeSortTypeParam : LantaTec.RuntimeData.PartsCatalogSortTypeParam);
		bool	isUp					=	true;

		switch(sortTypeParam) {
			case LantaTec.ESortTypeParam.eDateUp:
			case LantaTec.ESortTypeParam.eDateDown:
				vx	=	x.data.parts_id;
				vy	=	y.data.parts_id;
				// Date and rank sort ascending on their Down setting and descending on Up, the
				// reverse of every other key below, where Up means ascending.
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eDateDown;
				break;
			case LantaTec.ESortTypeParam.eRankUp:
			case LantaTec.ESortTypeParam.eRankDown:
				vx	=	x.data.Rank;
				vy	=	y.data.Rank;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eRankDown;
				break;
			case LantaTec.ESortTypeParam.ePriceUp:
			case LantaTec.ESortTypeParam.ePriceDown:
				vx	=	x.data.sell_price;
				vy	=	y.data.sell_price;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.ePriceUp;
				break;
			case LantaTec.ESortTypeParam.eAptitudeUp:
			case LantaTec.ESortTypeParam.eAptitudeDown: {
				vx	=	0;
				// Each terrain flag sets one bit (uneven 1, waterside 2, snowfield 4, sands 8);
				// uneven plus sands gives 9. A part with none becomes int.MaxValue, so it comes
				// last ascending and first descending.
				if(x.data.aptitude_uneven) {
					vx	|=	(1<<0);
				}
				if(x.data.aptitude_waterside) {
					vx	|=	(1<<1);
				}
				if(x.data.aptitude_snowfield) {
					vx	|=	(1<<2);
				}
				if(x.data.aptitude_sands) {
					vx	|=	(1<<3);
				}
				if(vx == 0) {
					vx =	int.MaxValue;
				}
				vy	=	0;
				if(y.data.aptitude_uneven) {
					vy	|=	(1<<0);
				}
				if(y.data.aptitude_waterside) {
					vy	|=	(1<<1);
				}
				if(y.data.aptitude_snowfield) {
					vy	|=	(1<<2);
				}
				if(y.data.aptitude_sands) {
					vy	|=	(1<<3);
				}
				if(vy == 0) {
					vy =	int.MaxValue;
				}
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eAptitudeUp;
			}	break;
			case LantaTec.ESortTypeParam.eUniqueIDUp:
			case LantaTec.ESortTypeParam.eUniqueIDDown: {
				vx	=	x.data.model_id;
				vy	=	y.data.model_id;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eUniqueIDUp;
			}	break;
			case LantaTec.ESortTypeParam.eAttackUp:
			case LantaTec.ESortTypeParam.eAttackDown: {
				vx	=	x.data.Attack;
				vy	=	y.data.Attack;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eAttackUp;
			}	break;
			case LantaTec.ESortTypeParam.eHitUp:
			case LantaTec.ESortTypeParam.eHitDown: {
				vx	=	x.data.Hit;
				vy	=	y.data.Hit;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eHitUp;
			}	break;
			case LantaTec.ESortTypeParam.eLoadSpeedUp:
			case LantaTec.ESortTypeParam.eLoadSpeedDown: {
				vx	=	x.data.LoadSpeed;
				vy	=	y.data.LoadSpeed;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eLoadSpeedUp;
			}	break;
			case LantaTec.ESortTypeParam.eDefenseUp:
			case LantaTec.ESortTypeParam.eDefenseDown: {
				vx	=	x.data.Defense;
				vy	=	y.data.Defense;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eDefenseUp;
			}	break;
			case LantaTec.ESortTypeParam.eEvadeUp:
			case LantaTec.ESortTypeParam.eEvadeDown: {
				// This key reads the member evade, not the Evade shown in the row's stat group.
				vx	=	x.data.evade;
				vy	=	y.data.evade;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eEvadeUp;
			}	break;
			case LantaTec.ESortTypeParam.eMoveUp:
			case LantaTec.ESortTypeParam.eMoveDown: {
				vx	=	x.data.MovingForce;
				vy	=	y.data.MovingForce;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eMoveUp;
			}	break;
			case LantaTec.ESortTypeParam.eHpUp:
			case LantaTec.ESortTypeParam.eHpDown: {
				vx	=	x.data.Hp;
				vy	=	y.data.Hp;
				isUp					=	sortTypeParam == LantaTec.ESortTypeParam.eHpUp;
			}	break;
		}

		// Ties fall back to item_id, then parts_id, in the key's direction. Two rank-3 parts under
		// eRankUp, which is descending, end up ordered by item_id descending.
		if(vx == vy) {
			vx	=	x.data.item_id;
			vy	=	y.data.item_id;
			if(vx == vy) {
				// 数値が同じならパーツIDの順序で出力する.
				vx	=	x.data.parts_id;
				vy	=	y.data.parts_id;
			}
		}

		// The result is 0 only when the key, item_id and parts_id all match.
		if(isUp == true) {
			if(vx < vy) {
				return(-1);
			}
			else
			if(vx > vy) {
				return(+1);
			}
		}
		else {
			if(vx < vy) {
				return(+1);
			}
			else
			if(vx > vy) {
				return(-1);
			}
		}
		return(0);
	}

	/// <summary>
	/// 表示モードを変更.
	/// </summary>
	void ChangeDispMode(EDispMode mode)
	{
		// 現在と同じものならスルー.
		if(m_DispMode == mode) return;

		// Pushes the new mode to every adapter entry and clears all selections, storing
		// selectNumber 0 rather than the -1 a deselect in OnClickButton writes.
		m_DispMode = mode;

		// 選択順を初期化、選択解除.
		int count = parentAdapter.ItemCount;
		for(int i = 0; i < count; i++) {
			Data data = (Data)parentAdapter[i];
			data.mode = mode;
			data.selected = false;
			data.selectNumber = 0;
			parentAdapter[i] = data;
		}
	}

	/// <summary>
	/// 表示情報を変更.
	/// </summary>
	void ChangeDispInfo(EDispInfo info)
	{
		// 現在と同じものならスルー.
		if(m_DispInfo == info) return;

		// Turns on only the panel whose index equals info; the loop reads indices up to eMax, so
		// the array must hold at least three entries.
		m_DispInfo = info;

		if(m_ObjInfoArray != null) {
			for(int i = 0; i < ((int)EDispInfo.eMax); i++) {
				m_ObjInfoArray[i].SafeActive((int)info == i);
			}
		}

		if(m_ButtonAttackRange != null) {
			if(m_PartsData != null) {
				// The attack range button is enabled only for PartsType 502 on the eInfo1 panel;
				// without part data it keeps its previous state.
				if(m_PartsData.PartsType == 502 && m_DispInfo == PanzerPartsCatalogListItem.EDispInfo.eInfo1) {
					m_ButtonAttackRange.isEnabled = true;
				}
				else {
					m_ButtonAttackRange.isEnabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Callback for the protect toggle: it writes the flag onto the part object, which OnItemShow
	/// reads to make protected parts unpressable in sell and remodel.
	/// </summary>
	public void OnToggleValueChange(bool value)
	{
		if(m_PartsData != null) {
			m_PartsData.IsProtect = value;
		}
	}
};
