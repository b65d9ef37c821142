/*
 * Fills a stage restriction window for one platoon: the stage name, its cost against the stage
 * limit, the forbidden characters and the unusable tanks in the platoon, and the reason it cannot
 * sortie. Either argument may be null; the list labels then show the shared "none" text. The
 * condition text always uses the PvE check with the stage's own cost limit.
 */
using System.Collections.Generic;
using UnityEngine;
using LantaTec;

namespace DrariLia
{
	/// <summary>
	/// ステージの出撃制限ウィンドウ. コスト上限・搭乗できないキャラ・出撃できる戦車と、
	/// 小隊がそれに引っかかっているか (引っかかっているキャラ・戦車の名前) を出す.
	/// </summary>
	public class QuestAttackRestrictController : WindowBase
	{
		[SerializeField, DisplayName("ステージ名")]
		private UILabel m_LabelStageName = null;
		[SerializeField, DisplayName("コスト (小隊/上限)"), BeginGroup("制限")]
		private UILabel m_LabelCost = null;
		[SerializeField, DisplayName("搭乗できないキャラ")]
		private UILabel m_LabelChara = null;
		[SerializeField, DisplayName("出撃できない戦車"), EndGroup]
		private UILabel m_LabelPanzer = null;
		[SerializeField, DisplayName("出撃できない理由")]
		private UILabel m_LabelCondition = null;
		[SerializeField, DisplayName("閉じるボタン")]
		private UIButton m_ButtonClose = null;

		public override void Awake()
		{
			base.Awake();
			if (m_ButtonClose != null)
			{
				EventDelegate.Add(m_ButtonClose.onClick, new EventDelegate(OnClickButtonClose));
			}
		}

		/// <summary>
		/// ステージと小隊を設定する.
		/// </summary>
		public void SetData(StageData stage, PlatoonData platoon)
		{
			// One fallback text serves the cost label when there is no limit and both name lists
			// when they are empty.
			string none = TextData.GetText("Common", 20002);	// 制限なし・該当なし

			m_LabelStageName.SafeText(stage != null ? stage.stage_name : string.Empty);

			// コスト
			int cost = (platoon != null) ? platoon.Cost : 0;
			// A limit of 0 or less shows the fallback text; otherwise, e.g. cost 15 and limit 20,
			// it shows "15/20".
			if (stage != null && stage.cost_limit > 0)
			{
				m_LabelCost.SafeText(cost + "/" + stage.cost_limit);
			}
			else
			{
				m_LabelCost.SafeText(none);
			}

			// 小隊に乗っている搭乗できないキャラ
			List<string> charaNames = new List<string>();
			// 小隊の出撃できない戦車
			List<string> panzerNames = new List<string>();
			// Both name lists are filled only when there is a stage, a platoon and a team array.
			if (stage != null && platoon != null && platoon.teamArray != null)
			{
				foreach (TeamData team in platoon.teamArray)
				{
					if (team == null)
					{
						continue;
					}
					if (team.charaArray != null && stage.forbidden_chara != null)
					{
						foreach (TeamCharaData chara in team.charaArray)
						{
							// Names are deduplicated, so a character found in two teams is listed
							// once.
							if (chara != null && chara.data != null && IsForbidden(stage, chara.data.character_id) && !charaNames.Contains(chara.data.name))
							{
								charaNames.Add(chara.data.name);
							}
						}
					}
					// Empty teams are skipped before their panzer data is read.
					if (!team.IsEmpty && !StageSelectUtil.CheckPanzerAvailable(team.panzer.data, stage))
					{
						panzerNames.Add(team.panzer.data.ShortName);
					}
				}
			}
			// Names appear one per line.
			m_LabelChara.SafeText(charaNames.Count > 0 ? string.Join("\n", charaNames.ToArray()) : none);
			m_LabelPanzer.SafeText(panzerNames.Count > 0 ? string.Join("\n", panzerNames.ToArray()) : none);

			// 出撃できない理由
			int costLimit = (stage != null) ? stage.cost_limit : 0;
			m_LabelCondition.SafeText(StageSelectUtil.GetPlatoonSelectConditionText(platoon, true, stage, costLimit));
		}

		/// <summary>
		/// キャラがステージに搭乗できないか.
		/// </summary>
		private static bool IsForbidden(StageData stage, int characterId)
		{
			// Null entries are skipped; the caller has already checked that forbidden_chara is not
			// null.
			foreach (ForbiddenCharaData forbidden in stage.forbidden_chara)
			{
				if (forbidden != null && forbidden.character_id == characterId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 閉じるボタン.
		/// </summary>
		public void OnClickButtonClose()
		{
			// Prevents a second Close while one is already in progress.
			if (!m_Closing)
			{
				Close();
			}
		}
	}
}
