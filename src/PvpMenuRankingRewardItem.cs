/*
 * Renders one row of a PvP ranking reward list, showing a rank or rank range and up to three
 * reward items. The Data flag nowEnable chooses between two inspector-wired layouts, normal and
 * now, and each has its own rank label, three item slots, grid and RewardIcon. OnItemShow first
 * copies the chosen layout's references into locals and activates only that layout, so the rest of
 * the method fills whichever set was picked. It then hides all three slots and re-enables one per
 * entry in itemDatas. Finally it repositions the grid and sets the icon from the first item.
 */
using UnityEngine;
using DW;
using LantaTec;

/// <summary>
/// [PVPメニュー]ランキング報酬アイテム.
/// </summary>
public class PvpMenuRankingRewardItem : ListItemGeneric<PvpMenuRankingRewardItem.Data>
{
	#region InspectorFields

	/// <summary>
	/// 通常状態の親オブジェクト.
	/// </summary>
	[SerializeField, DisplayName("通常親"), EditorReadOnly, BeginGroup("通常")]
	private GameObject m_objNormal = null;

	/// <summary>
	/// 順位のテキスト.
	/// </summary>
	[SerializeField, DisplayName("順位テキスト"), EditorReadOnly]
	private UILabel m_uiRankingNumLabel = null;

	/// <summary>
	/// 報酬アイテムの親オブジェクト1.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム親１"), EditorReadOnly]
	private GameObject m_objItem1Parent = null;

	/// <summary>
	/// 報酬アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名１"), EditorReadOnly]
	private UILabel m_uiItem1Name = null;

	/// <summary>
	/// 報酬アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数１"), EditorReadOnly]
	private UILabel m_uiItem1Num = null;

	/// <summary>
	/// 報酬アイテムの親オブジェクト2.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム親２"), EditorReadOnly]
	private GameObject m_objItem2Parent = null;

	/// <summary>
	/// 報酬アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名２"), EditorReadOnly]
	private UILabel m_uiItem2Name = null;

	/// <summary>
	/// 報酬アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数２"), EditorReadOnly]
	private UILabel m_uiItem2Num = null;

	/// <summary>
	/// 報酬アイテムの親オブジェクト3.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム親３"), EditorReadOnly]
	private GameObject m_objItem3Parent = null;

	/// <summary>
	/// 報酬アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名３"), EditorReadOnly]
	private UILabel m_uiItem3Name = null;

	/// <summary>
	/// 報酬アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数３"), EditorReadOnly]
	private UILabel m_uiItem3Num = null;
	
	/// <summary>
	/// グリッド.
	/// </summary>
	[SerializeField, DisplayName("グリッド"), EditorReadOnly, EndGroup]
	private CMNUIGrid m_GridNormal = null;

	/// <summary>
	/// 状態の親オブジェクト.
	/// </summary>
	[SerializeField, DisplayName("現在親"), EditorReadOnly, BeginGroup("現在")]
	private GameObject m_objNow = null;

	/// <summary>
	/// 順位のテキスト.
	/// </summary>
	[SerializeField, DisplayName("順位テキスト"), EditorReadOnly]
	private UILabel m_uiNowRankingNumLabel = null;

	/// <summary>
	/// 報酬アイテムの親オブジェクト1.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム親１"), EditorReadOnly]
	private GameObject m_objNowItem1Parent = null;

	/// <summary>
	/// 報酬アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名１"), EditorReadOnly]
	private UILabel m_uiNowItem1Name = null;

	/// <summary>
	/// 報酬アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数１"), EditorReadOnly]
	private UILabel m_uiNowItem1Num = null;

	/// <summary>
	/// 報酬アイテムの親オブジェクト2.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム親２"), EditorReadOnly]
	private GameObject m_objNowItem2Parent = null;

	/// <summary>
	/// 報酬アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名２"), EditorReadOnly]
	private UILabel m_uiNowItem2Name = null;

	/// <summary>
	/// 報酬アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数２"), EditorReadOnly]
	private UILabel m_uiNowItem2Num = null;

	/// <summary>
	/// 報酬アイテムの親オブジェクト3.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム親３"), EditorReadOnly]
	private GameObject m_objNowItem3Parent = null;

	/// <summary>
	/// 報酬アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名３"), EditorReadOnly]
	private UILabel m_uiNowItem3Name = null;

