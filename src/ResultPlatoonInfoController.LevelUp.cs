/*
 * Coroutine that waits for the window's open animation, plays each team's level-up animations in
 * turn, and shows the three buttons once all are done.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 部隊情報ウィンドウ: レベルアップ演出
/// </summary>
public partial class ResultPlatoonInfoController
{
	/// <summary>
	/// 開く演出の後、各チームのレベルアップしたキャラの演出を順に再生し、終わったらボタンを出す.
	/// </summary>
	private IEnumerator yieldCheckLevelUp()
	{
		m_IsPlaying = true;

		while (m_Opening)
		{
			yield return null;
		}

		foreach (ResultTeamInfo team in m_TeamList)
		{
			// A null PlayAnim result ends a team. Each pass waits one frame before polling
			// IsLevelUpPlaying, then NextAnim advances.
			while (!team.IsLevelUpEnd && team.PlayAnim() != null)
			{
				yield return null;
				while (team.IsLevelUpPlaying)
				{
					yield return null;
				}
				team.NextAnim();
			}
		}

		m_IsPlaying = false;

		m_LeftButtonObj.SafeActive(true);
		m_CenterButtonObj.SafeActive(true);
		m_RightButtonObj.SafeActive(true);
	}
}
