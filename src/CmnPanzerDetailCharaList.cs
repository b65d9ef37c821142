/*
 * Lists a battle tank's crew as text rows under a grid, reusing label rows copied from a hidden
 * template. SetData walks crew_data, skips empty seats and fills one row per crew member in order.
 * It creates a row only when the pool is too short, hides the leftover rows and then repositions
 * the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// 戦車に乗っている搭乗員の一覧 (戦闘中の詳細メニュー). 一人一行で、席の名前・キャラ名・レベルを出す.
/// 行は m_RowTemplate を複製して "Crew&lt;席番号&gt;" と名付け、グリッドに並べる.
/// </summary>
public class CmnPanzerDetailCharaList : CMNBehaviour
{
	[SerializeField, DisplayName("グリッド")]
	private UIGrid m_Grid = null;
	[SerializeField, DisplayName("行の雛形")]
	private UILabel m_RowTemplate = null;

	private List<UILabel> m_Rows = new List<UILabel>();

	void Awake()
	{
		if (m_RowTemplate != null)
		{
			m_RowTemplate.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 搭乗員を設定する (キャラの居ない席は出さない).
	/// </summary>
	public void SetData(BattlePanzerData data)
	{
		int count = 0;
		if (data != null && data.crew_data != null && m_RowTemplate != null)
		{
			Transform parent = (m_Grid != null) ? m_Grid.transform : m_RowTemplate.transform.parent;
			foreach (BattleCrewData crew in data.crew_data)
			{
				// A card_id of 0 counts as an empty seat.
				if (crew == null || crew.card_id == 0)
				{
					continue;
				}
				if (m_Rows.Count <= count)
				{
					GameObject obj = CMNUtil.InstantiatePrefub(m_RowTemplate.gameObject, "Crew" + crew.position_no, parent);
					m_Rows.Add(obj.GetComponent<UILabel>());
				}
				UILabel row = m_Rows[count++];
				// Reused rows are renamed, since their seat may differ from the one they were made
				// for.
				row.gameObject.name = "Crew" + crew.position_no;
				row.gameObject.SetActive(true);
				// For example, the seat name, the crew name and then "Lv" with the level.
				row.text = crew.position_name + " " + crew.name + " Lv" + crew.level;
			}
		}
		for (int i = count; i < m_Rows.Count; i++)
		{
			m_Rows[i].gameObject.SetActive(false);
		}
		if (m_Grid != null)
		{
			m_Grid.Reposition();
		}
	}
}
