/*
 * Renders one tank row for a catalog, buy or sell list, filling an icon, rank, six stat groups
 * with part ranks, cost, seat count and terrain aptitude from the PanzerData in each Data record.
 * OnItemShow copies the record's mode, data and click callback into fields, and SetData then reads
 * those fields, so they must be set first. A click hands the tank id to the stored callback, whose
 * result either numbers this row as selected or deselects it and closes the numbering gap in the
 * parent adapter's other rows. Compare orders records by the sort type held in RuntimeData,
 * breaking ties by item_id, then tank_id.
 */
using System;
using UnityEngine;

/// <summary>
/// 戦車図鑑アイテム.
/// </summary>
public class PanzerCatalogListItem : ListItemGeneric<PanzerCatalogListItem.Data>
{
	/// <summary>
	/// 表示情報.
	/// </summary>
	public enum EDispInfo
	{
		/// <summary>
		/// 情報１.
		/// </summary>
		eInfo1 = 0,
		/// <summary>
		/// 情報２.
		/// </summary>
		eInfo2,
		/// <summary>
		/// Count of info pages; it sizes m_ObjInfoArray and bounds the loop in ChangeDispInfo.
		/// </summary>
		eMax
	}

	/// <summary>
	/// Data.
	/// </summary>
	public struct Data
	{
		public EDispMode mode;
		public bool selected;
		/// <summary>
		/// Shown through the selection cursor label while selected; set from a positive click
		/// result, -1 after deselecting and 0 after ChangeDispMode.
		/// </summary>
		public int selectNumber;
		public LantaTec.PanzerData data;
		/// <summary>
		/// Receives tank_id and the requested new selected state; a negative result deselects, a
		/// positive one becomes the selection number, and zero leaves the row unchanged.
		/// </summary>
		public Func<int, bool, int> onClickFunction;
	}

	/// <summary>
	/// 状態.
	/// </summary>
	public enum EDispMode
	{
		eCatalog = 0,
		eBuy,
		eSell
	}

	/// <summary>
	/// Row index from OnItemShow; SelectedItem compares adapter indices against it.
	/// </summary>
	private int itemId;
	[SerializeField]
	[DisplayName("PanzerIcon")]
	private PanzerIcon m_PanzerIcon;

	[SerializeField]
	[DisplayName("選択カーソル")]
	private GameObject m_ObjSelect;
	/// <summary>
	/// Found in Awake among the children of m_ObjSelect; null when that object is unset.
	/// </summary>
	private UILabel m_LabelSelect;

	[SerializeField]
	[DisplayName("ListItemボタン")]
	private UIButton m_ButtonListItem;

	/// <summary>
	/// One status row of title, value and part rank labels, filled by SetData.
	/// </summary>
	[Serializable]
	/// <summary>
	/// グループラベルステータス.
	/// </summary>
	public struct GroupLabelStatus
	{
		[DisplayName("タイトル")]
		public UILabel m_LabelTitle;
		[DisplayName("値")]
		public UILabel m_LabelValue;
		[DisplayName("パーツランク")]
		public UILabel m_LabelRank;

		/// <summary>
		/// デフォルトサイズ.
		/// </summary>
		private int defaultFontSize;

		/// <summary>
		/// Set.
		/// </summary>
		/// <param name="value">全ての値.</param>
		public void SetData(string title, int value, string rank)
		{
			// Converts the number to text and defers to the string overload.
			SetData(title, value.ToString(), rank);
		}
		/// <summary>
		/// Set.
		/// </summary>
		public void SetData(string title, string value, string rank)
		{
			// タイトル.
			UILabelExtension.SafeText(m_LabelTitle, title);

			// 値.
			UILabelExtension.SafeText(m_LabelValue, value.ToString());

			// パーツランク.
			if(m_LabelRank != null)
			{
				// Falls back to size 18 when there is no value label.
				int valueFontSize = m_LabelValue != null ? m_LabelValue.fontSize : 18;
				// Zero means not yet captured, so the rank label's authored size is stored on the
				// first call; since SetData runs on the struct field itself, the cached size
				// persists between calls.
				if(defaultFontSize == 0)
				{
					defaultFontSize = m_LabelRank.fontSize;
				}
				// A rank of "-" takes the value label's size so the placeholder matches the value;
				// any other rank restores the cached size, undoing an earlier "-".
				m_LabelRank.fontSize = rank == "-" ? valueFontSize : defaultFontSize;
			}
			UILabelExtension.SafeText(m_LabelRank, rank);
		}
	}

