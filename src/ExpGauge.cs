/*
 * Shows experience within the current level's range. SetData sets the base gauge to the ratio of
 * the old experience and moves the gained gauge to the ratio of old plus gained, animating it over
 * m_AddTime with a coroutine when it can. It also fills the label with the remaining experience
 * and toggles the level-up object. Ratio clamps every value to 0..1.
 */
using System.Collections;
using UnityEngine;
using DrariLia;

/// <summary>
/// 経験値ゲージ. 今のレベルの範囲 (exp_from～exp_to) の中で、元の経験値のゲージと、獲得分を伸ばすゲージを出す.
/// </summary>
public class ExpGauge : CMNBehaviour
{
	[SerializeField, DisplayName("元の経験値ゲージ")]
	private UISlider m_GaugeNow = null;

	[SerializeField, DisplayName("獲得経験値ゲージ")]
	private UISlider m_GaugeAdd = null;

	[SerializeField, DisplayName("次のレベルまでのラベル")]
	private UILabel m_LabelNext = null;

	[SerializeField, DisplayName("レベルアップ表示")]
	private GameObject m_ObjLevelUp = null;

	[SerializeField, DisplayName("伸ばす時間(秒)")]
	private float m_AddTime = 0.5f;

	private float m_TargetValue = 0.0f;	// 獲得分のゲージの行き先

	/// <summary>
	/// ゲージを設定する. 獲得分は元の経験値の位置から伸ばす.
	/// 範囲が無い (exp_to が exp_from 以下) ときはゲージを空にする.
	/// </summary>
	/// <param name="now">元の経験値.</param>
	/// <param name="add">獲得した経験値.</param>
	/// <param name="exp_from">今のレベルの始まりの経験値.</param>
	/// <param name="exp_to">次のレベルの経験値.</param>
	/// <param name="isLevelUp">レベルが上がったか (元の経験値は新しい範囲の手前なのでゲージは 0 から伸びる).</param>
	/// <param name="text">次のレベルまでの文言. {0} は残りの経験値. 空なら何も出さない.</param>
	public void SetData(int now, int add, int exp_from, int exp_to, bool isLevelUp, string text)
	{
		// Example: range 100 to 200, now 150 and add 30 give nowValue 0.5 and a target of 0.8.
		float nowValue = Ratio(now, exp_from, exp_to);
		m_TargetValue = Ratio(now + add, exp_from, exp_to);

		if (m_GaugeNow != null)
		{
			m_GaugeNow.value = nowValue;
		}

		if (string.IsNullOrEmpty(text))
		{
			m_LabelNext.SafeText(string.Empty);
		}
		else
		{
			// The remainder is clamped at 0, e.g. reaching 230 of 200 shows 0.
			int rest = System.Math.Max(exp_to - (now + add), 0);
			m_LabelNext.SafeText(CMNUtil.StrFormat(text, rest.ToString()));
		}

		m_ObjLevelUp.SafeActive(isLevelUp);

		if (m_GaugeAdd == null)
		{
			return;
		}
		// Stops an earlier animation so that two coroutines never write the gauge at once.
		StopAllCoroutines();
		// A coroutine cannot start on an inactive object, so in that case, or when nothing is
		// added, the gauge jumps straight to the target.
		if (add > 0 && m_AddTime > 0.0f && gameObject.activeInHierarchy)
		{
			StartCoroutine(yieldAdd(nowValue));
		}
		else
		{
			m_GaugeAdd.value = m_TargetValue;
		}
	}

	/// <summary>
	/// 獲得分のゲージを元の位置から伸ばす.
	/// </summary>
	private IEnumerator yieldAdd(float from)
	{
		float time = 0.0f;
		m_GaugeAdd.value = from;
		while (time < m_AddTime)
		{
			yield return null;
			time += Time.deltaTime;
			// Uses scaled deltaTime; the clamp keeps the last frame from overshooting the target.
			m_GaugeAdd.value = from + (m_TargetValue - from) * Mathf.Clamp(time / m_AddTime, 0.0f, 1.0f);
		}
		m_GaugeAdd.value = m_TargetValue;
	}

	/// <summary>
	/// 範囲の中での割合 (0～1).
	/// </summary>
	private static float Ratio(int exp, int exp_from, int exp_to)
	{
		// An empty or reversed range would divide by zero or below, so the gauge shows empty.
		if (exp_to <= exp_from)
		{
			return 0.0f;
		}
		return Mathf.Clamp((float)(exp - exp_from) / (exp_to - exp_from), 0.0f, 1.0f);
	}
}
