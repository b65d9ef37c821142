/*
 * Renders one row of a PvP grade reward list in either a not-reached or a reached layout.
 * OnItemShow compares the row's point value with the reward's required point. Below it, the method
 * fills the non-achieve labels; otherwise it fills the achieve labels, and then shows only that
 * layout's parent. Only the first entry of the reward's item array is displayed, with its name
 * chosen by item category. Two RewardIcon references come from LinkPrefab creation callbacks, and
 * the icon step is skipped until those have fired.
 */
using UnityEngine;
using DW;
using LantaTec;

/// <summary>
/// [PVPメニュー]段位報酬アイテム.
/// </summary>
public class PvpMenuGradeRewardItem : ListItemGeneric<PvpMenuGradeRewardItem.Data>
{
	#region InspectorFields

	/// <summary>
	/// 未達成の親オブジェクト.
	/// </summary>
	[SerializeField, DisplayName("未達成親"), EditorReadOnly, BeginGroup("未達成")]
	private GameObject m_objNonAchieve = null;

	/// <summary>
	/// 段位のテキスト.
	/// </summary>
	[SerializeField, DisplayName("段位テキスト"), EditorReadOnly]
	private UILabel m_uiGradeNumLabel = null;

	/// <summary>
	/// 必要ポイントのテキスト.
	/// </summary>
	[SerializeField, DisplayName("必要ポイントテキスト"), EditorReadOnly]
	private UILabel m_uiGradePoint = null;

	/// <summary>
	/// アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名"), EditorReadOnly]
	private UILabel m_uiItemName = null;

	/// <summary>
	/// アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数"), EditorReadOnly, EndGroup]
	private UILabel m_uiItemNum = null;

	/// <summary>
	/// 達成の親オブジェクト.
	/// </summary>
	[SerializeField, DisplayName("達成親"), EditorReadOnly, BeginGroup("達成")]
	private GameObject m_objAchieve = null;

	/// <summary>
	/// 段位のテキスト.
	/// </summary>
	[SerializeField, DisplayName("段位テキスト"), EditorReadOnly]
	private UILabel m_uiAchGradeNumLabel = null;

	/// <summary>
	/// 必要ポイントのテキスト.
	/// </summary>
	[SerializeField, DisplayName("必要ポイントテキスト"), EditorReadOnly]
	private UILabel m_uiAchGradePoint = null;

	/// <summary>
	/// アイテム名のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム名"), EditorReadOnly]
	private UILabel m_uiAchItemName = null;

	/// <summary>
	/// アイテム個数のテキスト.
	/// </summary>
	[SerializeField, DisplayName("報酬アイテム個数"), EditorReadOnly, EndGroup]
	private UILabel m_uiAchItemNum = null;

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


	#region Functions

	#region public

