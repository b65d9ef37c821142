/*
 * Runs the title window. The start button moves to the startup scene, and two transfer buttons
 * either publish a code for this device's data or take a code from another device. Each action
 * checks CanClick and sets m_Busy while it talks to the server or changes scene, so overlapping
 * taps are dropped. Publishing and input each run a coroutine that locks scene input, sends a
 * request, waits on RequestWait, then reads the result the scene stored in m_ServerData. The
 * transfer windows and the OK dialog are created on first use and reused afterwards.
 */
using System.Collections;
using UnityEngine;
using DrariLia;

/// <summary>
/// タイトルトップ: タップでゲームを始める (起動シーンへ).
/// 引き継ぎコードの発行 (今の端末のデータを移すためのコード) と入力 (別の端末のデータをこの端末へ移す) の窓口も持つ.
/// ボタンはフィールド名の子オブジェクト (m_ButtonStart / m_ButtonTransferPublish / m_ButtonTransferInput).
/// </summary>
public class TitleTopController : AppWindowBase, IWindowController
{
	/// <summary>
	/// タイトルの種類.
	/// </summary>
	public enum EType
	{
		eTitle,			// 通常の起動
		eGameStart,		// 初回チュートリアル戦闘の後 (引き継ぎは出さない)
	}

	// テキストDB "Title" の番号
	private const string TEXT_CATEGORY = "Title";
	private const int TEXT_TAP_START = 200001;			// 画面をタップしてください
	private const int TEXT_GAME_START = 200002;			// タップしてゲームを始めましょう
	private const int TEXT_PUBLISH_TITLE = 200010;		// 引き継ぎコード発行
	private const int TEXT_PUBLISH_MESSAGE = 200011;	// 別の端末で入力してください
	private const int TEXT_PUBLISH_NONE_TITLE = 200012;	// 引き継ぎコード発行
	private const int TEXT_PUBLISH_NONE_MESSAGE = 200013;	// 引き継げるデータがありません
	private const int TEXT_INPUT_TITLE = 200020;		// 引き継ぎコード入力
	private const int TEXT_INPUT_MESSAGE = 200021;		// 発行したコードを入力してください
	private const int TEXT_INPUT_ERROR = 200022;		// コードが正しくありません
	private const int TEXT_COMPLETE_TITLE = 200030;		// 引き継ぎ完了
	private const int TEXT_COMPLETE_MESSAGE = 200031;	// 引き継ぎが完了しました

	[SerializeField, DisplayName("スタートボタン")]
	private UIButton m_ButtonStart = null;
	[SerializeField, DisplayName("スタートの文字")]
	private UILabel m_LabelStart = null;
	[SerializeField, DisplayName("引き継ぎコード発行ボタン")]
	private UIButton m_ButtonTransferPublish = null;
	[SerializeField, DisplayName("引き継ぎコード入力ボタン")]
	private UIButton m_ButtonTransferInput = null;
	[SerializeField, DisplayName("バージョン")]
	private UILabel m_LabelVersion = null;

	private EType m_Type = EType.eTitle;
	private bool m_Busy = false;									// 通信中・シーン変更中は押せない
	private TransferCodePublishController m_CtrlPublish = null;
	private TransferCodeInputController m_CtrlInput = null;
	private AppDialog m_Dialog = null;