	/// <summary>
	/// 報酬アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数３"), EditorReadOnly]
	private UILabel m_uiNowItem3Num = null;

	/// <summary>
	/// グリッド.
	/// </summary>
	[SerializeField, DisplayName("グリッド"), EditorReadOnly, EndGroup]
	private CMNUIGrid m_GridNow = null;

	#endregion

	#region PublicVars

	#endregion

	#region PrivateVars

	/// <summary>
	/// 未達成アイテムアイコン.
	/// </summary>
	private RewardIcon m_RewardIconNonActive = null;

	/// <summary>
	/// 達成アイテムアイコン.
	/// </summary>
	private RewardIcon m_RewardIconActive = null;

	#endregion

	#region Enum

	#endregion

	/// <summary>
	/// [PVPメニュー]ランキング報酬アイテムデータ.
	/// </summary>
	public struct Data
	{
		/// <summary>
		/// 報酬データ.
		/// </summary>
		public PvSRewardData data;

		/// <summary>
		/// 現在有効にしているモードかどうか.
		/// </summary>
		public bool nowEnable;
	}

	/// <summary>
	/// 表示関数.
	/// </summary>
	/// <param name="index">位置番号.</param>
	/// <param name="item">表示データ.</param>
	protected override void OnItemShow(int index, Data item)
	{
		// These locals alias one layout's widgets, so the text and slot logic below is written
		// once and serves both layouts.
		UILabel rankingNumLabel;
		GameObject item1Parent;
		UILabel item1Name;
		UILabel item1Num;
		GameObject item2Parent;
		UILabel item2Name;
		UILabel item2Num;
		GameObject item3Parent;
		UILabel item3Name;
		UILabel item3Num;
		RewardIcon rewardIcon;
		CMNUIGrid grid;

		// 通常モード(貰えない報酬モード)
		if (item.nowEnable == false)
		{
			// When nowEnable is false, the normal widget set is used, together with the icon
			// stored by CreateNonActiveItemIcon.
			rankingNumLabel = this.m_uiRankingNumLabel;
			item1Parent = this.m_objItem1Parent;
			item1Name = this.m_uiItem1Name;
			item1Num = this.m_uiItem1Num;
			item2Parent = this.m_objItem2Parent;
			item2Name = this.m_uiItem2Name;
			item2Num = this.m_uiItem2Num;
			item3Parent = this.m_objItem3Parent;
			item3Name = this.m_uiItem3Name;
			item3Num = this.m_uiItem3Num;
			rewardIcon = this.m_RewardIconNonActive;
			grid = this.m_GridNormal;

			// Only the selected layout's parent is active, and the other is hidden.
			this.m_objNormal.SafeActive(true);
			this.m_objNow.SafeActive(false);
		}
		// 取得できそうなモード
		else
		{
			// When nowEnable is true, the now widget set is used, together with its own grid and
			// the icon stored by CreateActiveItemIcon.
			rankingNumLabel = this.m_uiNowRankingNumLabel;
			item1Parent = this.m_objNowItem1Parent;
			item1Name = this.m_uiNowItem1Name;
			item1Num = this.m_uiNowItem1Num;
			item2Parent = this.m_objNowItem2Parent;
			item2Name = this.m_uiNowItem2Name;
			item2Num = this.m_uiNowItem2Num;
			item3Parent = this.m_objNowItem3Parent;
			item3Name = this.m_uiNowItem3Name;
			item3Num = this.m_uiNowItem3Num;
			rewardIcon = this.m_RewardIconActive;
			grid = this.m_GridNow;

			this.m_objNormal.SafeActive(false);
			this.m_objNow.SafeActive(true);
		}

		// All slots start hidden, so any slot without a matching reward entry ends up hidden. If
		// itemDatas is null, all three stay hidden.
		item1Parent.SafeActive(false);
		item2Parent.SafeActive(false);
		item3Parent.SafeActive(false);

		// 共通項目.
		string rankStr;
		// A single-rank bracket such as 5 to 5 uses the one-argument template shared with the
		// event ranking row. A bracket such as 4 to 10 uses the range template with "4" then "10".
		if (item.data.rank_from == item.data.rank_to)
		{
			rankStr = CMNUtil.StrFormat(
			DrariLia.TextData.GetText("PvpMenu", 181310),
			new[] { item.data.rank_from.ToString() });
		}
		else
		{
			rankStr = CMNUtil.StrFormat(
			DrariLia.TextData.GetText("PvpMenu", 181500),
			new[] { item.data.rank_from.ToString(), item.data.rank_to.ToString() });
		}

		// The rank text goes only to the selected layout's label.
		rankingNumLabel.SafeText(rankStr);

		// アイテムごとの項目.
		if (item.data.itemDatas != null)
		{
			// The three length checks are independent and cumulative. An array of length 2 fills
			// and shows slots 1 and 2 while slot 3 stays hidden, and entries beyond the third are
			// never displayed.
			if (item.data.itemDatas.Length >= 1)
			{
				ItemData tempItem = item.data.itemDatas[0];

				// The name follows GetName's category rule, and the count uses the same template
				// as the grade reward row.
				item1Name.SafeText(GetName(tempItem));

				string itemNum = CMNUtil.StrFormat(
				DrariLia.TextData.GetText("PvpMenu", 181530),
				new[] { tempItem.num.ToString() });

				item1Num.SafeText(itemNum);

				// The slot is made visible only after its name and count labels are filled.
				item1Parent.SafeActive(true);

			}
			if (item.data.itemDatas.Length >= 2)
			{
				ItemData tempItem = item.data.itemDatas[1];

				item2Name.SafeText(GetName(tempItem));

				string itemNum = CMNUtil.StrFormat(
				DrariLia.TextData.GetText("PvpMenu", 181530),
				new[] { tempItem.num.ToString() });

				item2Num.SafeText(itemNum);
			
				item2Parent.SafeActive(true);

			}
			if (item.data.itemDatas.Length >= 3)
			{
				ItemData tempItem = item.data.itemDatas[2];

				item3Name.SafeText(GetName(tempItem));

				string itemNum = CMNUtil.StrFormat(
				DrariLia.TextData.GetText("PvpMenu", 181530),
				new[] { tempItem.num.ToString() });

				item3Num.SafeText(itemNum);
			
				// After the last slot toggle, the grid is repositioned so its layout reflects
				// which slots are shown. When itemDatas is null, the reposition is skipped.
				item3Parent.SafeActive(true);

			}

			// グリッド.
			grid.Reposition();
		}

		// アイテムアイコン.
		if (rewardIcon != null && item.data.itemDatas != null && item.data.itemDatas.Length >= 1)
		{
			// Only the first reward item sets the icon. The icon is left untouched when the chosen
			// layout's icon reference is null or there are no items.
			rewardIcon.SetData(item.data.itemDatas[0]);
		}
	}

