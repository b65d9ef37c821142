/*
 * Writes a team's name and seven stat totals into labels. The name is always written from teamNo.
 * A null team, or one whose IsEmpty is true, gets one shared common text in every stat label
 * instead of numbers.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// チームの能力表示: チーム名と、コスト・攻撃・防御・回避・命中・装填・移動の合計.
/// 戦車の無いチームは値を未設定の文言にする.
/// </summary>
public class DisplayTeamStatus : CMNBehaviour
{
	[SerializeField, DisplayName("チーム名")]
	private UILabel m_LabelTeamName = null;
	[SerializeField, DisplayName("コスト"), BeginGroup("能力")]
	private UILabel m_LabelCost = null;
	[SerializeField, DisplayName("攻撃")]
	private UILabel m_LabelAttack = null;
	[SerializeField, DisplayName("防御")]
	private UILabel m_LabelDefense = null;
	[SerializeField, DisplayName("回避")]
	private UILabel m_LabelEvade = null;
	[SerializeField, DisplayName("命中")]
	private UILabel m_LabelHit = null;
	[SerializeField, DisplayName("装填")]
	private UILabel m_LabelLoadSpeed = null;
	[SerializeField, DisplayName("移動"), EndGroup]
	private UILabel m_LabelMove = null;

	/// <summary>
	/// チームを設定する.
	/// </summary>
	/// <param name="teamNo">チーム番号 (1～).</param>
	/// <param name="teamData">チーム (null なら空のチーム).</param>
	public void SetData(int teamNo, TeamData teamData)
	{
		AppUtil.DispTeamName(m_LabelTeamName, teamNo);

		if (teamData == null || teamData.IsEmpty)
		{
			// The text is fetched once and written to all seven labels, so none of them keeps a
			// value from a team shown earlier.
			string none = DrariLia.TextData.GetText("Common", 20002);	// 未設定
			m_LabelCost.SafeText(none);
			m_LabelAttack.SafeText(none);
			m_LabelDefense.SafeText(none);
			m_LabelEvade.SafeText(none);
			m_LabelHit.SafeText(none);
			m_LabelLoadSpeed.SafeText(none);
			m_LabelMove.SafeText(none);
			return;
		}

		// Each label takes the matching total property of TeamData as it is, with no formatting
		// here.
		m_LabelCost.SafeText(teamData.Cost);
		m_LabelAttack.SafeText(teamData.Attack);
		m_LabelDefense.SafeText(teamData.Defense);
		m_LabelEvade.SafeText(teamData.Evade);
		m_LabelHit.SafeText(teamData.Hit);
		m_LabelLoadSpeed.SafeText(teamData.LoadSpeed);
		m_LabelMove.SafeText(teamData.Move);
	}
}
