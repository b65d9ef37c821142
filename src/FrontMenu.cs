/*
 * Keeps one header-and-footer menu object alive across scenes and exposes static helpers that act
 * on it through the inherited instance field. Each helper returns early, or returns null, when no
 * instance exists, so callers may use them before the menu is loaded. Header and footer display
 * switches share one routine that orders the whole-panel and per-part toggles. User data arrives
 * either through SetUserParam or through RequestInit, whose response fills the user data, header
 * buttons and footer badges in one pass.
 */
using System;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 画面の前面に出るメニュー（ヘッダーとフッター）.
/// 最初のシーンで一度だけプレハブ "Prefabs/Common/FrontMenu" から作られ、シーンをまたいで残る.
/// ユーザ情報（UserParamData）を持ち、ヘッダーのユーザ情報表示に渡す.
/// </summary>
public class FrontMenu : CMNBehaviour<FrontMenu>
{
	#region Field

	/// <summary>
	/// プレハブのパス.
	/// </summary>
	public const string PREFAB_PATH = "Prefabs/Common/FrontMenu";

	[SerializeField, DisplayName("ヘッダー")]
	HeaderController m_Header = null;

	[SerializeField, DisplayName("フッター")]
	FooterController m_Footer = null;

	/// <summary>
	/// ユーザ情報. ヘッダーのユーザ情報表示と同じものを指し、表示側の増減もここに反映される.
	/// </summary>
	UserParamData m_UserParam = null;

	#endregion

	#region Property

	/// <summary>
	/// 作られているか.
	/// </summary>
	public static bool IsExist
	{
		get { return instance != null; }
	}

	/// <summary>
	/// ヘッダー.
	/// </summary>
	public HeaderController Header
	{
		get { return m_Header; }
	}

	/// <summary>
	/// フッター.
	/// </summary>
	public FooterController Footer
	{
		get { return m_Footer; }
	}

	#endregion

	#region Method

	/// <summary>
	/// 取得（無ければプレハブから作る）.
	/// </summary>
	public static FrontMenu Load()
	{
		return LoadInstance("FrontMenu", PREFAB_PATH);
	}

	/// <summary>
	/// Runs the base setup first; if the inherited instance then refers to another object, this
	/// copy removes its own GameObject so a second prefab load leaves only the first menu.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Clears the static reference only when it is this object, so destroying a rejected duplicate
	/// does not drop the live menu.
	/// </summary>
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// ヘッダーの表示を切り替える. どちらも出さなければヘッダーごと隠す.
	/// </summary>
	/// <param name="isCaption">見出し（タイトルと戻るボタン）を出すか.</param>
	/// <param name="isUserInfo">ユーザ情報を出すか.</param>
	public static void SwitchDisplayHeader(bool isCaption, bool isUserInfo)
	{
		if (instance == null || instance.m_Header == null)
		{
			return;
		}
		HeaderController header = instance.m_Header;
		// Passes the header's actions in the fixed order SwitchDisplay expects: whole panel, then
		// the first part (caption), then the second part (user info).
		SwitchDisplay(isCaption, isUserInfo, header.Enable, header.Disable, header.EnableCaption, header.DisableCaption, header.EnableUserInfo, header.DisableUserInfo);
	}

	/// <summary>
	/// ヘッダーを見出し・ユーザ情報ともに出す、または隠す.
	/// </summary>
	public static void SwitchDisplayHeader(bool isDisp)
	{
		SwitchDisplayHeader(isDisp, isDisp);
	}

	/// <summary>
	/// フッターの表示を切り替える. どちらも出さなければフッターごと隠す.
	/// </summary>
	/// <param name="isMenu">グローバルメニューを出すか.</param>
	/// <param name="isTelop">テロップを出すか.</param>
	public static void SwitchDisplayFooter(bool isMenu, bool isTelop)
	{
		if (instance == null || instance.m_Footer == null)
		{
			return;
		}
		FooterController footer = instance.m_Footer;
		SwitchDisplay(isMenu, isTelop, footer.Enable, footer.Disable, footer.EnableMenu, footer.DisableMenu, footer.EnableTelop, footer.DisableTelop);
	}

