/*
 * Runs the app menu's top window: changing the user name, support ID, transfer code, options and
 * the move to the friend scene. The support, transfer and option buttons go through StartRequest.
 * If CanClick allows it, yieldRequest sets m_Busy, locks scene input, starts the scene's request,
 * waits on RequestWait, unlocks and then hands the scene to a callback that reads
 * scene.m_ServerData. The user name change has its own coroutine because it reports name errors
 * itself instead of through the usual error dialog. The sub-windows and the OK dialog are created
 * on first use and kept in fields for reuse.
 */
using System;
using System.Collections;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// アプリメニューのトップ: ユーザー名の変更、サポート (お問い合わせ用のID)、引き継ぎコードの発行、オプション (音量・プッシュ通知)、フレンド.
/// ボタンはフィールド名の子オブジェクト (m_ButtonUserName / m_ButtonSupport / m_ButtonTransfer / m_ButtonOption / m_ButtonFriend)、
/// 新しいユーザー名は m_InputUserName に入れる.
/// </summary>
public class AppMenuTopController : AppWindowBase, IWindowController
{
	// テキストDB "AppMenu" の番号
	private const string TEXT_CATEGORY = "AppMenu";
	private const int TEXT_NAME_TITLE = 19010;			// ユーザー名変更
	private const int TEXT_NAME_CHANGED = 19011;		// ユーザー名を変更しました
	private const int TEXT_NAME_LENGTH_ERROR = 19012;	// 文字数が多すぎます
	private const int TEXT_NAME_NG_ERROR = 19013;		// 使えない名前です
	private const int TEXT_SUPPORT_TITLE = 19020;		// サポート
	private const int TEXT_SUPPORT_MESSAGE = 19021;		// お問い合わせの際はID {0} をお伝えください
	private const int TEXT_TRANSFER_TITLE = 19030;		// 引き継ぎコード発行
	private const int TEXT_TRANSFER_MESSAGE = 19031;	// 別の端末のタイトル画面で入力してください

	[SerializeField, DisplayName("ユーザー名")]
	private UILabel m_LabelUserName = null;
	[SerializeField, DisplayName("新しいユーザー名の入力")]
	private UIInput m_InputUserName = null;
	[SerializeField, DisplayName("ユーザー名変更ボタン")]
	private UIButton m_ButtonUserName = null;
	[SerializeField, DisplayName("サポートボタン")]
	private UIButton m_ButtonSupport = null;
	[SerializeField, DisplayName("引き継ぎボタン")]
	private UIButton m_ButtonTransfer = null;
	[SerializeField, DisplayName("オプションボタン")]
	private UIButton m_ButtonOption = null;
	[SerializeField, DisplayName("フレンドボタン")]
	private UIButton m_ButtonFriend = null;

	/// <summary>
	/// Set by both request coroutines so a second tap during a request is ignored; SetData clears
	/// it when the window is set up again.
	/// </summary>
	private bool m_Busy = false;									// 通信中は押せない
	private TransferCodePublishController m_CtrlPublish = null;
	private OptionMenuDialogController m_CtrlOption = null;
	private AppDialog m_Dialog = null;

	public override void Awake()
	{
		base.Awake();

		UIButtonExtension.AddClick(m_ButtonUserName, OnClickUserName);
		UIButtonExtension.AddClick(m_ButtonSupport, OnClickSupport);
		UIButtonExtension.AddClick(m_ButtonTransfer, OnClickTransfer);
		UIButtonExtension.AddClick(m_ButtonOption, OnClickOption);
		UIButtonExtension.AddClick(m_ButtonFriend, OnClickFriend);
	}

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 表示の設定: ヘッダーのメニュー名と今のユーザー名.
	/// </summary>
	public void SetData()
	{
		SettingMenu();
		m_Busy = false;
		ShowUserName();
	}

	private void ShowUserName()
	{
		m_LabelUserName.SafeText(RuntimeData.UserName);
		if (m_InputUserName != null)
		{
			m_InputUserName.value = RuntimeData.UserName ?? string.Empty;
		}
	}

	/// <summary>
	/// 押せるか (開閉中・通信中・入力ロック中は押せない).
	/// </summary>
	private bool CanClick(AppMenuScene scene)
	{
		// A null scene, i.e. the current scene is not an AppMenuScene, also blocks every button.
		return scene != null && !m_Busy && !m_Opening && !m_Closing && !scene.IsLockInput;
	}

