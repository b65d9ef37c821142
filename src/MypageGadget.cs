/*
 * Wires the present-box and notice buttons to actions supplied by the caller, and shows a badge on
 * each. The present badge carries the present count, while the notice badge shows 1 until the
 * notice button is pressed once. That pressed state is a static flag, so it holds across instances
 * for the rest of the run. Pressing the notice button clears the badge before the action is
 * invoked.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// マイページのプレゼントボックスとお知らせのボタン. プレゼントの件数とお知らせの未読をバッジで出す.
/// </summary>
public class MypageGadget : CMNBehaviour
{
	/// <summary>
	/// バッジに出す件数の上限.
	/// </summary>
	public const int BADGE_MAX = 99;

	[SerializeField, DisplayName("プレゼントボタン"), BeginGroup("プレゼント")]
	private UIButton m_ButtonMail = null;
	[SerializeField, DisplayName("プレゼントのバッジ"), EndGroup]
	private Badge m_BadgeBox = null;
	[SerializeField, DisplayName("お知らせボタン"), BeginGroup("お知らせ")]
	private UIButton m_ButtonInfo = null;
	[SerializeField, DisplayName("お知らせのバッジ"), EndGroup]
	private Badge m_BadgeInfo = null;

	/// <summary>
	/// お知らせを起動してから見たか (見るまで未読のバッジを出す).
	/// </summary>
	private static bool s_InfoChecked = false;

	private Action m_MailFunc = null;
	private Action m_InfoFunc = null;

	/// <summary>
	/// プレゼントボタンの処理.
	/// </summary>
	public Action MailFunc
	{
		set { m_MailFunc = value; }
	}

	/// <summary>
	/// お知らせボタンの処理.
	/// </summary>
	public Action InfoFunc
	{
		set { m_InfoFunc = value; }
	}

	void Awake()
	{
		if (m_ButtonMail != null)
		{
			// Listeners are added once in Awake, but the actions are read at click time, so
			// MailFunc and InfoFunc may be assigned after Awake.
			EventDelegate.Add(m_ButtonMail.onClick, new EventDelegate(OnClickButtonMail));
		}
		if (m_ButtonInfo != null)
		{
			EventDelegate.Add(m_ButtonInfo.onClick, new EventDelegate(OnClickButtonInfo));
		}
	}

	/// <summary>
	/// プレゼントの件数のバッジ. 無ければ隠す.
	/// </summary>
	public void SetBoxBadge(PresentBoxData[] presentData)
	{
		if (m_BadgeBox == null)
		{
			return;
		}
		int count = (presentData != null) ? presentData.Length : 0;
		if (count > 0)
		{
			m_BadgeBox.Enable();
			// The present count is passed with BADGE_MAX as its cap.
			m_BadgeBox.SetData(BADGE_MAX, count);
		}
		else
		{
			m_BadgeBox.Disable();
		}
	}

	/// <summary>
	/// お知らせの未読バッジ. 起動してからお知らせを見るまで出す.
	/// </summary>
	public void SetInfoBadge()
	{
		if (m_BadgeInfo == null)
		{
			return;
		}
		if (s_InfoChecked)
		{
			m_BadgeInfo.Disable();
		}
		else
		{
			m_BadgeInfo.Enable();
			m_BadgeInfo.SetData(BADGE_MAX, 1);
		}
	}

	/// <summary>
	/// プレゼントボタン.
	/// </summary>
	public void OnClickButtonMail()
	{
		if (m_MailFunc != null)
		{
			m_MailFunc();
		}
	}

	/// <summary>
	/// お知らせボタン: 見たことにしてバッジを消す.
	/// </summary>
	public void OnClickButtonInfo()
	{
		s_InfoChecked = true;
		SetInfoBadge();
		if (m_InfoFunc != null)
		{
			m_InfoFunc();
		}
	}
}
