using UnityEngine;
using DrariLia;

/// <summary>
/// 共通メッセージメニュー (説明ページ): ヘッダーの見出しと説明の文.
/// どのシーンでも AppScene.OpenMenu が MenuType の番号で開く.
/// </summary>
public class CommonMessageMenu : AppWindowBase, IWindowController
{
	/// <summary>
	/// 開く説明ページの種類. シーンの OpenMenu に渡すメニュー番号で、各シーン自身のメニュー番号とは重ならない.
	/// </summary>
	public enum MenuType
	{
		GRADE = 100,		// グレード(ポイント)の説明
		GRADE_RANK,			// グレード(ランキング)の説明
	}

	// テキストDB "PvpMenu" の見出しの番号 (説明の文はその次の番号)
	private const int TEXT_GRADE = 181600;
	private const int TEXT_GRADE_RANK = 181610;

	[SerializeField, DisplayName("説明の文")]
	private UILabel m_MessageLabel = null;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 表示の設定: ヘッダーの見出しと説明の文.
	/// </summary>
	public void SetData(MenuType type)
	{
		m_MenuData.textType = eTextCategory.PvpMenu;
		m_MenuData.textID = (type == MenuType.GRADE_RANK) ? TEXT_GRADE_RANK : TEXT_GRADE;
		SettingMenu();
		m_MessageLabel.SafeText(TextData.GetText(eTextCategory.PvpMenu, m_MenuData.textID + 1));
	}
}
