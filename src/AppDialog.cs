using UnityEngine;
using DrariLia;

/// <summary>
/// アプリ共通のダイアログ.
/// CreateDialog で大きさごとのプレハブ "Prefabs/Common/CmnDialog&lt;大きさ&gt;" (CmnDialogL / CmnDialogM) から作り、
/// 種類 (OK / はい・いいえ / はい・いいえ・閉じる) でボタンを出し分ける.
/// ボタンを押すと閉じてから ButtonFunction に結果 (EButton の値: 1 = はい・OK, 0 = いいえ, 2 = 閉じる) を渡す.
/// </summary>
public class AppDialog : WindowBase
{
	#region Type Definition

	/// <summary>
	/// ダイアログの大きさ.
	/// </summary>
	public enum EDialogSize
	{
		eM,		// 中
		eL,		// 大
	}

	/// <summary>
	/// ダイアログの種類 (出すボタン).
	/// </summary>
	public enum EDialogType
	{
		eOk,			// OK
		eYesNo,			// はい・いいえ
		eYesNoClose,	// はい・いいえ・閉じる
	}

	/// <summary>
	/// 押されたボタン (ButtonFunction に渡す値).
	/// </summary>
	public enum EButton
	{
		No = 0,
		Yes = 1,
		Close = 2,
	}

	/// <summary>
	/// 押されたボタン (EButton と同じ値).
	/// </summary>
	public enum EButtonEvent
	{
		eNo = (int)EButton.No,
		eYes = (int)EButton.Yes,
		eClose = (int)EButton.Close,
	}

	/// <summary>
	/// ダイアログの結果 (EButton と同じ値).
	/// </summary>
	public enum EDialogResult
	{
		eNo = (int)EButton.No,
		eYes = (int)EButton.Yes,
		eClose = (int)EButton.Close,
	}

	#endregion

	#region Field

	/// <summary>
	/// プレハブの置き場所. 大きさの名前 (eL → "L") を付けて読む.
	/// </summary>
	public const string PREFAB_PATH = "Prefabs/Common/CmnDialog";

	// 子オブジェクトはフィールド名と同じ名前 (ボタンは m_ButtonYes / m_ButtonNo / m_ButtonOk / m_ButtonClose).
	[SerializeField, DisplayName("タイトル")]
	private UILabel m_LabelTitle = null;
	[SerializeField, DisplayName("本文")]
	private UILabel m_LabelMessage = null;
	[SerializeField, DisplayName("本文2")]
	private UILabel m_LabelMessage2 = null;
	[SerializeField, DisplayName("注意文")]
	private UILabel m_LabelNotice = null;
	[SerializeField, DisplayName("差し込み位置")]
	private GameObject m_AttachPoint = null;

	[SerializeField, DisplayName("はいボタン"), BeginGroup("ボタン")]
	private UIButton m_ButtonYes = null;
	[SerializeField, DisplayName("はいボタンの文字")]
	private UILabel m_LabelYes = null;
	[SerializeField, DisplayName("いいえボタン")]
	private UIButton m_ButtonNo = null;
	[SerializeField, DisplayName("いいえボタンの文字")]
	private UILabel m_LabelNo = null;
	[SerializeField, DisplayName("OKボタン")]
	private UIButton m_ButtonOk = null;
	[SerializeField, DisplayName("OKボタンの文字")]
	private UILabel m_LabelOk = null;
	[SerializeField, DisplayName("閉じるボタン"), EndGroup]
	private UIButton m_ButtonClose = null;

	private EDialogType m_Type = EDialogType.eOk;
	private Transform m_Attach = null;						// 差し込んだ表示物
	private System.Action<int> m_ButtonFunction = null;		// ボタンを押した時の処理

	#endregion

	#region Property

	/// <summary>
	/// ボタンを押した時の処理. 閉じ始めてから押したボタン (EButton の値) を渡して呼ぶ.
	/// </summary>
	public System.Action<int> ButtonFunction
	{
		set { m_ButtonFunction = value; }
	}

	/// <summary>
	/// 本文2 を書き換える (開いたまま残り時間などを更新する).
	/// </summary>
	public string Message2
	{
		set { SetLine(m_LabelMessage2, value); }
	}

	#endregion

	#region Method

	/// <summary>
	/// ダイアログを作る. 作ったダイアログは表示されたまま (開くのは Open).
	/// 半透明の背景も作り、最後のポップアップが閉じた時に隠れる.
	/// </summary>
	/// <param name="size">大きさ (プレハブを選ぶ).</param>
	/// <param name="type">種類 (出すボタン).</param>
	/// <param name="name">作るオブジェクトの名前.</param>
	/// <param name="parent">親 (UIパネル). null なら親なし.</param>
	public static AppDialog CreateDialog(EDialogSize size, EDialogType type, string name, Transform parent)
	{
		string path = PREFAB_PATH + size.ToString().Substring(1);
		GameObject prefab = CMNResources.Load(path, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			CMNDebug.LogError("AppDialog: prefab not found " + path);
			return null;
		}
		GameObject obj = CMNUtil.InstantiatePrefub(prefab, name, parent);
		AppDialog dialog = obj.GetComponent<AppDialog>();
		dialog.SetType(type);
		dialog.BackGround = AppUtil.CreateBackGround(new Color(0.0f, 0.0f, 0.0f, 0.5f), parent != null ? parent.gameObject : null);
		return dialog;
	}

