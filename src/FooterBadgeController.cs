/*
 * Turns the footer menu badges on and off, both from the my-page response and from the single
 * setters. The formation flags live in one FooterFormationBadgeData, and RefreshFormation mirrors
 * them onto three objects. While the repair flag is set, Update polls the remaining repair times
 * each frame. The earliest repair reaching zero turns the repaired badge on, and the latest turns
 * the repairing badge off. The objects are refreshed only when a flag actually changed.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// フッターのグローバルメニューに付くバッジ（新着マーク・件数）.
/// クエストの新着、編成（損傷した戦車・修理中・修理完了）、ガチャの引ける回数、メニューの新着を出す.
/// 修理中の戦車は残り時間を数え、最も早い修理が終われば修理完了を、すべて終われば修理中を切り替える.
/// </summary>
public class FooterBadgeController : CMNBehaviour
{
	#region Field

	/// <summary>
	/// ガチャのバッジに出す最大の回数.
	/// </summary>
	public const int GACHA_COUNT_MAX = 99;

	[SerializeField, DisplayName("クエスト新着")]
	GameObject m_ObjQuestNew = null;

	[SerializeField, DisplayName("編成: 損傷した戦車")]
	GameObject m_ObjFormationDamage = null;

	[SerializeField, DisplayName("編成: 修理中")]
	GameObject m_ObjFormationRepair = null;

	[SerializeField, DisplayName("編成: 修理完了")]
	GameObject m_ObjFormationRepaired = null;

	[SerializeField, DisplayName("ガチャの回数")]
	Badge m_BadgeGacha = null;

	[SerializeField, DisplayName("メニュー新着")]
	GameObject m_ObjMenuNew = null;

	/// <summary>
	/// 編成のバッジの情報.
	/// </summary>
	FooterFormationBadgeData m_FormationData = new FooterFormationBadgeData();

	#endregion

	#region Method

	void Awake()
	{
		// Quest, menu and gacha badges start hidden, and the formation badges are drawn from the
		// empty default data until SetData arrives.
		m_ObjQuestNew.SafeActive(false);
		m_ObjMenuNew.SafeActive(false);
		SetGachaCount(0);
		RefreshFormation();
	}

	void Update()
	{
		if (!m_FormationData.is_repair)
		{
			return;
		}
		// 修理の残り時間: 最も早い修理が終われば修理完了あり、最も遅い修理が終われば修理中なし.
		bool changed = false;
		// Example: with min 60 s and max 300 s, the repaired badge appears after 60 s. After 300 s
		// the repairing badge hides and Update stops checking. With equal times, both flags flip
		// in the same frame.
		if (!m_FormationData.is_repaired && m_FormationData.RepairMinTime <= 0)
		{
			m_FormationData.is_repaired = true;
			changed = true;
		}
		if (m_FormationData.RepairMaxTime <= 0)
		{
			m_FormationData.is_repair = false;
			changed = true;
		}
		if (changed)
		{
			RefreshFormation();
		}
	}

	/// <summary>
	/// バッジをまとめて設定する（マイページの初期化の応答から）.
	/// </summary>
	public void SetData(FooterBadgeData footerData)
	{
		if (footerData == null)
		{
			return;
		}
		m_ObjQuestNew.SafeActive(footerData.quest_new);
		SetMenuNew(footerData.menu_new);

		// A response without formation data resets every formation flag, rather than leaving a
		// null for Update and RefreshFormation to read.
		m_FormationData = (footerData.formation_data != null) ? footerData.formation_data : new FooterFormationBadgeData();
		RefreshFormation();

		SetGachaCount(footerData.gacha_data != null ? footerData.gacha_data.play_count : 0);
	}

	/// <summary>
	/// メニューの新着マーク.
	/// </summary>
	public void SetMenuNew(bool isNew)
	{
		m_ObjMenuNew.SafeActive(isNew);
	}

	/// <summary>
	/// 損傷した戦車があるか.
	/// </summary>
	public void SetFormationDamage(bool isDamage)
	{
		m_FormationData.is_damage = isDamage;
		RefreshFormation();
	}

	/// <summary>
	/// 修理中の戦車があるか. 残り時間は今から数える.
	/// </summary>
	/// <param name="isExistRepair">修理中の戦車があるか.</param>
	/// <param name="min_time">最も早く終わる修理の残り秒数.</param>
	/// <param name="max_time">最も遅く終わる修理の残り秒数.</param>
	public void SetFormationRepair(bool isExistRepair, int min_time, int max_time)
	{
		m_FormationData.is_repair = isExistRepair;
		m_FormationData.repair_min_sec = min_time;
		m_FormationData.repair_max_sec = max_time;
		// Init runs only after both second counts are stored, so the countdown that Update reads
		// is measured from this call.
		m_FormationData.Init();
		RefreshFormation();
	}

	/// <summary>
	/// 修理の終わった戦車があるか.
	/// </summary>
	public void SetFormationRepaired(bool isExistRepaired)
	{
		m_FormationData.is_repaired = isExistRepaired;
		RefreshFormation();
	}

	private void RefreshFormation()
	{
		m_ObjFormationDamage.SafeActive(m_FormationData.is_damage);
		m_ObjFormationRepair.SafeActive(m_FormationData.is_repair);
		m_ObjFormationRepaired.SafeActive(m_FormationData.is_repaired);
	}

	/// <summary>
	/// ガチャの引ける回数（0 ならバッジなし）.
	/// </summary>
	private void SetGachaCount(int count)
	{
		if (m_BadgeGacha == null)
		{
			return;
		}
		if (count > 0)
		{
			m_BadgeGacha.Enable();
			m_BadgeGacha.SetData(GACHA_COUNT_MAX, count);
		}
		else
		{
			m_BadgeGacha.Disable();
		}
	}

	#endregion
}