	/// <summary>
	/// 押せれば入力を止めて通信し、応答を待ってから done で結果を出す.
	/// </summary>
	private void StartRequest(Action<AppMenuScene> request, Action<AppMenuScene> done)
	{
		AppMenuScene scene = SceneBase.Instance as AppMenuScene;
		if (CanClick(scene))
		{
			StartCoroutine(yieldRequest(scene, request, done));
		}
	}

	private IEnumerator yieldRequest(AppMenuScene scene, Action<AppMenuScene> request, Action<AppMenuScene> done)
	{
		// The flag and lock go on before the request starts, so nothing can start a second request
		// while this one waits.
		m_Busy = true;
		scene.LockInput();
		request(scene);
		yield return StartCoroutine(scene.RequestWait());
		// Input is unlocked before done runs, so the dialog or window that done opens can be used.
		scene.UnLockInput();
		m_Busy = false;

		done(scene);
	}

	#region ユーザー名

	/// <summary>
	/// ユーザー名変更: 入力した名前を送る. 空か今と同じ名前なら送らない.
	/// </summary>
	public void OnClickUserName()
	{
		AppMenuScene scene = SceneBase.Instance as AppMenuScene;
		if (!CanClick(scene) || m_InputUserName == null)
		{
			return;
		}
		string name = m_InputUserName.value;
		// An empty name or an unchanged name sends nothing and shows no message.
		if (string.IsNullOrEmpty(name) || name == RuntimeData.UserName)
		{
			return;
		}
		StartCoroutine(yieldChangeUserName(scene, name));
	}

	private IEnumerator yieldChangeUserName(AppMenuScene scene, string name)
	{
		m_Busy = true;
		scene.LockInput();

		// 名前の誤りはこの画面で知らせるので、通信エラーのダイアログは自分で出す
		AppSystem.Instance.IsErrorResponseDialog = false;
		HttpMsgPackRequest result = null;
		RequestData_AppMenuChangeUserName request = new RequestData_AppMenuChangeUserName();
		request.user_name = name;
		HttpRequestManager.Request(HttpRequestDefine.MENU_CHANGE_USER_NAME, request, delegate(HttpMsgPackRequest response)
		{
			result = response;
		});
		// The response callback fills result, and the coroutine checks once a frame; while it
		// waits, m_Busy and the input lock stay on.
		while (result == null)
		{
			yield return null;
		}
		AppSystem.Instance.IsErrorResponseDialog = true;

		scene.UnLockInput();
		m_Busy = false;

		string title = TextData.GetText(TEXT_CATEGORY, TEXT_NAME_TITLE);
		ResponseData_AppMenuChangeUserName data = result.GetResponseData<ResponseData_AppMenuChangeUserName>();
		// Success needs both the transport result and the response data's own flag.
		if (result.isSuccess && data.isSuccess)
		{
			// The new name from the response goes to the runtime data, the header and this
			// window's label and input.
			RuntimeData.UserName = data.user_name;
			UserInfoController ctrl = FrontMenu.GetUserParamController();
			if (ctrl != null)
			{
				ctrl.SetUserName(data.user_name);
			}
			ShowUserName();
			OpenDialog(title, TextData.GetText(TEXT_CATEGORY, TEXT_NAME_CHANGED));
		}
		else if (result.ResponseCode == HttpMsgPackRequest.RespCode.NAME_COUNT_ERROR)
		{
			OpenDialog(title, TextData.GetText(TEXT_CATEGORY, TEXT_NAME_LENGTH_ERROR));
		}
		else if (result.ResponseCode == HttpMsgPackRequest.RespCode.NAME_ERROR || result.ResponseCode == HttpMsgPackRequest.RespCode.NAME_EXIST_ERROR)
		{
			OpenDialog(title, TextData.GetText(TEXT_CATEGORY, TEXT_NAME_NG_ERROR));
		}
		else
		{
			AppSystemDialog systemDialog = AppSystem.Instance.OpenDialog();
			if (systemDialog != null)
			{
				systemDialog.SetData(result);
			}
		}
	}

	#endregion

	#region サポート

	/// <summary>
	/// サポート: お問い合わせ用のID (フレンドコード) を出す.
	/// </summary>
	public void OnClickSupport()
	{
		// The ID is shown only when the server reports input_success; otherwise nothing is shown.
		StartRequest(delegate(AppMenuScene scene) { scene.RequestSupportInit(); }, ShowSupport);
	}