	[SerializeField]
	[DisplayName("ランク")]
	[BeginGroup("ステータス")]
	private UILabel m_LabelRank;

	[SerializeField]
	[DisplayName("攻撃")]
	private GroupLabelStatus m_GroupAttack;

	[SerializeField]
	[DisplayName("装甲")]
	private GroupLabelStatus m_GroupDefence;

	[SerializeField]
	[DisplayName("機動")]
	private GroupLabelStatus m_GroupEvade;

	[SerializeField]
	[DisplayName("照準")]
	private GroupLabelStatus m_GroupHit;

	[SerializeField]
	[DisplayName("装填速度")]
	private GroupLabelStatus m_GroupLoadSpeed;

	[SerializeField]
	[DisplayName("移動速度")]
	private GroupLabelStatus m_GroupMoveSpeed;

	[SerializeField]
	[DisplayName("コスト")]
	private GroupLabelStatus m_GroupCost;

	[SerializeField]
	[DisplayName("搭乗可能数")]
	private GroupLabelStatus m_GroupSeatCount;

	[SerializeField]
	[DisplayName("地形適正")]
	[EndGroup]
	private DisplayAptitude m_Aptitude;

	[SerializeField]
	[DisplayName("表示情報(GameObject)")]
	private GameObject[] m_ObjInfoArray = new GameObject[(int)EDispInfo.eMax];



	[SerializeField]
	[DisplayName("状態")]
	private GameObject m_ObjCondition;
	private UILabel m_LabelCondition;

	[SerializeField]
	[DisplayName("状態アイコン")]
	private GameObject m_ObjStatusIcon;
	private UISprite m_SpriteStatusIcon;

    [SerializeField]
	[DisplayName("保護ボタン")]
	private ProtectButton m_Protect;

	/// <summary>
	/// Mode of the currently shown record; decides protect clickability and button disabling.
	/// </summary>
	private EDispMode m_DispMode;

	private LantaTec.PanzerData m_PanzerData;

	private Func<int, bool, int> m_ClickButtonFunction;

	/// <summary>
	///  Awake.
	/// </summary>
	void Awake()
	{
		if (m_ObjSelect != null)
		{
			m_LabelSelect = m_ObjSelect.GetComponentInChildren<UILabel>();
		}
		// Shows info page 0 and hides the rest.
		ChangeDispInfo((int)EDispInfo.eInfo1);

		if (m_ObjCondition != null)
		{
			m_LabelCondition = m_ObjCondition.GetComponentInChildren<UILabel>();
		}
		if (m_ObjStatusIcon != null)
		{
			m_SpriteStatusIcon = m_ObjStatusIcon.GetComponentInChildren<UISprite>();
		}
	}

