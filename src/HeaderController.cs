/*
 * Drives the top bar, which holds the title, a caption, the event quest buttons, the user info
 * panel and the back button. Awake caches the Animation components. The caption and user info
 * animations replay only when their object goes from inactive to active, one frame after
 * activation. The back button runs a callback set through ButtonBackFunction, or steps back
 * through scene history when none is set. The event button state stored by SetLimitedQuestButton
 * is applied again each time the user info is shown.
 */
using UnityEngine;
using System.Collections;

using DrariLia;

using LantaTec;

/// <summary>
/// ヘッダー管理用.
/// </summary>
public class HeaderController : WindowBase, IWindowController {
	[SerializeField]
	[DisplayName("タイトル")]
	UILabel title = null;

	[SerializeField]
	[DisplayName("見出し")]
	GameObject m_ObjCaption = null;
	/// <summary>
	/// Cached in Awake, and null if the caption has no Animation.
	/// </summary>
	Animation m_ObjCaptionAnim = null;

	[DisplayName("イベントボタン(開催中)")]
	[SerializeField]
	GameObject m_ObjEventActiveButton = null;

	[SerializeField]
	[DisplayName("イベントボタン(準備中)")]
	GameObject m_ObjEventDesableButton = null;

	[DisplayName("イベントボタンUIButton")]
	[SerializeField]
	UIButton m_LimitedQuestButton = null;

	[SerializeField]
	[DisplayName("ユーザ情報")]
	UserInfoController m_CtrlUserInfo = null;
	Animation m_UserInfoAnim = null;

	[DisplayName("戻るボタンオブジェ")]
	[SerializeField]
	GameObject m_ObjBackButton = null;

	/// <summary>
	/// Also cleared by the footer before a menu scene switch.
	/// </summary>
	System.Action m_ButtonBackFunction = null;
	/// <summary>
	/// Remembered so that EnableUserInfo can restore the active event button after DisableUserInfo
	/// hid it.
	/// </summary>
	bool m_IsEnableEventButton = false;

	[SerializeField]
	[DisplayName("初期位置")]
	Vector3 m_InitPosition = new Vector3(0,320,0);

	public string Title {
		set {
			title.SafeText(value);
		}
	}

	public GameObject ObjBackButton {
		get {
			return m_ObjBackButton;
		}
	}

	/// <summary>
	/// 戻るボタン押下時の処理を設定する。
	/// </summary>
	public System.Action ButtonBackFunction {
		set {
			m_ButtonBackFunction = value;
		}
	}

	public override void Awake() {
		transform.localPosition = m_InitPosition;

		if (m_ObjCaption != null) {
			m_ObjCaptionAnim = m_ObjCaption.GetComponent<Animation>();
		}
		if (m_CtrlUserInfo != null) {
			m_UserInfoAnim = m_CtrlUserInfo.gameObject.GetComponent<Animation>();
		}
	}

	/// <summary>
	/// 起動時以外で表示する.
	/// </summary>
	public void Enable() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 非表示にする.
	/// </summary>
	public void Disable() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 見出しを表示する.
	/// </summary>
	public void EnableCaption() {
		// The state is read before activation, so an already visible caption does not replay its
		// animation.
		bool isCaptionDeactive = !m_ObjCaption.activeSelf;
		m_ObjCaption.SafeActive (true);
		if (m_ObjCaptionAnim != null && isCaptionDeactive) {
			StartCoroutine(yieldPlayCaptionAnim());
		}
		// The back button is hidden on the "Mypage" scene and shown elsewhere.
		m_ObjBackButton.SafeActive (AppScene.ActiveSceneName != "Mypage");
	}

	IEnumerator yieldPlayCaptionAnim()
	{
		// Waits one frame after activation, then plays if an Animation was found.
		yield return null;
		if (m_ObjCaptionAnim != null) {
			m_ObjCaptionAnim.Play();
		}
	}

