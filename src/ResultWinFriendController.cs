/*
 * Shows the player who joined the battle on the result screen, with their character and tank
 * images, and lets the user send them a friend request. SetData fills the labels from the result
 * scene's shared friend data. It chooses the friend-point row and the next-button text by the
 * result's room type. The send button starts a coroutine that locks input and waits for the
 * scene's request. On success it shows a reused dialog whose button moves to the next menu, the
 * same step the next button takes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DrariLia;

/// <summary>
/// フレンドをゲットしました
/// </summary>
public class ResultWinFriendController : AppWindowBase, IWindowController
{
	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField, DisplayName("タイトルラベル")]
	private UILabel m_TitleLabel;
	/// <summary>
	/// 獲得フレンドポイントオブジェ
	/// </summary>
	[SerializeField, DisplayName("獲得フレンドポイントオブジェ")]
	private GameObject m_FriendPointObj;
	/// <summary>
	/// 獲得フレンドポイントラベルA
	/// </summary>
	[SerializeField, DisplayName("獲得フレンドポイントラベルA")]
	private UILabel m_FriendPointTextLavel_A;
	/// <summary>
	/// 獲得フレンドポイントラベルB
	/// </summary>
	[SerializeField, DisplayName("獲得フレンドポイントラベルB")]
	private UILabel m_FriendPointTextLavel_B;
	/// <summary>
	/// 獲得フレンドポイント値
	/// </summary>
	[SerializeField, DisplayName("獲得フレンドポイント値")]
	private UILabel m_FriendPointValLavel;
	/// <summary>
	/// フレンドのランクラベル
	/// </summary>
	[SerializeField, DisplayName("フレンドのランクラベル")]
	private UILabel m_FriendRankLavel;
	/// <summary>
	/// フレンドのレベルラベル
	/// </summary>
	[SerializeField, DisplayName("フレンドのレベルラベル")]
	private UILabel m_FriendLevelLavel;
	/// <summary>
	/// フレンド名のラベル
	/// </summary>
	[SerializeField, DisplayName("フレンド名のラベル")]
	private UILabel m_FriendNameLavel;
	/// <summary>
	/// 戦車名のラベル
	/// </summary>
	[SerializeField, DisplayName("戦車名のラベル")]
	private UILabel m_PanzerNameLavel;
	/// <summary>
	/// 注意ラベル
	/// </summary>
	[SerializeField, DisplayName("注意ラベル")]
	private UILabel m_MessageLavel;

	/// <summary>
	/// 生徒テクスチャ
	/// </summary>
	[SerializeField, DisplayName("生徒テクスチャ")]
	private UITexture m_CharaTex;
	/// <summary>
	/// 戦車テクスチャ
	/// </summary>
	[SerializeField, DisplayName("戦車テクスチャ")]
	private UITexture m_PanzerTex;

	/// <summary>
	/// 次ボタンラベル
	/// </summary>
	[SerializeField, DisplayName("次ボタンラベル")]
	private UILabel m_NextButtonLabel;
	/// <summary>
	/// 申請ボタンラベル
	/// </summary>
	[SerializeField, DisplayName("申請ボタンラベル")]
	private UILabel m_OkButtonLabel;
	/// <summary>
	/// 申請ボタン
	/// </summary>
	[SerializeField, DisplayName("申請ボタン")]
	private UIButton m_OkButton;

	/// <summary>
	/// 連携用Controller
	/// </summary>
	ResultScene m_Result = null;
	/// <summary>
	/// 初期化フラグ
	/// </summary>
	bool m_Initialized = false;

	/// <summary>
	/// Created on first use by OpenDialog and kept for later requests.
	/// </summary>
	AppDialog m_Dialog = null;

	/// <summary>
	/// 初期化
	/// </summary>
	void Init()
	{
		if (m_Initialized == false)
		{
			m_Result = DrariLia.SceneBase.Instance as ResultScene;
		}
		m_Initialized = true;
	}

	/// <summary>
	/// データをセットする
	/// </summary>
	public void SetData()
	{
		Init();
		SettingMenu();

		var titleText = DrariLia.TextData.GetText("Result", 59060);
		var mesText = DrariLia.TextData.GetText("Result", 59063);
		var okText = DrariLia.TextData.GetText("Result", 59064);
		//次ボタン
		var nextText = DrariLia.TextData.GetText("Result", 59065);

		var playerData = m_Result.CommonData.friend_data;

		m_TitleLabel.SafeText(titleText);
		m_FriendNameLavel.SafeText(playerData.name);
		m_PanzerNameLavel.SafeText(playerData.short_name_model);
		m_FriendLevelLavel.SafeText(CMNUtil.StrFormat(mesText, playerData.level.ToString()));
		m_FriendRankLavel.SafeText(playerData.TeamRank);
		m_MessageLavel.SafeText(string.Empty);

		// The message and the apply button depend on the same two facts. An existing friend gets
		// one message and a user_id of 0 gets another. The apply button below is enabled only when
		// neither holds; for example, is_friend false with user_id 42 leaves the message empty and
		// the button enabled.
		if(playerData.is_friend)
		{
			m_MessageLavel.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("Result", 59067), playerData.name));
		}
		else if(playerData.user_id == 0)
		{
			m_MessageLavel.SafeText(CMNUtil.StrFormat(DrariLia.TextData.GetText("Result", 59068), playerData.name));
		}

		//申請依頼を送っていたらボタン停止しておく
		m_OkButton.SetEnableAll((!playerData.is_friend
							  && playerData.user_id != 0));
		
		//共闘の時
		if (m_Result.m_SceneParam.resultType == Battle.RoomType.Quest_Single)
		{
			//フレポ獲得
			m_FriendPointObj.SafeActive(true);

			m_FriendPointTextLavel_A.SafeText(DrariLia.TextData.GetText("Result", 59061));
			m_FriendPointTextLavel_B.SafeText(DrariLia.TextData.GetText("Result", 59062));
			m_FriendPointValLavel.SafeText(m_Result.CommonData.friend_point.ToString());
		}
		//影の戦闘
		else if (m_Result.m_SceneParam.resultType == Battle.RoomType.PvP_Shadow)
		{
			m_FriendPointObj.SafeActive(false);
			//次へ→撃破リストへ
			nextText = DrariLia.TextData.GetText("Result", 59300);
		}
		//その他
		else
		{
			// Any room type other than the two above hides the friend-point row and gets its own
			// next-button text.
			m_FriendPointObj.SafeActive(false);
			nextText = DrariLia.TextData.GetText("Result", 59066);
		}

		m_NextButtonLabel.SafeText(nextText);
		m_OkButtonLabel.SafeText(okText);

		// Reads the same friend data as playerData. The leader texture also needs its resource
		// type, while the tank texture needs only its resource.
		var charaData = m_Result.CommonData.friend_data;
		AppUtil.ChangeCharaTexture(m_CharaTex, charaData.leader_resource,
			LantaTec.ECharaTextureType.eFIconL, charaData.leader_resource_type);
		AppUtil.ChangePanzerTexture(m_PanzerTex, charaData.model_resource,
			LantaTec.EPanzerTextureType.eFullLD);
	}

	public void Enable()
	{
		base.gameObject.SetActive(true);
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	public void OnPressNextButton()
	{
		m_Result.OpenNextMenu();
	}

	public void OnPressSendButton()
	{
		base.StartCoroutine(yieldRequestFriendRequest(m_Result.CommonData.friend_data.user_id,
			m_Result.CommonData.friend_data.name));
	}

	/// <summary>
	/// フレンド申請
	/// </summary>
	private System.Collections.IEnumerator yieldRequestFriendRequest(int _user_id, string friendName)
	{
		// Input stays locked for the whole round trip. It is released even when the scene is not a
		// ResultScene and no request is sent.
		m_Result.LockInput();

		ResultScene scene = DrariLia.SceneBase.Instance as ResultScene;

		if (scene != null)
		{
			scene.RequestFriendSendRequest(_user_id, friendName);
			yield return base.StartCoroutine(scene.RequestWait());

			// Only a successful response opens the dialog. On failure nothing is shown and the
			// screen stays as it is, with the next button usable again once input is unlocked.
			if (scene.m_SceneParam.m_Response != null && scene.m_SceneParam.m_Response.isSuccess)
			{
				var mes = DrariLia.TextData.GetText("Friend", 130330);
				OpenDialog(DrariLia.TextData.GetText("Friend", 130320), CMNUtil.StrFormat(mes, friendName), DrariLia.TextData.GetText("System", 10101), FriendRequestFucn);
			}
		}

		m_Result.UnLockInput();
	}

	AppDialog OpenDialog(string title, string mess, string button, Action<int> func = null)
	{
		// The dialog is built once and reused. It receives the UI camera's child named Panel, or
		// null when there is no camera.
		if (m_Dialog == null)
		{
			var cameraObj = DrariLia.SceneBase.Instance.UICamera();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo",
				cameraObj != null ? cameraObj.transform.Find("Panel") : null);
		}

		m_Dialog.SetData(title, mess);
		m_Dialog.SetButtonText(button);
		// Each call replaces the previous callback, so a null func leaves the button with no
		// action.
		m_Dialog.ButtonFunction = func;

		m_Dialog.Open();

		return m_Dialog;
	}

	/// <summary>
	/// The button index passed in is ignored, so any press moves on to the next menu.
	/// </summary>
	void FriendRequestFucn(int _result)
	{
		m_Result.OpenNextMenu();
	}
}