	/// <summary>
	/// 非表示.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="item">アイテム.</param>
	protected override void OnItemHide(int index, Data item)
	{
	}

	/// <summary>
	///  アイテムが無くなった時に毎回通る関数.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="item">アイテム.</param>
	protected override void OnItemRelease(int index, Data item)
	{
	}

	/// <summary>
	/// 達成済みアイテムアイコンの生成時,呼ばれるイベント.
	/// </summary>
	/// <param name="param">パラメータ.</param>
	public void CreateActiveItemIcon(LinkPrefab.SendParam param)
	{
		// Kept for the "now" layout, which runs when nowEnable is true.
		this.m_RewardIconActive = param.gmo.GetComponent<RewardIcon>();
	}

	/// <summary>
	/// 未達成アイテムアイコンの生成時,呼ばれるイベント.
	/// </summary>
	/// <param name="param">パラメータ.</param>
	public void CreateNonActiveItemIcon(LinkPrefab.SendParam param)
	{
		// Kept for the normal layout, which runs when nowEnable is false.
		this.m_RewardIconNonActive = param.gmo.GetComponent<RewardIcon>();
	}

	/// <summary>
	/// アイテムの種類に合わせたアイテム名の取得.
	/// </summary>
	/// <param name="_item">アイテムデータ.</param>
	/// <returns>アイテム名.</returns>
	private string GetName(ItemData _item)
	{
		// This applies the same rule as the grade reward row: the four equipment categories return
		// short_name, and all other categories return name.
		switch ((ItemCategory)_item.category)
		{
			case ItemCategory.ePanzerBody:
			case ItemCategory.ePartsWeapon:
			case ItemCategory.ePartsArmor:
			case ItemCategory.ePartsDrive:
				return _item.short_name;
			default:
				return _item.name;
		}
	}
}
