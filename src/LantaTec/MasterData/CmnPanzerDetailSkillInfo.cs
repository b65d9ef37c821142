/*
 * Fills three UILabels from a SkillData and shows or hides the whole GameObject. SetData only
 * changes the text, so callers use Open and Close to control whether it is visible.
 */
using UnityEngine;

namespace LantaTec.MasterData
{
	/// <summary>
	/// スキル詳細の小窓: スキル名・効果・レベルを出す. Open/Close で表示を切り替える.
	/// </summary>
	public class CmnPanzerDetailSkillInfo : MonoBehaviour
	{
		[SerializeField] private UILabel m_LabelName = null;		// スキル名
		[SerializeField] private UILabel m_LabelEffect = null;		// 効果
		[SerializeField] private UILabel m_LabelLevel = null;		// レベル

		/// <summary>
		/// スキルの内容を表示する. null なら空欄.
		/// </summary>
		public void SetData(SkillData data)
		{
			// A null skill blanks all three labels instead of leaving the previous skill's text on
			// screen.
			if (data == null)
			{
				m_LabelName.SafeText(string.Empty);
				m_LabelEffect.SafeText(string.Empty);
				m_LabelLevel.SafeText(string.Empty);
				return;
			}
			m_LabelName.SafeText(data.Name);
			m_LabelEffect.SafeText(data.Description);
			m_LabelLevel.SafeText(string.Format("Lv{0}/{1}", data.level, data.max_level));
		}

		public void Open()
		{
			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}
	}
}
