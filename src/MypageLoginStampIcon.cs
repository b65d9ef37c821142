using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// ログインスタンプカードの一日分: 日付、報酬、押したスタンプ (今日の分は目立たせる).
/// MypageLoginStampController が LinkPrefab で作った時に番号 (1 から) を付けて設定する.
/// </summary>
public class MypageLoginStampIcon : CMNBehaviour
{
	[SerializeField, DisplayName("日数")]
	private UILabel m_DayLabel = null;

	[SerializeField, DisplayName("報酬アイコン")]
	private RewardIcon m_RewardIcon = null;

	[SerializeField, DisplayName("報酬の個数")]
	private UILabel m_NumLabel = null;

	[SerializeField, DisplayName("押したスタンプ")]
	private GameObject m_StampObj = null;

	[SerializeField, DisplayName("今日のスタンプ")]
	private GameObject m_TodayObj = null;

	/// <summary>
	/// スタンプの設定.
	/// </summary>
	/// <param name="number">この欄の日 (1 から).</param>
	/// <param name="login_stamp_num">今までにログインした日数 (今日を含む).</param>
	/// <param name="login_stamp_num_max">カードの日数.</param>
	/// <param name="itemData">この日の報酬 (無ければ null).</param>
	public void SetData(int number, int login_stamp_num, int login_stamp_num_max, ItemData itemData)
	{
		// カードの日数を超える欄は使わない
		if (number < 1 || number > login_stamp_num_max)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);

		m_DayLabel.SafeText(number.ToString());

		if (m_RewardIcon != null)
		{
			m_RewardIcon.SetData(itemData);
		}
		m_NumLabel.SafeText(itemData != null ? itemData.num.ToString() : string.Empty);

		// 今日までの欄は押し済み、今日の欄は今日のスタンプ
		m_StampObj.SafeActive(number < login_stamp_num);
		m_TodayObj.SafeActive(number == login_stamp_num);
	}
}