	public override void Awake()
	{
		base.Awake();

		UIButtonExtension.AddClick(m_ButtonStart, OnClickStart);
		UIButtonExtension.AddClick(m_ButtonTransferPublish, OnClickTransferPublish);
		UIButtonExtension.AddClick(m_ButtonTransferInput, OnClickTransferInput);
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
	/// 表示の設定. 初回チュートリアル後のスタートでは引き継ぎボタンを出さない.
	/// </summary>
	public void SetData(EType titleType)
	{
		m_Type = titleType;
		// Resets m_Busy, so buttons can be pressed again after SetData.
		m_Busy = false;

		m_LabelStart.SafeText(TextData.GetText(TEXT_CATEGORY, m_Type == EType.eGameStart ? TEXT_GAME_START : TEXT_TAP_START));
		m_LabelVersion.SafeText(ApplicationSetting.Version);

		// Only eTitle shows the transfer buttons; eGameStart hides both.
		bool transfer = (m_Type == EType.eTitle);
		if (m_ButtonTransferPublish != null)
		{
			m_ButtonTransferPublish.gameObject.SetActive(transfer);
		}
		if (m_ButtonTransferInput != null)
		{
			m_ButtonTransferInput.gameObject.SetActive(transfer);
		}
	}

	/// <summary>
	/// 押せるか (開閉中・通信中・入力ロック中は押せない).
	/// </summary>
	private bool CanClick(TitleScene scene)
	{
		return scene != null && !m_Busy && !m_Opening && !m_Closing && !scene.IsLockInput;
	}

	/// <summary>
	/// スタート: 起動シーンへ (ログインとチュートリアルの振り分けはそちらで行う).
	/// </summary>
	public void OnClickStart()
	{
		TitleScene scene = SceneBase.Instance as TitleScene;
		if (!CanClick(scene))
		{
			return;
		}
		// m_Busy stays set after a start, so further taps are ignored while the scene changes.
		m_Busy = true;
		scene.ChangeScene(SceneName.Startup);
	}

	/// <summary>
	/// 引き継ぎコード発行.
	/// </summary>
	public void OnClickTransferPublish()
	{
		TitleScene scene = SceneBase.Instance as TitleScene;
		if (!CanClick(scene))
		{
			return;
		}
		StartCoroutine(yieldTransferPublish(scene));
	}

	private IEnumerator yieldTransferPublish(TitleScene scene)
	{
		m_Busy = true;
		scene.LockInput();

		// この端末にアカウントが無ければ通信せずに空のまま
		scene.m_ServerData.transfer_code = string.Empty;
		scene.RequestGetTransferCode();
		yield return StartCoroutine(scene.RequestWait());

		// Input is unlocked and m_Busy cleared before the result is shown, so the buttons respond
		// again once the wait ends.
		scene.UnLockInput();
		m_Busy = false;

		string code = scene.m_ServerData.transfer_code;
		if (string.IsNullOrEmpty(code))
		{
			OpenDialog(TextData.GetText(TEXT_CATEGORY, TEXT_PUBLISH_NONE_TITLE), TextData.GetText(TEXT_CATEGORY, TEXT_PUBLISH_NONE_MESSAGE), null);
			yield break;
		}

		if (m_CtrlPublish == null)
		{
			// Created once and reused on later taps. If creation fails nothing opens, and the next
			// tap tries again.
			m_CtrlPublish = CreateWindow<TransferCodePublishController>(scene, PrefabName.CmnTransferCodePublishWindow);
		}
		if (m_CtrlPublish != null)
		{
			m_CtrlPublish.SetData(TextData.GetText(TEXT_CATEGORY, TEXT_PUBLISH_TITLE), TextData.GetText(TEXT_CATEGORY, TEXT_PUBLISH_MESSAGE), code);
			// A new half-transparent black background is created each time this window opens.
			m_CtrlPublish.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), null);
			m_CtrlPublish.Open();
		}
	}

	/// <summary>
	/// 引き継ぎコード入力.
	/// </summary>
	public void OnClickTransferInput()
	{
		TitleScene scene = SceneBase.Instance as TitleScene;
		if (!CanClick(scene))
		{
			return;
		}

		if (m_CtrlInput == null)
		{
			m_CtrlInput = CreateWindow<TransferCodeInputController>(scene, PrefabName.CmnTransferCodeInputWindow);
		}
		if (m_CtrlInput == null)
		{
			return;
		}
		m_CtrlInput.SetData(
			TextData.GetText(TEXT_CATEGORY, TEXT_INPUT_TITLE),
			TextData.GetText(TEXT_CATEGORY, TEXT_INPUT_MESSAGE),
			TextData.GetText("System", 10113),
			TextData.GetText("System", 10108),
			TextData.GetText(TEXT_CATEGORY, TEXT_INPUT_ERROR),
			OnInputDecide,
			null);
		m_CtrlInput.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), null);
		m_CtrlInput.Open();
	}

	/// <summary>
	/// 入力されたコードで引き継ぐ. 空のコードは送らずにエラーを出す.
	/// </summary>
	private void OnInputDecide(string code)
	{
		TitleScene scene = SceneBase.Instance as TitleScene;
		// m_Busy blocks a second submit while a transfer request is running.
		if (scene == null || m_Busy)
		{
			return;
		}
		if (string.IsNullOrEmpty(code))
		{
			// An empty code shows the input error without sending any request.
			m_CtrlInput.SetError(true);
			return;
		}
		StartCoroutine(yieldTransfer(scene, code));
	}

	private IEnumerator yieldTransfer(TitleScene scene, string code)
	{
		m_Busy = true;
		scene.LockInput();

		// 間違ったコードは通信エラーのダイアログではなく入力画面のエラー表示で知らせる
		AppSystem.Instance.IsErrorResponseDialog = false;
		// Reset before the request so a true left from an earlier attempt is not read as success.
		scene.m_ServerData.m_transfer = false;
		scene.RequestTransfer(code);
		yield return StartCoroutine(scene.RequestWait());
		// Switched back on right after the wait, so later requests show the usual error dialog
		// again.
		AppSystem.Instance.IsErrorResponseDialog = true;

		scene.UnLockInput();

		// On failure, m_Busy is cleared and the input window stays open with its error shown, so
		// the player can try again.
		if (!scene.m_ServerData.m_transfer)
		{
			m_Busy = false;
			m_CtrlInput.SetError(true);
			yield break;
		}

		// 引き継いだアカウントはセーブ済み: 閉じたらそのままゲームを始める
		m_CtrlInput.Close(false);
		OpenDialog(TextData.GetText(TEXT_CATEGORY, TEXT_COMPLETE_TITLE), TextData.GetText(TEXT_CATEGORY, TEXT_COMPLETE_MESSAGE), OnTransferComplete);
	}

	private void OnTransferComplete(int button)
	{
		TitleScene scene = SceneBase.Instance as TitleScene;
		if (scene != null)
		{
			// Any button on the completion dialog leads to the startup scene.
			scene.ChangeScene(SceneName.Startup);
		}
	}

	/// <summary>
	/// 共通プレハブ (Prefabs/Common) のウィンドウをシーンのリンクから作る (閉じたまま).
	/// </summary>
	private static T CreateWindow<T>(AppScene scene, string prefabName) where T : WindowBase
	{
		GameObject obj = scene.CreateLinkPrefab(prefabName);
		T window = (obj != null) ? obj.GetComponent<T>() : null;
		if (window == null)
		{
			CMNDebug.LogError("TitleTop: no " + typeof(T).Name + " in " + prefabName);
			return null;
		}
		// Deactivated so the window stays hidden until Open is called. A missing component logs an
		// error and returns null instead.
		window.gameObject.SetActive(false);
		return window;
	}

	/// <summary>
	/// OK だけのダイアログ.
	/// </summary>
	private void OpenDialog(string title, string message, System.Action<int> func)
	{
		// One dialog is built once and reused for both the no-code notice and the completion
		// notice. ButtonFunction is replaced on every call, and the no-code notice passes null.
		if (m_Dialog == null)
		{
			Camera cam = SceneBase.Instance.FrontCamera();
			m_Dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eM, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (cam != null) ? cam.transform.Find("Panel") : null);
		}
		m_Dialog.SetData(title, message);
		m_Dialog.SetButtonText(TextData.GetText("System", 10101));
		m_Dialog.ButtonFunction = func;
		m_Dialog.Open();
	}
}
