/*
 * Shows the first choice screen of the PvP menu: it sets the title, plays the first duel tutorial
 * if needed, and each of its three buttons opens a different menu through the scene (2, 3 or 7).
 */
using UnityEngine;
using DrariLia;

public class PvpMenuSelectTypeController : AppWindowBase, IWindowController
{
	//----------------------------------------------------------------
	// 起動通知.
	//----------------------------------------------------------------
	public void	Enable()
	{
		gameObject.SetActive(true);
	}

	//----------------------------------------------------------------
	// 終了通知.
	//----------------------------------------------------------------
	public void	Disable()
	{
		gameObject.SetActive(false);
	}

	//----------------------------------------------------------------
	/*!
	 *	@brief	初期化
	 */
	//----------------------------------------------------------------
	public void SetData()
	{
		// The title text is set before SettingMenu() runs.
		m_MenuData.text = TextData.GetText("PvpMenu", 180100);

		SettingMenu();

		// チュートリアル.
		if(AppUtil.IsNeedTutorial(eTutorialKind.eDuel_01) == true)
		{
			PlayTutorial((int)eTutorialKind.eDuel_01, "pvp_training");
		}
	}


	//----------------------------------------------------------------
	/*!
	 *	@brief	ナショナルボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickButton_Natonal()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		// All three buttons pass true as the second argument to OpenMenuAnimWait.
		scene.OpenMenuAnimWait(2, true);
	}
	//----------------------------------------------------------------
	/*!
	 *	@brief	パーソナルボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickButton_Personal()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(3, true);
	}
	//----------------------------------------------------------------
	/*!
	 *	@brief	ログボタンが押された.
	 */
	//----------------------------------------------------------------
	public void OnClickButton_Log()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		scene.OpenMenuAnimWait(7, true);
	}
}