	/// <summary>
	/// 見出しを非表示にする.
	/// </summary>
	public void DisableCaption() {
		m_ObjCaption.SafeActive (false);
	}

	/// <summary>
	/// ユーザ情報を表示する.
	/// </summary>
	public void EnableUserInfo()
	{
		// Restores the active event button from the last SetLimitedQuestButton call. The
		// inactive-state button is left as it was.
		m_ObjEventActiveButton.SafeActive (m_IsEnableEventButton);

		if (m_CtrlUserInfo != null) {
			bool isUserInfoDeactive = !m_CtrlUserInfo.gameObject.activeSelf;
			m_CtrlUserInfo.Enable();
			if (isUserInfoDeactive) {
				StartCoroutine(yieldPlayUserInfoAnim());
			}
		}
	}

	IEnumerator yieldPlayUserInfoAnim()
	{
		yield return null;
		if (m_UserInfoAnim != null) {
			m_UserInfoAnim.Play();
		}
	}

	/// <summary>
	/// ユーザ情報を非表示にする.
	/// </summary>
	public void DisableUserInfo() {
		m_ObjEventActiveButton.SafeActive(false);

		if (m_CtrlUserInfo != null) {
			m_CtrlUserInfo.Disable();
		}
	}

	/// <summary>
	/// The two event button objects always show opposite states, and the UIButton's enabled flag
	/// follows the active one.
	/// </summary>
	public void SetLimitedQuestButton(bool _enable)
	{
		m_ObjEventDesableButton.SafeActive (!_enable);
		m_ObjEventActiveButton.SafeActive (_enable);
		m_LimitedQuestButton.isEnabled = _enable;
		this.m_IsEnableEventButton = _enable;
	}

	/// <summary>
	/// 戻るボタンを表示する.
	/// </summary>
	public void EnableBackButton() {
		m_ObjBackButton.SafeActive (true);
	}

	/// <summary>
	/// 戻るボタンのプレハブがアタッチされた時の処理.
	/// </summary>
	/// <param name="_param">プレハブからの受け取りパラメータ.</param>
	public void OnCreateBackButton(LinkPrefab.SendParam _param) {
		// Replaces the serialized reference with the instantiated prefab, so later show and hide
		// calls act on it.
		m_ObjBackButton = _param.gmo;
	}

	/// <summary>
	/// 戻るボタンを非表示にする.
	/// </summary>
	public void DisableBackButton() {
		m_ObjBackButton.SafeActive(false);
	}

	public void OnClickButtonEvnet()
	{
		QuestScene.QuestCtrlParam questParam = new QuestScene.QuestCtrlParam ();
		questParam.limited = true;
		AppScene.SceneParam param = new AppScene.SceneParam (0, questParam);
		// Opens the limited quest scene with a parameter flagged as limited.
		SceneBase.Instance.ChangeScene("Quest_Limited", param, true, true);
	}

	/// <summary>
	/// 戻るボタン.
	/// </summary>
	/// <param name="value">値別.</param>
	public void OnClickButtonBack(object value) {
		// A set callback fully replaces the history step back.
		if(m_ButtonBackFunction != null) {
			m_ButtonBackFunction();
		}
		else {
			SceneBase.Instance.ChangeBackHistory(true);
		}
	}

	/// <summary>
	/// ユーザパラメータをセットする.
	/// </summary>
	/// <param name="_param">ユーザパラメータ.</param>
	public void SetUserParam(UserParamData _param) {
		if (m_CtrlUserInfo != null) {
			m_CtrlUserInfo.SetData(_param);
		}
	}

	public UserParamData GetUserParam()
	{
		// Stays null when no user info controller is assigned.
		UserParamData userParam = null;

		if (m_CtrlUserInfo != null) 
		{
			userParam = m_CtrlUserInfo.UserParam;
		}

		return userParam;
	}

	public UserInfoController GetUserParamController() {
		return m_CtrlUserInfo;
	}

}
