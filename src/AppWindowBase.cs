using System.Collections;
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// アプリのメニューウィンドウの基礎クラス.
/// WindowBase の開閉に加えて、共通ヘッダーのメニュー名とフッターのテロップ、チュートリアルの再生を受け持つ.
/// </summary>
public abstract class AppWindowBase : WindowBase
{
	/// <summary>
	/// テキストのカテゴリ名 (TextData.GetText の第一引数).
	/// </summary>
	public static class eTextCategory
	{
		public const string Result = "Result";
		public const string PvpMenu = "PvpMenu";
	}

	/// <summary>
	/// 対戦メニューのチュートリアル番号 (TutorialType の値).
	/// </summary>
	public static class eTutorialKind
	{
		public const int eDuel_00 = TutorialType.PVP_TOP;				// 対戦TOP
		public const int eDuel_01 = TutorialType.PVP_TRAINING;			// 練習試合
		public const int eDuel_02 = TutorialType.PVP_CONDITION_SELECT;	// 条件選択
	}

	/// <summary>
	/// ヘッダーに出すメニュー名. text が空ならテキストDB (textType, textID) から引く.
	/// </summary>
	[BeginGroup("AppWindowBase Properties")]
	[DisplayName("メニュー名")]
	public MenuTitle m_MenuData = new MenuTitle(string.Empty);

	/// <summary>
	/// フッターに流すテロップ. text が空ならテキストDB (textType, textID) から引く.
	/// </summary>
	[DisplayName("テロップ"), EndGroup]
	public MenuTitle m_TelopData = new MenuTitle(string.Empty);

	/// <summary>
	/// メニューの共通設定: ヘッダーのメニュー名とフッターのテロップをこのウィンドウのものにする.
	/// 設定の無い方 (text も textType も空) は今の表示のまま.
	/// </summary>
	public void SettingMenu()
	{
		if (!FrontMenu.IsExist)
		{
			return;
		}
		FrontMenu front = FrontMenu.Instance;

		string title = GetMenuText(m_MenuData);
		if (title != null && front.Header != null)
		{
			front.Header.Title = title;
		}

		string telop = GetMenuText(m_TelopData);
		if (telop != null && front.Footer != null && front.Footer.Telop != null)
		{
			front.Footer.Telop.SetText(telop);
		}
	}

	/// <summary>
	/// メニュー名・テロップの文字列. 設定が無ければ null.
	/// </summary>
	private static string GetMenuText(MenuTitle data)
	{
		if (data == null || (string.IsNullOrEmpty(data.text) && string.IsNullOrEmpty(data.textType)))
		{
			return null;
		}
		return data.Text;
	}

	/// <summary>
	/// チュートリアルを再生し、終わったら tutorialKind を済みにする.
	/// ウィンドウが開ききるまでは入力を止めて待つ.
	/// </summary>
	/// <param name="tutorialKind">チュートリアル番号 (TutorialType). IsNeedTutorial で調べた番号と同じもの.</param>
	/// <param name="tutorialName">再生するチュートリアル名 (TutorialName).</param>
	public void PlayTutorial(int tutorialKind, string tutorialName)
	{
		StartCoroutine(yieldPlayTutorial(tutorialKind, tutorialName));
	}

	/// <summary>
	/// 強制チュートリアルを再生し、終わったら押させるボタンに矢印を出す.
	/// 済みにするのは矢印の先の操作で進んだ先 (ここでは済みにしない).
	/// </summary>
	/// <param name="tutorialName">再生するチュートリアル名 (TutorialName).</param>
	/// <param name="targetObj">矢印で指すボタン.</param>
	/// <param name="arrowType">矢印の向き.</param>
	public void PlayForcedTutorial(string tutorialName, GameObject targetObj, TutorialTapArrow.EType arrowType = TutorialTapArrow.EType.eRight)
	{
		StartCoroutine(yieldPlayForcedTutorial(tutorialName, targetObj, arrowType));
	}

	private IEnumerator yieldPlayTutorial(int tutorialKind, string tutorialName)
	{
		yield return StartCoroutine(yieldWaitOpen());

		TutorialManager mng = TutorialManager.Load();
		yield return StartCoroutine(mng.Play(tutorialName));

		AppUtil.TutorialFinish(tutorialKind);
	}

	private IEnumerator yieldPlayForcedTutorial(string tutorialName, GameObject targetObj, TutorialTapArrow.EType arrowType)
	{
		yield return StartCoroutine(yieldWaitOpen());

		TutorialManager mng = TutorialManager.Load();
		yield return StartCoroutine(mng.Play(tutorialName));

		mng.DisplayClickArrow(targetObj, arrowType);
	}

	/// <summary>
	/// 開くアニメーションの間は入力を止めて待つ.
	/// </summary>
	private IEnumerator yieldWaitOpen()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		if (scene != null)
		{
			scene.LockInput();
		}
		while (m_Opening)
		{
			yield return null;
		}
		if (scene != null)
		{
			scene.UnLockInput();
		}
	}
}