	public override void Awake()
	{
		base.Awake();

		UIButtonExtension.AddClick(m_ButtonYes, OnClickYes);
		UIButtonExtension.AddClick(m_ButtonNo, OnClickNo);
		UIButtonExtension.AddClick(m_ButtonOk, OnClickOk);
		UIButtonExtension.AddClick(m_ButtonClose, OnClickClose);
	}

	/// <summary>
	/// シーンの UI パネルの下に中くらいのダイアログを開く. dialog が null なら作り、次からはそれを使い回す.
	/// </summary>
	public static void OpenReused(ref AppDialog dialog, string name, EDialogType type, string title, string message, System.Action<int> func)
	{
		if (dialog == null)
		{
			Camera camera = SceneBase.Instance.UICamera();
			dialog = CreateDialog(EDialogSize.eM, type, name, camera != null ? camera.transform.Find("Panel") : null);
		}
		dialog.SetData(title, message, null);
		dialog.ButtonFunction = func;
		dialog.Open();
	}

	/// <summary>
	/// 種類に合わせてボタンを出し分ける.
	/// </summary>
	private void SetType(EDialogType type)
	{
		m_Type = type;
		bool yesNo = type == EDialogType.eYesNo || type == EDialogType.eYesNoClose;
		ShowButton(m_ButtonYes, m_LabelYes, yesNo);
		ShowButton(m_ButtonNo, m_LabelNo, yesNo);
		ShowButton(m_ButtonOk, m_LabelOk, type == EDialogType.eOk);
		ShowButton(m_ButtonClose, null, type == EDialogType.eYesNoClose);
	}

	private static void ShowButton(UIButton button, UILabel label, bool active)
	{
		if (button != null)
		{
			button.gameObject.SetActive(active);
		}
		if (label != null)
		{
			label.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// タイトルと本文を設定する (本文2・注意文は消す).
	/// </summary>
	/// <param name="attach">本文の下に差し込む表示物 (無ければ null).</param>
	public void SetData(string title, string message, Transform attach = null)
	{
		SetDataNotice(title, message, string.Empty, string.Empty, attach);
	}

	/// <summary>
	/// タイトル・本文・本文2 を設定する (注意文は消す).
	/// </summary>
	public void SetData(string title, string message, string message2, Transform attach = null)
	{
		SetDataNotice(title, message, message2, string.Empty, attach);
	}

	/// <summary>
	/// タイトル・本文・本文2・注意文を設定する. 空の行は隠す.
	/// </summary>
	public void SetDataNotice(string title, string message, string message2, string notice, Transform attach = null)
	{
		m_LabelTitle.SafeText(title);
		SetLine(m_LabelMessage, message);
		SetLine(m_LabelMessage2, message2);
		SetLine(m_LabelNotice, notice);
		SetAttach(attach);
	}

	private static void SetLine(UILabel label, string text)
	{
		if (label == null)
		{
			return;
		}
		label.text = text ?? string.Empty;
		label.gameObject.SetActive(!string.IsNullOrEmpty(text));
	}

	/// <summary>
	/// 差し込む表示物を入れ替える. 前の物は外して隠す.
	/// </summary>
	private void SetAttach(Transform attach)
	{
		if (m_Attach != null && m_Attach != attach)
		{
			m_Attach.gameObject.SetActive(false);
		}
		m_Attach = attach;
		if (attach != null && m_AttachPoint != null)
		{
			attach.SetParent(m_AttachPoint.transform, false);
			attach.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// ボタンの文字を設定する. OK ダイアログは最初の文字を OK ボタンに、はい・いいえは順に付ける.
	/// null か空の文字はそのボタンの文字を変えない.
	/// </summary>
	public void SetButtonText(string yesText, string noText = null)
	{
		if (m_Type == EDialogType.eOk)
		{
			SetLabel(m_LabelOk, yesText);
		}
		else
		{
			SetLabel(m_LabelYes, yesText);
			SetLabel(m_LabelNo, noText);
		}
	}

	private static void SetLabel(UILabel label, string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			label.SafeText(text);
		}
	}

	public void OnClickYes()
	{
		OnClickButton(EButton.Yes);
	}

	public void OnClickNo()
	{
		OnClickButton(EButton.No);
	}

	public void OnClickOk()
	{
		OnClickButton(EButton.Yes);
	}

	public void OnClickClose()
	{
		OnClickButton(EButton.Close);
	}

	/// <summary>
	/// ボタンが押された: 閉じ始めてから結果を渡す (処理の中で同じダイアログをまた開けるように).
	/// 閉じている途中の押下は無視する.
	/// </summary>
	private void OnClickButton(EButton button)
	{
		if (m_Closing || !IsOpen)
		{
			return;
		}
		System.Action<int> func = m_ButtonFunction;
		Close();
		if (func != null)
		{
			func((int)button);
		}
	}

	#endregion
}
