/*
 * Shows one platoon from a list. It finds the platoon by platoon_no and writes its name, its cost
 * against the stage limit and the condition text. It then fills the team rows through the static
 * SetTeams, which clones a hidden template and reuses rows across calls. The caller supplies the
 * select button's action through OpenPlatoonSelectFunc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

namespace DrariLia
{
	/// <summary>
	/// 出撃する小隊の情報パネル: 小隊名・コスト・各チーム・出撃できない理由と、小隊選択を開くボタン.
	/// チームの表示は m_TeamInfoTemplate を複製して "Team&lt;番号&gt;" と名付ける.
	/// </summary>
	public class CmnPlatoonInfo : CMNBehaviour
	{
		[SerializeField, DisplayName("小隊名")]
		private UILabel m_LabelPlatoonName = null;
		[SerializeField, DisplayName("コスト")]
		private UILabel m_LabelCost = null;
		[SerializeField, DisplayName("出撃できない理由")]
		private UILabel m_LabelCondition = null;
		[SerializeField, DisplayName("チーム表示の雛形")]
		private CmnPlatoonSelectTeamInfo m_TeamInfoTemplate = null;
		[SerializeField, DisplayName("小隊選択ボタン")]
		private UIButton m_ButtonPlatoonSelect = null;

		/// <summary>
		/// Rows created so far. They are kept between SetData calls so that existing clones are
		/// reused.
		/// </summary>
		private List<CmnPlatoonSelectTeamInfo> m_TeamInfos = new List<CmnPlatoonSelectTeamInfo>();
		private Action m_OpenPlatoonSelectFunc = null;

		/// <summary>
		/// 小隊選択ボタンで呼ぶ処理 (小隊選択ウィンドウを開く).
		/// </summary>
		public Action OpenPlatoonSelectFunc
		{
			set { m_OpenPlatoonSelectFunc = value; }
		}

		void Awake()
		{
			if (m_TeamInfoTemplate != null)
			{
				// The template stays hidden so that only its clones appear.
				m_TeamInfoTemplate.gameObject.SetActive(false);
			}
			if (m_ButtonPlatoonSelect != null)
			{
				EventDelegate.Add(m_ButtonPlatoonSelect.onClick, new EventDelegate(OnClickButtonPlatoonSelect));
			}
		}

		/// <summary>
		/// 出撃する小隊を表示する.
		/// </summary>
		/// <param name="platoonList">小隊の一覧.</param>
		/// <param name="selectPlatoonNo">出撃する小隊の番号.</param>
		/// <param name="pveCheck">クエスト用の確認 (戦車の状態・搭乗制限・出撃できる戦車) もするか.</param>
		/// <param name="stage">出撃するステージ (無ければ null).</param>
		public void SetData(PlatoonData[] platoonList, int selectPlatoonNo, bool pveCheck, StageData stage)
		{
			// Takes the first non-null platoon with a matching number. A null list or no match
			// gives null.
			PlatoonData platoon = (platoonList != null) ? Array.Find(platoonList, x => x != null && x.platoon_no == selectPlatoonNo) : null;
			// A value of 0 means there is no limit, and the cost is then shown alone.
			int costLimit = (stage != null) ? stage.cost_limit : 0;

			// The name is written from the requested number even when no platoon is found.
			m_LabelPlatoonName.SafeText(CMNUtil.StrFormat(TextData.GetText("Formation", 60100), selectPlatoonNo.ToString()));

			if (platoon == null)
			{
				m_LabelCost.SafeText(string.Empty);
				m_LabelCondition.SafeText(string.Empty);
				// A null platoon hides every existing row.
				SetTeams(m_TeamInfoTemplate, m_TeamInfos, null, pveCheck, stage);
				return;
			}

			// For example, cost 45 with limit 60 shows "45/60", and with no stage it shows "45".
			m_LabelCost.SafeText(costLimit > 0 ? platoon.Cost + "/" + costLimit : platoon.Cost.ToString());
			m_LabelCondition.SafeText(StageSelectUtil.GetPlatoonSelectConditionText(platoon, pveCheck, stage, costLimit));
			SetTeams(m_TeamInfoTemplate, m_TeamInfos, platoon, pveCheck, stage);
		}

		/// <summary>
		/// チームの表示を小隊のチームの数だけ雛形から用意して設定する (前に作った表示は使い回し、余りは隠す).
		/// </summary>
		public static void SetTeams(CmnPlatoonSelectTeamInfo template, List<CmnPlatoonSelectTeamInfo> infos, PlatoonData platoon, bool pveCheck, StageData stage)
		{
			int count = 0;
			// With a null template no rows are created, and the loop below hides all existing
			// rows.
			if (platoon != null && platoon.teamArray != null && template != null)
			{
				foreach (TeamData team in platoon.teamArray)
				{
					// Null teams are skipped without using up a row, so the rows shown stay packed
					// together.
					if (team == null)
					{
						continue;
					}
					// A new clone is made only when every existing row is in use, and it is placed
					// under the template's parent.
					if (infos.Count <= count)
					{
						GameObject obj = CMNUtil.InstantiatePrefub(template.gameObject, "Team" + team.No, template.transform.parent);
						infos.Add(obj.GetComponent<CmnPlatoonSelectTeamInfo>());
					}
					CmnPlatoonSelectTeamInfo info = infos[count++];
					// A reused row may have shown another team before, so its name and number are
					// set again.
					info.gameObject.name = "Team" + team.No;
					info.gameObject.SetActive(true);
					info.m_TeamNum = team.No;
					info.SetData(team, pveCheck, stage, team.IsLeader);
				}
			}
			// Leftover rows are hidden, not destroyed. For example, with three rows and two teams,
			// the third row is hidden.
			for (int i = count; i < infos.Count; i++)
			{
				infos[i].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 小隊選択ボタン.
		/// </summary>
		public void OnClickButtonPlatoonSelect()
		{
			// If no action has been set, the click does nothing.
			if (m_OpenPlatoonSelectFunc != null)
			{
				m_OpenPlatoonSelectFunc();
			}
		}
	}
}
