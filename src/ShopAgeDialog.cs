using UnityEngine;
using DrariLia;

/// <summary>
/// ショップの年齢確認. 有償の商品一覧を出す前に聞き、結果 (1 = 確認済み, 0 = やめる) を返す.
/// ダイアログは初回に作り、次からは同じものを開き直す.
/// </summary>
public class ShopAgeDialog
{
	// テキストDB "Shop" の番号
	private const string TEXT_CATEGORY = "Shop";
	private const int TEXT_TITLE = 100600;		// 年齢確認
	private const int TEXT_MESSAGE = 100610;	// 20歳以上ですか？
	private const int TEXT_NOTICE = 100620;		// 未成年の方は保護者の同意を得てから購入してください
	private const int TEXT_YES = 100630;		// はい
	private const int TEXT_NO = 100640;			// いいえ

	/// <summary>
	/// 確認済み (結果の値).
	/// </summary>
	public const int RESULT_OK = 1;

	/// <summary>
	/// やめる (結果の値).
	/// </summary>
	public const int RESULT_CANCEL = 0;

	private AppDialog m_Dialog = null;
	private System.Action<int> m_ResultFunc = null;

	/// <summary>
	/// 年齢確認のダイアログを開く.
	/// </summary>
	/// <param name="instance">今のシーン (ダイアログは前面カメラのパネルに作る).</param>
	/// <param name="dialog">使い回すダイアログ (null なら作る).</param>
	/// <param name="onCheckAgeResult">閉じた時に結果 (RESULT_OK / RESULT_CANCEL) を渡す.</param>
	public void CreateAgeDialog(SceneBase instance, AppDialog dialog, System.Action<int> onCheckAgeResult)
	{
		m_ResultFunc = onCheckAgeResult;

		if (dialog != null)
		{
			m_Dialog = dialog;
		}
		if (m_Dialog == null)
		{
			Camera cam = (instance != null) ? instance.FrontCamera() : null;
			m_Dialog = AppDialog.CreateDialog(
				AppDialog.EDialogSize.eM,
				AppDialog.EDialogType.eYesNo,
				"DialogWindowAge",
				(cam != null) ? cam.transform.Find("Panel") : null);
		}
		if (m_Dialog == null)
		{
			// ダイアログが作れなければ確認できないので一覧は出さない
			OnClickButton((int)AppDialog.EButton.No);
			return;
		}

		m_Dialog.SetDataNotice(
			TextData.GetText(TEXT_CATEGORY, TEXT_TITLE),
			TextData.GetText(TEXT_CATEGORY, TEXT_MESSAGE),
			string.Empty,
			TextData.GetText(TEXT_CATEGORY, TEXT_NOTICE));
		m_Dialog.SetButtonText(TextData.GetText(TEXT_CATEGORY, TEXT_YES), TextData.GetText(TEXT_CATEGORY, TEXT_NO));
		m_Dialog.ButtonFunction = OnClickButton;
		m_Dialog.Open();
	}

	/// <summary>
	/// はいだけが確認済み. いいえ・閉じるはやめる.
	/// </summary>
	private void OnClickButton(int button)
	{
		int result = (button == (int)AppDialog.EButton.Yes) ? RESULT_OK : RESULT_CANCEL;
		if (m_ResultFunc != null)
		{
			m_ResultFunc(result);
		}
	}
}