	/// <summary>
	/// フッターをメニュー・テロップともに出す、または隠す.
	/// </summary>
	public static void SwitchDisplayFooter(bool isDisp)
	{
		SwitchDisplayFooter(isDisp, isDisp);
	}

	/// <summary>
	/// ヘッダー・フッターの二つの部分を出し分ける. 出す部分があれば先に全体を出し、どちらも出さなければ後で全体を隠す.
	/// </summary>
	private static void SwitchDisplay(bool isFirst, bool isSecond, Action enable, Action disable, Action enableFirst, Action disableFirst, Action enableSecond, Action disableSecond)
	{
		// For example, (false, true) runs enable, disableFirst, enableSecond, while (false, false)
		// runs disableFirst, disableSecond, then disable. The panel is therefore visible before
		// any part is shown, and the parts are settled before the panel is hidden.
		if (isFirst || isSecond)
		{
			enable();
		}
		(isFirst ? enableFirst : disableFirst)();
		(isSecond ? enableSecond : disableSecond)();
		if (!isFirst && !isSecond)
		{
			disable();
		}
	}

	/// <summary>
	/// ユーザ情報を設定し、ヘッダーのユーザ情報表示に渡す.
	/// </summary>
	public static void SetUserParam(UserParamData userData)
	{
		if (instance == null)
		{
			return;
		}
		// The field is stored even when the header is missing, so GetUserParam still returns the
		// data.
		instance.m_UserParam = userData;
		if (instance.m_Header != null)
		{
			instance.m_Header.SetUserParam(userData);
		}
	}

	/// <summary>
	/// フロントメニューの情報 (ユーザ情報、限定クエストと対戦のボタン、フッターのバッジ) をサーバーから読み直す.
	/// </summary>
	public static void RequestInit()
	{
		if (instance != null)
		{
			// Nothing is updated here; the result is applied later by ResponseInit on this
			// instance.
			HttpRequestManager.Request(HttpRequestDefine.FRONTMENU_INIT, new RequestData_FrontMenuInit(), instance.ResponseInit);
		}
	}

	void ResponseInit(HttpMsgPackRequest response)
	{
		// On failure, the previously held user data, buttons and badges stay as they were.
		if (!response.isSuccess)
		{
			return;
		}
		ResponseData_FrontMenuInit res = response.GetResponseData<ResponseData_FrontMenuInit>();
		// The received user data is initialised before it is stored and handed to the header.
		res.userData.Init();
		SetUserParam(res.userData);
		m_Header.SetLimitedQuestButton(res.limited_quest_enable);
		m_Footer.SetPvPActive(res.competition_enable);

		FooterBadgeData footerData = new FooterBadgeData();
		footerData.quest_new = res.quest_new_enable;
		footerData.formation_data = res.formation_badge_data;
		// Formation badge data may be absent; it is initialised only when present, and the badge
		// controller receives null otherwise.
		if (footerData.formation_data != null)
		{
			footerData.formation_data.Init();
		}
		footerData.gacha_data = res.gacha_badge_data;
		footerData.menu_new = res.menuNewEnable;
		m_Footer.BadgeCtrl.SetData(footerData);
	}

	/// <summary>
	/// ユーザ情報（設定されていなければ null）.
	/// </summary>
	public static UserParamData GetUserParam()
	{
		return (instance != null) ? instance.m_UserParam : null;
	}

	/// <summary>
	/// ヘッダーのユーザ情報表示.
	/// </summary>
	public static UserInfoController GetUserParamController()
	{
		if (instance == null || instance.m_Header == null)
		{
			return null;
		}
		return instance.m_Header.GetUserParamController();
	}

	/// <summary>
	/// フッターのバッジ.
	/// </summary>
	public static FooterBadgeController GetFooterBadgeController()
	{
		if (instance == null || instance.m_Footer == null)
		{
			return null;
		}
		return instance.m_Footer.BadgeCtrl;
	}

	#endregion
}
