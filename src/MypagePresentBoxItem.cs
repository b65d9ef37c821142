/*
 * A present-box list row. When the adapter shows it, it fills the labels from the PresentBoxData
 * and its first attachment, and keeps the row's click callback until release. The receive button
 * calls that callback with this row, and the caller can read ItemData from the row to learn which
 * present it was.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// プレゼントボックスの行: 件名・送り主・受取期限と添付の報酬を出し、受取りボタンで自分を渡す.
/// </summary>
public class MypagePresentBoxItem : ListItemGeneric<MypagePresentBoxItem.Data>
{
	/// <summary>
	/// 行のデータ (ListItemAdapter.Create に渡すので構造体).
	/// </summary>
	public struct Data
	{
		public PresentBoxData data;							// プレゼント
		public Action<MypagePresentBoxItem> onClickFunction;	// 受取りボタン
	}

	[SerializeField, DisplayName("件名")]
	private UILabel m_SubjectLabel = null;

	[SerializeField, DisplayName("本文")]
	private UILabel m_BodyLabel = null;

	[SerializeField, DisplayName("送り主")]
	private UILabel m_SenderLabel = null;

	[SerializeField, DisplayName("受取期限")]
	private UILabel m_LimitLabel = null;

	[SerializeField, DisplayName("報酬アイコン")]
	private RewardIcon m_RewardIcon = null;

	[SerializeField, DisplayName("報酬の個数")]
	private UILabel m_NumLabel = null;

	[SerializeField, DisplayName("受取りボタン")]
	private UIButton m_ReceiveButton = null;

	private Action<MypagePresentBoxItem> m_ClickFunction = null;

	/// <summary>
	/// 表示中の行のデータ.
	/// </summary>
	public new Data ItemData
	{
		// Reads through the adapter at the index stored by the last show, so it is only valid
		// after OnItemShow.
		get { return base.ItemData; }
	}

	void Awake()
	{
		if (m_ReceiveButton != null)
		{
			EventDelegate.Add(m_ReceiveButton.onClick, new EventDelegate(OnClickButton));
		}
	}

	protected override void OnItemShow(int index, Data item)
	{
		// The callback is taken before the null check, so a row with no present still has a
		// working receive button.
		m_ClickFunction = item.onClickFunction;

		PresentBoxData present = item.data;
		if (present == null)
		{
			return;
		}
		m_SubjectLabel.SafeText(present.subject);
		m_BodyLabel.SafeText(present.body);
		m_SenderLabel.SafeText(present.sender_name);
		m_LimitLabel.SafeText(present.receive_limit_text);

		// 報酬は先頭の添付 (受け取った時の集計と同じ)
		LantaTec.ItemData attachment = (present.attachment != null && present.attachment.Length > 0) ? present.attachment[0] : null;
		if (m_RewardIcon != null)
		{
			m_RewardIcon.SetData(attachment);
		}
		m_NumLabel.SafeText(attachment != null ? attachment.num.ToString() : string.Empty);
	}

	protected override void OnItemHide(int index, Data item)
	{
	}

	protected override void OnItemRelease(int index, Data item)
	{
		// Clearing the callback makes a click after release do nothing.
		m_ClickFunction = null;
	}

	/// <summary>
	/// 受取りボタン.
	/// </summary>
	public void OnClickButton()
	{
		if (m_ClickFunction != null)
		{
			m_ClickFunction(this);
		}
	}
}
