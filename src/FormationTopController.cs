/*
 * Shows the formation top screen from the shared server data and control parameters: owned counts
 * against their limits, the top voice line, and a tutorial when one is needed. Each button opens
 * one formation menu through the scene with the same control parameters, so the opened screen
 * shares the state this screen was given.
 */
using UnityEngine;
using DrariLia;
using LantaTec;

/// <summary>
/// 編成トップ: 所持数の表示とトップボイス、各編成メニューへのボタン.
/// </summary>
public class FormationTopController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName("生徒所持数")]
	private UILabel m_LabelCharaNum;

	[SerializeField, DisplayName("戦車所持数")]
	private UILabel m_LabelPanzerNum;

	[SerializeField, DisplayName("パーツ所持数")]
	private UILabel m_LabelPartsNum;

	[SerializeField, DisplayName("台詞")]
	private UILabel m_LabelVoiceWord;

	[SerializeField, DisplayName("小隊編成ボタン(GameObject)")]
	private GameObject m_ObjButtonPlatoon;

	private FormationScene.FormationServerData m_ServerData;
	private FormationScene.FormationCtrlParam m_CtrlParam;

	public void Enable()
	{
		gameObject.SetActive(true);
	}

	public void Disable()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// データ設定.
	/// </summary>
	/// <param name="serverData">サーバーデータ.</param>
	/// <param name="ctrlParam">制御パラメータ.</param>
	public void SetData(FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		SettingMenu();

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		// 所持数 (現在/上限).
		m_LabelCharaNum.SafeText(m_ServerData.CharaCount + "/" + m_ServerData.LimitChara);
		m_LabelPanzerNum.SafeText(m_ServerData.PanzerCount + "/" + m_ServerData.LimitPanzer);
		m_LabelPartsNum.SafeText(m_ServerData.PartsCount + "/" + m_ServerData.LimitParts);

		// トップボイス: シーンを開いた直後だけ鳴らす.
		VoiceDataGroup voice = m_CtrlParam.m_TopVoice;
		if (voice != null && voice.voice_data != null)
		{
			m_LabelVoiceWord.SafeText(voice.voice_data.word);
			// The word is shown whenever voice data exists, but the sound plays only when
			// m_PlayTopVoice is set and a voice list is present.
			if (m_CtrlParam.m_PlayTopVoice && voice.voice_list != null)
			{
				voice.voice_list.Play(CommonCharaVoiceList.EVoiceType.eFormationTop, voice.voice_data.voice_resource, true, 1f);
			}
		}
		else
		{
			// Without voice data, the word label is emptied so no earlier line remains.
			m_LabelVoiceWord.SafeText(string.Empty);
		}

		// チュートリアル: 強制チュートリアル中は小隊編成へ誘導する.
		if (AppUtil.IsNeedTutorial(TutorialType.FORCED_FINISH_ALL) && AppUtil.IsNeedTutorial(TutorialType.FORCED_FORMATION))
		{
			// The forced guide points at the platoon button and needs both the all-forced-finished
			// and the forced-formation tutorials still pending; otherwise the normal top tutorial
			// may run instead.
			PlayForcedTutorial(TutorialName.FORCED_FORMATION_TOP, m_ObjButtonPlatoon);
		}
		else if (AppUtil.IsNeedTutorial(TutorialType.FORMATION_TOP))
		{
			PlayTutorial(TutorialType.FORMATION_TOP, TutorialName.FORMATION_TOP);
		}
	}

	/// <summary>
	/// メニューを開く (履歴に残す).
	/// </summary>
	private void OpenMenu(FormationScene.EMenu menu)
	{
		// Without a FormationScene instance, the buttons do nothing.
		FormationScene scene = SceneBase.Instance as FormationScene;
		if (scene != null)
		{
			scene.OpenMenuAnimWait((int)menu, m_CtrlParam, true, true);
		}
	}

	#region ボタン

	/// <summary>小隊編成.</summary>
	public void OnClickButtonPlatoon()
	{
		// Each button below only maps to a menu value, so adding a menu means adding a handler
		// that calls OpenMenu with that value.
		OpenMenu(FormationScene.EMenu.ePlatoonCustom);
	}

	/// <summary>生徒一覧.</summary>
	public void OnClickButtonCharaCatalog()
	{
		OpenMenu(FormationScene.EMenu.eCharaCatalog);
	}

	/// <summary>スキル強化.</summary>
	public void OnClickButtonCharaSkillUp()
	{
		OpenMenu(FormationScene.EMenu.eCharaCatalogSkillUp);
	}

	/// <summary>覚醒.</summary>
	public void OnClickButtonCharaAwake()
	{
		OpenMenu(FormationScene.EMenu.eCharaCatalogAwake);
	}

	/// <summary>アルバム.</summary>
	public void OnClickButtonCharaAlbum()
	{
		OpenMenu(FormationScene.EMenu.eCharaAlbum);
	}

	/// <summary>戦車一覧.</summary>
	public void OnClickButtonPanzerCatalog()
	{
		OpenMenu(FormationScene.EMenu.ePanzer);
	}

	/// <summary>パーツ一覧.</summary>
	public void OnClickButtonPartsCatalog()
	{
		OpenMenu(FormationScene.EMenu.ePanzerParts);
	}

	/// <summary>戦車フレーム購入.</summary>
	public void OnClickButtonFrameBuy()
	{
		OpenMenu(FormationScene.EMenu.ePanzerFrameBuy);
	}

	/// <summary>戦車修理.</summary>
	public void OnClickButtonRepair()
	{
		OpenMenu(FormationScene.EMenu.ePanzerRepair);
	}

	#endregion
}
