/*
 * Fills a name label, a level label and six role stat labels from character data. When after is
 * given, each role shows a before → after change; otherwise it shows a single value. A null before
 * puts the invalid text in place of the name, the level and every before value.
 */
using UnityEngine;
using LantaTec;
using DrariLia;
using DrariLia.Extensions;

public class DisplayCharaStatus : CMNBehaviour
{
	public UILabel m_FullName;
	public DisplayObjectGroup m_GroupLevel;
	public DisplayObjectChange m_LabelCaptain;
	public DisplayObjectChange m_LabelOperator;
	public DisplayObjectChange m_LabelGunner;
	public DisplayObjectChange m_LabelCharger;
	public DisplayObjectChange m_LabelDriver;
	public DisplayObjectChange m_LabelOther;

	public void SetData(LantaTec.CharaData before, LantaTec.CharaData after = null)
	{
		// Fetched once and reused as the placeholder for every missing value.
		string invalid_string = TextData.GetText("Common", TextData.ENo.eInvalid);

		if (before == null)
		{
			m_FullName.SafeText(invalid_string);
			m_GroupLevel.SetTitleValue("Lv.", invalid_string);
			if (after == null)
			{
				m_LabelCaptain.SetTitleValue("車長", invalid_string);
				m_LabelOperator.SetTitleValue("通信手", invalid_string);
				m_LabelGunner.SetTitleValue("砲手", invalid_string);
				m_LabelCharger.SetTitleValue("装填手", invalid_string);
				m_LabelDriver.SetTitleValue("操縦手", invalid_string);
				m_LabelOther.SetTitleValue("副砲手", invalid_string);
			}
			else
			{
				// With no before character the after values are still shown, so each row reads the
				// placeholder → the after value.
				m_LabelCaptain.SetTitleChangeValue("車長", invalid_string, after.Attack, "→");
				m_LabelOperator.SetTitleChangeValue("通信手", invalid_string, after.Evade, "→");
				m_LabelGunner.SetTitleChangeValue("砲手", invalid_string, after.Hit, "→");
				m_LabelCharger.SetTitleChangeValue("装填手", invalid_string, after.LoadSpeed, "→");
				m_LabelDriver.SetTitleChangeValue("操縦手", invalid_string, after.Defense, "→");
				m_LabelOther.SetTitleChangeValue("副砲手", invalid_string, after.Hit, "→");
			}
		}
		else
		{
			m_FullName.SafeText(before.name);
			m_GroupLevel.SetTitleValue("Lv.", before.level);
			if (after == null)
			{
				m_LabelCaptain.SetTitleValue("車長", before.Attack);
				m_LabelOperator.SetTitleValue("通信手", before.Evade);
				m_LabelGunner.SetTitleValue("砲手", before.Hit);
				m_LabelCharger.SetTitleValue("装填手", before.LoadSpeed);
				m_LabelDriver.SetTitleValue("操縦手", before.Defense);
				m_LabelOther.SetTitleValue("副砲手", before.Hit);
			}
			else
			{
				// Each role label reads a fixed stat from both characters: 車長 Attack, 通信手 Evade,
				// 砲手 Hit, 装填手 LoadSpeed, 操縦手 Defense, 副砲手 Hit.
				m_LabelCaptain.SetTitleChangeValue("車長", before.Attack, after.Attack, "→");
				m_LabelOperator.SetTitleChangeValue("通信手", before.Evade, after.Evade, "→");
				m_LabelGunner.SetTitleChangeValue("砲手", before.Hit, after.Hit, "→");
				m_LabelCharger.SetTitleChangeValue("装填手", before.LoadSpeed, after.LoadSpeed, "→");
				m_LabelDriver.SetTitleChangeValue("操縦手", before.Defense, after.Defense, "→");
				m_LabelOther.SetTitleChangeValue("副砲手", before.Hit, after.Hit, "→");
			}
		}
	}
}