	/// <summary>
	/// 表示関数.
	/// </summary>
	/// <param name="index">位置番号.</param>
	/// <param name="item">表示データ.</param>
	protected override void OnItemShow(int index, Data item)
	{
		// 未取得の時.
		if (item.point < item.data.point)
		{
			// This branch runs when item.point is strictly below the reward's point. For example,
			// 900 against 1000 lands here, while 1000 against 1000 goes to the reached branch.
			this.m_uiGradeNumLabel.SafeText(item.data.rank_name);

			// The template's single argument is the reward's required point, not the row's own
			// point, and both branches use the same template key.
			string gradePointStr = CMNUtil.StrFormat(
				DrariLia.TextData.GetText("PvpMenu", 181520),
				new[] { item.data.point.ToString() });

			this.m_uiGradePoint.SafeText(gradePointStr);

			// 報酬アイテム.
			if (item.data.itemDatas != null && item.data.itemDatas.Length >= 1)
			{
				// Only the first reward item is shown, and any later entries in itemDatas are
				// ignored. If the array is null or empty, the name and count labels keep their
				// previous text.
				ItemData tempItem = item.data.itemDatas[0];

				string name;

				// The four equipment categories use short_name; every other category uses the full
				// name.
				switch ((ItemCategory)tempItem.category)
				{
					case ItemCategory.ePanzerBody:
					case ItemCategory.ePartsWeapon:
					case ItemCategory.ePartsArmor:
					case ItemCategory.ePartsDrive:
						name = tempItem.short_name;
						break;
					default:
						name = tempItem.name;
						break;
				}

				this.m_uiItemName.SafeText(name);

				// The count template takes the item's num as its only argument.
				string itemNum = CMNUtil.StrFormat(
				DrariLia.TextData.GetText("PvpMenu", 181530),
				new[] { tempItem.num.ToString() });

				this.m_uiItemNum.SafeText(itemNum);
			}
			// 達成と未達成の親の切り替え.
			this.m_objNonAchieve.SafeActive(true);
			// The other layout's parent is switched off in the same step, so only one layout is
			// visible.
			this.m_objAchieve.SafeActive(false);

			// m_RewardIconNonActive stays null until CreateNonActiveItemIcon has run, and until
			// then the icon update is skipped.
			if (this.m_RewardIconNonActive != null && item.data.itemDatas != null && item.data.itemDatas.Length >= 1)
			{
				this.m_RewardIconNonActive.SetData(item.data.itemDatas[0]);
			}
		}
		// 取得済みの時.
		else
		{
			// This branch mirrors the not-reached branch step for step but writes to the m_uiAch*
			// labels.
			this.m_uiAchGradeNumLabel.SafeText(item.data.rank_name);

			string gradePointStr = CMNUtil.StrFormat(
				DrariLia.TextData.GetText("PvpMenu", 181520),
				new[] { item.data.point.ToString() });

			this.m_uiAchGradePoint.SafeText(gradePointStr);

			// 報酬アイテム.
			if (item.data.itemDatas != null && item.data.itemDatas.Length >= 1)
			{
				// As above, only the first reward entry is used.
				ItemData tempItem = item.data.itemDatas[0];

				string name;

				switch ((ItemCategory)tempItem.category)
				{
					case ItemCategory.ePanzerBody:
					case ItemCategory.ePartsWeapon:
					case ItemCategory.ePartsArmor:
					case ItemCategory.ePartsDrive:
						name = tempItem.short_name;
						break;
					default:
						name = tempItem.name;
						break;
				}

				this.m_uiAchItemName.SafeText(name);

				string itemNum = CMNUtil.StrFormat(
				DrariLia.TextData.GetText("PvpMenu", 181530),
				new[] { tempItem.num.ToString() });

				this.m_uiAchItemNum.SafeText(itemNum);
			}
			// 達成と未達成の親の切り替え.
			this.m_objNonAchieve.SafeActive(false);
			this.m_objAchieve.SafeActive(true);

			// This depends on CreateActiveItemIcon having stored the icon, in the same way the
			// other branch depends on its callback.
			if (this.m_RewardIconActive != null && item.data.itemDatas != null && item.data.itemDatas.Length >= 1)
			{
				this.m_RewardIconActive.SetData(item.data.itemDatas[0]);
			}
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
		// Takes the RewardIcon component from the GameObject passed in the LinkPrefab parameter.
		// If that object has none, the field becomes null and OnItemShow skips the icon.
		this.m_RewardIconActive = param.gmo.GetComponent<RewardIcon>();
	}

	/// <summary>
	/// 未達成アイテムアイコンの生成時,呼ばれるイベント.
	/// </summary>
	/// <param name="param">パラメータ.</param>
	public void CreateNonActiveItemIcon(LinkPrefab.SendParam param)
	{
		// Same as above for the icon used by the not-reached branch.
		this.m_RewardIconNonActive = param.gmo.GetComponent<RewardIcon>();
	}

	#endregion

	#region public

	#endregion

	#region private

	#endregion

	#endregion

	#region Enum

	#endregion

	/// <summary>
	/// [PVPメニュー]段位報酬アイテムデータ.
	/// </summary>
	public struct Data
	{
		/// <summary>
		/// 報酬データ.
		/// </summary>
		public PvSRewardData data;

		/// <summary>
		/// ポイント.
		/// </summary>
		public int point;
	}
}