	private void ShowSupport(AppMenuScene scene)
	{
		if (scene.m_ServerData.input_success)
		{
			OpenDialog(TextData.GetText(TEXT_CATEGORY, TEXT_SUPPORT_TITLE), CMNUtil.StrFormat(TextData.GetText(TEXT_CATEGORY, TEXT_SUPPORT_MESSAGE), scene.m_ServerData.friend_code));
		}
	}

	#endregion

	#region 引き継ぎ

	/// <summary>
	/// 引き継ぎ: 引き継ぎコードを発行して出す.
	/// </summary>
	public void OnClickTransfer()
	{
		StartRequest(delegate(AppMenuScene scene)
		{
			// The old code is cleared first, so an empty code after the request means failure and
			// ShowTransfer never shows an earlier code.
			scene.m_ServerData.transfer_code = string.Empty;
			scene.RequestTransferInit();
		}, ShowTransfer);
	}

	private void ShowTransfer(AppMenuScene scene)
	{
		if (string.IsNullOrEmpty(scene.m_ServerData.transfer_code))
		{
			return;
		}
		if (m_CtrlPublish == null)
		{
			m_CtrlPublish = CreateWindow<TransferCodePublishController>(scene, PrefabName.CmnTransferCodePublishWindow);
		}
		if (m_CtrlPublish != null)
		{
			m_CtrlPublish.SetData(TextData.GetText(TEXT_CATEGORY, TEXT_TRANSFER_TITLE), TextData.GetText(TEXT_CATEGORY, TEXT_TRANSFER_MESSAGE), scene.m_ServerData.transfer_code);
			// A new dim background is made each time the window opens.
			m_CtrlPublish.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), null);
			m_CtrlPublish.Open();
		}
	}

	#endregion

	#region オプション

	/// <summary>
	/// オプション: 今のプッシュ通知の設定を聞いてから、音量とプッシュ通知の画面を開く.
	/// </summary>
	public void OnClickOption()
	{
		StartRequest(delegate(AppMenuScene scene) { scene.RequestGetOption(); }, ShowOption);
	}

	private void ShowOption(AppMenuScene scene)
	{
		if (m_CtrlOption == null)
		{
			m_CtrlOption = CreateWindow<OptionMenuDialogController>(scene, PrefabName.CmnOptionMenu);
		}
		if (m_CtrlOption != null)
		{
			m_CtrlOption.SetData(OptionMenuDialogController.eOptionType.eAppMenu, scene.m_ServerData.push_enable);
			// プッシュ通知が変わった時だけ呼ばれる
			m_CtrlOption.OKFunc = scene.RequestSetOption;
			m_CtrlOption.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), null);
			m_CtrlOption.Open();
		}
	}

	#endregion

	/// <summary>
	/// フレンド: フレンドのシーンへ.
	/// </summary>
	public void OnClickFriend()
	{
		AppMenuScene scene = SceneBase.Instance as AppMenuScene;
		if (CanClick(scene))
		{
			// Unlike the other buttons, this needs no request and does not lock input.
			scene.ChangeScene(SceneName.Friend);
		}
	}

	/// <summary>
	/// 共通プレハブ (Prefabs/Common) のウィンドウをシーンのリンクから作る (閉じたまま).
	/// </summary>
	private static T CreateWindow<T>(AppScene scene, string prefabName) where T : WindowBase
	{
		GameObject obj = scene.CreateLinkPrefab(prefabName);
		T window = (obj != null) ? obj.GetComponent<T>() : null;
		// On failure the caller's field stays null, so the next tap tries to create the window
		// again.
		if (window == null)
		{
			CMNDebug.LogError("AppMenuTop: no " + typeof(T).Name + " in " + prefabName);
			return null;
		}
		// The window is created inactive; the caller fills it in and then calls Open.
		window.gameObject.SetActive(false);
		return window;
	}

	/// <summary>
	/// OK だけのダイアログ.
	/// </summary>
	private void OpenDialog(string title, string message)
	{
		if (m_Dialog == null)
		{
			Camera cam = SceneBase.Instance.FrontCamera();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (cam != null) ? cam.transform.Find("Panel") : null);
		}
		m_Dialog.SetData(title, message);
		m_Dialog.SetButtonText(TextData.GetText("System", 10101));
		// Clearing the callback makes OK only close the dialog, even after earlier uses.
		m_Dialog.ButtonFunction = null;
		m_Dialog.Open();
	}
}