	/// <summary>
	/// Set.
	/// </summary>
	private void SetData(Data item)
	{
		// パンツァーアイコン.
		if (m_PanzerIcon != null)
		{
			// Reads m_PanzerData rather than the item argument, so OnItemShow must assign that
			// field before calling SetData.
			m_PanzerIcon.SetData(m_PanzerData, LantaTec.EPanzerTextureType.eFullLD);
		}

		// ランク.
		UILabelExtension.SafeText(m_LabelRank, AppUtil.ConvertRankPanzer(m_PanzerData.Rank));

		// Placeholder text used for both value and rank when the part behind a stat is missing.
		string noData = DrariLia.TextData.GetText("Common", 20002);

		// 攻撃.
		if(m_PanzerData.parts_weapon == null)
		{
			// Attack, aim and load speed all depend on the weapon part and show its rank; if it is
			// null each shows the placeholder.
			m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21100), noData, noData);
		}
		else
		{
			m_GroupAttack.SetData(DrariLia.TextData.GetText("Common", 21100), m_PanzerData.Attack, AppUtil.ConvertRankPanzer(m_PanzerData.parts_weapon.Rank));
		}

		// 装甲.
		if(m_PanzerData.parts_armor == null)
		{
			m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21101), noData, noData);
		}
		else
		{
			m_GroupDefence.SetData(DrariLia.TextData.GetText("Common", 21101), m_PanzerData.Defense, AppUtil.ConvertRankPanzer(m_PanzerData.parts_armor.Rank));
		}

		// 機動.
		if(m_PanzerData.parts_drive == null)
		{
			// Evade and move speed both depend on the drive part and show its rank.
			m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21102), noData, noData);
		}
		else
		{
			m_GroupEvade.SetData(DrariLia.TextData.GetText("Common", 21102), m_PanzerData.Evade, AppUtil.ConvertRankPanzer(m_PanzerData.parts_drive.Rank));
		}
		// 照準.
		if(m_PanzerData.parts_weapon == null)
		{
			m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21103), noData, noData);
		}
		else
		{
			m_GroupHit.SetData(DrariLia.TextData.GetText("Common", 21103), m_PanzerData.Hit, AppUtil.ConvertRankPanzer(m_PanzerData.parts_weapon.Rank));
		}
		// 装填速度.
		if(m_PanzerData.parts_weapon == null)
		{
			m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21105), noData, noData);
		}
		else
		{
			m_GroupLoadSpeed.SetData(DrariLia.TextData.GetText("Common", 21105), m_PanzerData.LoadSpeed, AppUtil.ConvertRankPanzer(m_PanzerData.parts_weapon.Rank));
		}
		// 移動速度.
		if(m_PanzerData.parts_drive == null)
		{
			m_GroupMoveSpeed.SetData(DrariLia.TextData.GetText("Common", 21104), noData, noData);
		}
		else
		{
			m_GroupMoveSpeed.SetData(DrariLia.TextData.GetText("Common", 21104), m_PanzerData.Move, AppUtil.ConvertRankPanzer(m_PanzerData.parts_drive.Rank));
		}
		// コスト.
		m_GroupCost.SetData(DrariLia.TextData.GetText("Common", 21111), m_PanzerData.Cost, string.Empty);
		// 搭乗可能数.
		m_GroupSeatCount.SetData(DrariLia.TextData.GetText("Common", 21112), m_PanzerData.SeatCount, string.Empty);

		// 地形.
		if(m_Aptitude != null)
		{
			// Aptitude flags go in the order uneven, snowfield, waterside, sands, with true passed
			// as the last argument every time.
			m_Aptitude.SetData(m_PanzerData.IsAptitude(LantaTec.EAptitude.eUneven), m_PanzerData.IsAptitude(LantaTec.EAptitude.eSnowfield), m_PanzerData.IsAptitude(LantaTec.EAptitude.eWaterside), m_PanzerData.IsAptitude(LantaTec.EAptitude.eSands), true);
		}
	}

	/// <summary>
	/// Item show.
	/// </summary>
	protected override void OnItemShow(int index, Data item)
	{	
		// These three fields feed SetData, OnClickButton and SelectedItem, so they are set before
		// anything else.
		itemId = index;
		m_DispMode = item.mode;
		m_PanzerData = item.data;

		// 選択カーソル.
		m_ObjSelect.SafeActive(item.selected);

		// 選択カーソル(購入/売却用).
		if (item.selected)
		{
			// Formats the selection number into the cursor text, e.g. a selectNumber of 2 is
			// passed as "2".
			string str = CMNUtil.StrFormat(DrariLia.TextData.GetText("Common", 20007),
				new string[]{
				item.selectNumber.ToString()});

			UILabelExtension.SafeText(m_LabelSelect, str);
		}

		// Stored so that OnClickButton can call it later for this record.
		m_ClickButtonFunction = item.onClickFunction;

		// Data設定.
		SetData(item);

		// 表示/非表示.
		m_ObjCondition.SafeActive(false);

		// 保護.
		if(m_Protect != null)
		{
			m_Protect.Value = m_PanzerData.IsProtect;
			// OnToggleValueChange is passed as the callback, so toggling the button writes
			// IsProtect back into the data.
			m_Protect.SetData(m_PanzerData.category, m_PanzerData.tank_id, OnToggleValueChange);
			// In sell mode the protect toggle cannot be clicked.
			if (m_DispMode == EDispMode.eSell)
			{
				m_Protect.ColliderEnabled = false;
			}
			else
			{
				m_Protect.ColliderEnabled = true;
			}
		}

		// ボタン基本は押下可能.
		if (m_ButtonListItem != null)
		{
			// Reset on every show, so a disabled state from an earlier record does not remain.
			m_ButtonListItem.isEnabled = true;

			// Outside catalog mode, a tank that is in a platoon, protected, failed or under repair
			// cannot be pressed; only protected and platoon tanks get a condition label, with
			// protection taking precedence, while failure or repair disables the button without
			// text.
			if (m_DispMode != EDispMode.eCatalog)
			{
				if (m_PanzerData.IsAffiliationPlatoon || 
					m_PanzerData.IsProtect || 
					m_PanzerData.IsFailure || 
					m_PanzerData.IsRepair)
				{
					if (m_PanzerData.IsProtect)
					{
						// 保護中.
						m_ObjCondition.SafeActive(true);
						UILabelExtension.SafeText(m_LabelCondition, DrariLia.TextData.GetText("Common", 20008));
					}
					else if(m_PanzerData.IsAffiliationPlatoon)
					{
						// 隊編成中.
						m_ObjCondition.SafeActive(true);
						UILabelExtension.SafeText(m_LabelCondition, DrariLia.TextData.GetText("Common", 20010));
					}
					m_ButtonListItem.isEnabled = false;
				}
			}
		}

		// 状態アイコン.
		if (m_SpriteStatusIcon != null)
		{
			// Not-IsOrganization gives the broken mark, otherwise platoon membership gives the
			// formation mark; with neither, iconName stays empty and the icon is hidden.
			string iconName = string.Empty;

			if(!m_PanzerData.IsOrganization)
			{
				// 使えない戦車.
				iconName = "mrk_broken";
			}
			else if(m_PanzerData.IsAffiliationPlatoon)
			{
				// 隊編成済.
				iconName = "mrk_icon_panzer_formation";
			}

			if (string.IsNullOrEmpty(iconName))
			{
				m_ObjStatusIcon.SafeActive(false);
			}
			else
			{
				m_SpriteStatusIcon.spriteName = iconName;
				m_ObjStatusIcon.SafeActive(true);
			}
		}
	}

	/// <summary>
	/// Item hide.
	/// </summary>
	protected override void OnItemHide(int index, Data item)
	{
		// Nothing.
	}

	/// <summary>
	/// Item release.
	/// </summary>
	protected override void OnItemRelease(int index, Data item)
	{
		// Nothing.
	}

	/// <summary>
	/// Writes every record back with selected true only at the index equal to itemId, leaving one
	/// selected row.
	/// </summary>
	private void SelectedItem()
	{
		int count = parentAdapter.ItemCount;

		for (int i = 0; i < count; ++i)
		{
			Data item = (Data)parentAdapter[i];
			item.selected = i == itemId;
			parentAdapter[i] = item;
		}
	}

	/// <summary>
	/// Ons the click button.
	/// </summary>
	public void OnClickButton()
	{
		if (m_ClickButtonFunction != null)
		{
			// A record without PanzerData ignores the click.
			if (ItemData.data != null)
			{
				int tankID = ItemData.data.tank_id;
				// Asks for the opposite of the current selection state.
				int res = m_ClickButtonFunction.Invoke(tankID, !ItemData.selected);
				Data selectedData = ItemData;
				// Deselecting renumbers the other selected rows: with selections 1, 2, 3,
				// deselecting 2 turns 3 into 2; this row then becomes unselected with number -1.
				if(res < 0)
				{
					// 選択解除.
					int count = parentAdapter.ItemCount;
					for (int i = 0; i < count; ++i)
					{
						Data item = (Data)parentAdapter[i];
						if (item.selected && item.selectNumber > selectedData.selectNumber)
						{
							item.selectNumber -= 1;
							parentAdapter[i] = item;
						}
					}
					selectedData.selected = false;
					selectedData.selectNumber = -1;
					ItemData = selectedData;
				}
				else if(res > 0)
				{
					// 選択.
					selectedData.selected = !selectedData.selected;
					// On a positive result the toggled row takes that result as its selection
					// number.
					selectedData.selectNumber = res;
					ItemData = selectedData;
				}
			}
		}
	}

	/// <summary>
	/// 比較.
	/// </summary>
	/// <returns>0 は X = Y. -1 は X < Y. 1 は X > Y.</returns>
	public static int Compare(Data x, Data y)
	{
		// A record lacking data compares as less, whichever argument it is.
		if (x.data == null || y.data == null)
		{
			return -1;
		}

		int xValue = 0;
		int yValue = 0;

		// The sort type is read from global state on every comparison.
		LantaTec.ESortTypeParam sortType = (LantaTec.ESortTypeParam)LantaTec.RuntimeData.PanzerCatalogSortTypeParam;

		// True sorts smaller values first; an unlisted sort type leaves both values 0, so ordering
		// falls to the tie-breakers in ascending order.
		bool isDown = true;

		switch (sortType) 
		{
		// 入手.
		case LantaTec.ESortTypeParam.eDateUp:
		case LantaTec.ESortTypeParam.eDateDown:
				xValue = x.data.tank_id;
				yValue = y.data.tank_id;
				// Date sorting uses tank_id; for date and rank the Down types sort ascending,
				// while for unique id and price the Up types do.
				isDown = sortType == LantaTec.ESortTypeParam.eDateDown;
				break;
		// 階級.
		case LantaTec.ESortTypeParam.eRankUp:
		case LantaTec.ESortTypeParam.eRankDown:
				xValue = x.data.Rank;
				yValue = y.data.Rank;
				isDown = sortType == LantaTec.ESortTypeParam.eRankDown;
				break;
		// 種類.
		case LantaTec.ESortTypeParam.eUniqueIDUp:
		case LantaTec.ESortTypeParam.eUniqueIDDown:
				xValue = x.data.model_id;
				yValue = y.data.model_id;
				isDown = sortType == LantaTec.ESortTypeParam.eUniqueIDUp;
				break;
		// 値段.
		case LantaTec.ESortTypeParam.ePriceUp:
		case LantaTec.ESortTypeParam.ePriceDown:
				xValue = x.data.sell_price;
				yValue = y.data.sell_price;
				isDown = sortType == LantaTec.ESortTypeParam.ePriceUp;
				break;
		}
		// Ties fall back to item_id, then tank_id, still in the chosen direction.
		if (xValue == yValue)
		{
			xValue = x.data.item_id;
			yValue = y.data.item_id;
			if (xValue == yValue)
			{
				xValue = x.data.tank_id;
				yValue = y.data.tank_id;
			}
		}

		// With isDown true, xValue 3 against yValue 5 returns -1, so x comes first; with it false
		// the same pair returns 1.
		if (isDown)
		{
			if(xValue < yValue)
			{
				return -1;
			}
			else if (xValue > yValue)
			{
				return 1;
			}
		}
		else 
		{
			if (xValue < yValue)
			{
				return 1;
			}
			else if (xValue > yValue)
			{
				return -1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Does nothing when the mode is unchanged; otherwise gives every record the new mode and
	/// clears all selections, setting numbers to 0.
	/// </summary>
	private void ChangeDispMode(EDispMode mode)
	{
		if(m_DispMode == mode)
		{
			return;
		}

		m_DispMode = mode;

		int count = parentAdapter.ItemCount;
		for(int i = 0; i < count; ++ i)
		{
			Data data = (Data)parentAdapter[i];
			data.mode = mode;
			data.selected = false;
			data.selectNumber = 0;
			parentAdapter[i] = data;
		}
	}

	private void ChangeDispInfo(int info)
	{
		if(m_ObjInfoArray != null)
		{
			// Loops up to eMax, so the array needs at least that many entries; only the entry at
			// index info is active.
			for(int i = 0; i < (int)EDispInfo.eMax; ++ i)
			{
				m_ObjInfoArray[i].SafeActive( i == info);
			}
		}
	}

	public void OnToggleValueChange(bool value)
	{
		// Writes into the PanzerData object shared with the record, so the protect state is kept
		// on that data.
		if(m_PanzerData != null)
		{
			m_PanzerData.IsProtect = value;
		}
	}
}
