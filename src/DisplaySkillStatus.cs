/*
 * Shows a skill's name and effect in two title and value label pairs, and greys the values when
 * the skill is disabled. Awake records each value label's colour so that an enabled skill gets its
 * colour back.
 */
using UnityEngine;
using DrariLia;
using DrariLia.Extensions;
using LantaTec;

public class DisplaySkillStatus : CMNBehaviour
{
	[System.Serializable]
	public struct GroupLabel
	{
		[DisplayName("タイトル")] public UILabel m_LabelTitle;
		[DisplayName("値")] public UILabel m_LabelValue;
		private Color m_DefaultColorValue;
		public void Init()
		{
			// Falls back to white when no value label is assigned.
			m_DefaultColorValue = (m_LabelValue != null) ? m_LabelValue.color : Color.white;
		}
		public void SetData(string title, string value, bool enable)
		{
			m_LabelTitle.SafeText(title);
			m_LabelValue.SafeText(value);
			// Disabled skills show their values in gray; enabled ones get back the colour saved by
			// Init.
			if (enable)
			{
				m_LabelValue.color = m_DefaultColorValue;
			}
			else
			{
				m_LabelValue.color = Color.gray;
			}
		}
	}
	[DisplayName("名称")]
	[SerializeField] private GroupLabel m_GroupName;
	[DisplayName("効果")]
	[SerializeField] private GroupLabel m_GroupEffect;

	void Awake()
	{
		m_GroupName.Init();
		m_GroupEffect.Init();
	}

	public void SetData(SkillData data, bool enable)
	{
		if (data == null)
		{
			// Null data shows the invalid text in the default colour, whatever enable says.
			m_GroupName.SetData(TextData.GetText("Common", TextData.ENo.eTeamSkill), TextData.GetText("Common", TextData.ENo.eInvalid), true);
			m_GroupEffect.SetData("効果", TextData.GetText("Common", TextData.ENo.eInvalid), true);
		}
		else
		{
			m_GroupName.SetData(TextData.GetText("Common", TextData.ENo.eTeamSkill), data.Name, enable);
			m_GroupEffect.SetData("効果", data.Description, enable);
		}
	}
}
