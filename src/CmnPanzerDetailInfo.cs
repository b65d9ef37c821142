/*
 * Fills a tank detail view either from a battle tank or from its stored data. The battle overload
 * calls the data overload first. It then overwrites the endurance label with the live current and
 * max life, and sets the leader and flag markers from the battle tank's own flags, so these values
 * replace the ones taken from the data. A null argument leaves the view as it was.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 戦車の詳細 (戦闘中の詳細メニュー): 画像・名前・分類・耐久・各能力・地形適性と、隊長車・フラッグ車の印.
/// </summary>
public class CmnPanzerDetailInfo : CMNBehaviour
{
	[SerializeField, DisplayName("戦車の画像")]
	private UITexture m_TexPanzer = null;
	[SerializeField, DisplayName("名前")]
	private UILabel m_LabelName = null;
	[SerializeField, DisplayName("分類")]
	private UILabel m_LabelClassification = null;
	[SerializeField, DisplayName("耐久 (現在/最大)"), BeginGroup("能力")]
	private UILabel m_LabelHp = null;
	[SerializeField, DisplayName("攻撃")]
	private UILabel m_LabelAttack = null;
	[SerializeField, DisplayName("装甲")]
	private UILabel m_LabelDefense = null;
	[SerializeField, DisplayName("照準")]
	private UILabel m_LabelHit = null;
	[SerializeField, DisplayName("機動")]
	private UILabel m_LabelEvade = null;
	[SerializeField, DisplayName("装填")]
	private UILabel m_LabelLoadSpeed = null;
	[SerializeField, DisplayName("移動"), EndGroup]
	private UILabel m_LabelMove = null;
	[SerializeField, DisplayName("地形適性")]
	private DisplayAptitude m_Aptitude = null;
	[SerializeField, DisplayName("隊長車の印")]
	private GameObject m_ObjLeader = null;
	[SerializeField, DisplayName("フラッグ車の印")]
	private GameObject m_ObjFlag = null;

	/// <summary>
	/// 戦闘中の戦車を設定する. 耐久は今の値.
	/// </summary>
	public void SetData(Battle.BattlePanzer data)
	{
		if (data == null)
		{
			return;
		}
		// This must run first. It writes every label, including endurance and both markers, and
		// the lines below then overwrite those values.
		SetData(data.data);
		// Without parameter, the endurance shown stays the hp_current/hp_max of the stored data.
		if (data.parameter != null)
		{
			SetHp(data.parameter.currentLife, data.parameter.maxLife);
		}
		m_ObjLeader.SafeActive(data.isLeader);
		m_ObjFlag.SafeActive(data.isFlag);
	}

	/// <summary>
	/// 戦車のデータを設定する.
	/// </summary>
	public void SetData(BattlePanzerData panzerData)
	{
		if (panzerData == null)
		{
			return;
		}
		AppUtil.ChangePanzerTexture(m_TexPanzer, panzerData.resource, EPanzerTextureType.eFullL);
		m_LabelName.SafeText(panzerData.name_model);
		m_LabelClassification.SafeText(panzerData.classification);
		SetHp(panzerData.hp_current, panzerData.hp_max);
		m_LabelAttack.SafeText(panzerData.attack_total);
		m_LabelDefense.SafeText(panzerData.defense_total);
		m_LabelHit.SafeText(panzerData.hit_total);
		m_LabelEvade.SafeText(panzerData.evade_total);
		m_LabelLoadSpeed.SafeText(panzerData.load_speed_total);
		m_LabelMove.SafeText(panzerData.moving_force_total);
		if (m_Aptitude != null)
		{
			// The last argument is true, so all four aptitude icons are shown and only their tint
			// changes.
			m_Aptitude.SetData(panzerData.aptitude_uneven, panzerData.aptitude_snowfield, panzerData.aptitude_waterside, panzerData.aptitude_sands, true);
		}
		m_ObjLeader.SafeActive(panzerData.is_leader);
		m_ObjFlag.SafeActive(panzerData.is_flag);
	}

	private void SetHp(int current, int max)
	{
		// For example, current 120 and max 300 are shown as "120/300".
		m_LabelHp.SafeText(current + "/" + max);
	}
}
