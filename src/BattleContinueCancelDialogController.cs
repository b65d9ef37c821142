/*
 * Shows how many dropped items the player would lose, split into three rarity groups, and records
 * whether Yes or No closed the dialog. The continue dialog reads clickButtonYes once this dialog
 * has closed.
 */
using UnityEngine;
using Battle;

public class BattleContinueCancelDialogController : WindowBase, IWindowController
{
	[SerializeField, DisplayName("ドロップアイテムラベルA"), BeginGroup("ドロップアイテム")]
	private UILabel m_LabelItemNumA;
	[SerializeField, DisplayName("ドロップアイテムラベルB")]
	private UILabel m_LabelItemNumB;
	[SerializeField, DisplayName("ドロップアイテムラベルC"), EndGroup]
	private UILabel m_LabelItemNumC;

	public bool clickButtonYes{ get; private set; }

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	public override void Open()
	{
		int boxNumA = 0;
		int boxNumB = 0;
		int boxNumC = 0;
		foreach(BattleDropItemData data in BattleData.getDropItems){
			switch(data.rarity){
			case 3:
				boxNumA++;
				break;
			case 2:
				boxNumB++;
				break;
			default:
				// Any rarity other than 3 or 2 counts toward the C label.
				boxNumC++;
				break;
			}
		}
		m_LabelItemNumA.SafeText(boxNumA.ToString());
		m_LabelItemNumB.SafeText(boxNumB.ToString());
		m_LabelItemNumC.SafeText(boxNumC.ToString());

		base.Open();
	}

	public void OnClickButtonYes()
	{
		clickButtonYes = true;
		Close();
	}

	public void OnClickButtonNo()
	{
		clickButtonYes = false;
		Close();
	}
}
