/*
 * Shows the outcome of an awakening for ctrlParam.m_CharaData: the full image, the level cap
 * compared with the one stored before the awakening, and the remaining awaken steps. The continue
 * button is enabled only while the character has not reached its awaken limit. Pressing it
 * refreshes m_CharaData from m_DictChara and opens the awaken confirmation menu again. The decide
 * and cancel buttons both step back through the scene history.
 */
using UnityEngine;
using LantaTec;
using DrariLia;

// ************************************************************************
/// <summary>
/// キャラ強化 - 結果
/// </summary>
public class CharaAwakeResultController : AppWindowBase, IWindowController
{
	[SerializeField, DisplayName ("タイトル")]
	private UILabel m_LabelTitle;

	[SerializeField, DisplayName ("結果")]
	private UILabel m_LabelResult;

	[SerializeField, DisplayName ("レベル")]
	private DisplayObjectGroup	m_GroupLevel;

	[SerializeField, DisplayName ("残り覚醒回数")]
	private DisplayObjectGroup	m_GroupAwake;

	[SerializeField, DisplayName ("生徒画像")]
	private UITexture	m_TexMain;

	[SerializeField, DisplayName ("決定ボタン")]
	private UIButton	m_ButtonDecide;

	[SerializeField, DisplayName ("決定ボタンラベル")]
	private UILabel		m_LabelButton;

	[SerializeField, DisplayName ("続けて覚醒ボタン")]
	private UIButton m_ButtonContinue;

	[SerializeField, DisplayName ("続けて覚醒ラベル")]
	private UILabel m_LabelButtonContinue;

	private FormationScene.FormationServerData m_ServerData;
	private FormationScene.FormationCtrlParam m_CtrlParam;

	public CharaAwakeResultController()
	{

	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake()
	{
		base.Awake ();

		// Both button labels come from the text table and are set once in Awake, not in SetData.
		m_LabelButton.SafeText (TextData.GetText("System", 10105));
		m_LabelButtonContinue.SafeText (TextData.GetText ("Chara", 72104));
	}

	/// <summary>
	/// 有効にする
	/// </summary>
	public void Enable()
	{
		gameObject.SetActive (true);
	}

	/// <summary>
	/// 無効にする
	/// </summary>
	public void Disable()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="serverData">Server data.</param>
	/// <param name="ctrlParam">Ctrl parameter.</param>
	public void SetData (FormationScene.FormationServerData serverData, FormationScene.FormationCtrlParam ctrlParam)
	{
		// メニューのセットをお願いする
		SettingMenu ();

		m_ServerData = serverData;
		m_CtrlParam = ctrlParam;

		// タイトル
		m_LabelTitle.SafeText (TextData.GetText ("Chara", 72100));

		// 結果
		m_LabelResult.SafeText (TextData.GetText ("Chara", 72101));

		CharaData chara = ctrlParam.m_CharaData;
		if (chara != null)
		{
			// キャラ画像
			AppUtil.ChangeCharaTexture (m_TexMain, chara, ECharaTextureType.eFull);

			// レベル
			m_GroupLevel.SetTitleMaxValue (
				TextData.GetText ("Chara", 72102), chara.LevelMax, ctrlParam.m_BeforeLevelMax
			);

			// 残り覚醒回数
			m_GroupAwake.SetTitleValue (
				TextData.GetText ("Chara", 72103), chara.awaken_step_max - chara.awaken_step
			);
			m_ButtonDecide.isEnabled = true;

			m_ButtonContinue.SetEnableAll (chara.IsLimitAwake == false);

			// 詳細データを更新しておく
			if (m_CtrlParam.m_DetailChara != null)
			{
				// Swaps in the dictionary entry for the character when the detail view shows the
				// same card, so it matches the awakened data. If the card is not in the
				// dictionary, the old object stays.
				if (m_CtrlParam.m_DetailChara.card_id == chara.card_id)
				{
					if (m_ServerData.m_DictChara.ContainsKey (chara.card_id))
					{
						m_CtrlParam.m_DetailChara = m_ServerData.m_DictChara [chara.card_id];
					}
				}
			}
		}
		else
		{
			// With no character, only the title and result labels are set; the image, values and
			// buttons keep their earlier state.
			CMNDebug.Log ("none CharaData");
		}
	}

	/// <summary>
	/// 決定ボタン
	/// </summary>
	public void OnClickButtonDecide ()
	{
		var scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.ChangeBackHistory (true);
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public void OnClickButtonCancel ()
	{
		var scene = DrariLia.SceneBase.Instance as FormationScene;
		scene.ChangeBackHistory (true);
	}

	/// <summary>
	/// 続けてボタン
	/// </summary>
	public void OnClickButtonContinue ()
	{
		var scene = (DrariLia.SceneBase.Instance) as AppScene;

		// m_CharaData is not null-checked here, unlike in SetData, so it must already be set.
		int card_id = m_CtrlParam.m_CharaData.card_id;

		if (m_ServerData.m_DictChara.ContainsKey (card_id))
		{
			// The entry is re-fetched so the confirmation sees the current dictionary data; if the
			// card is missing, the existing object is kept.
			m_CtrlParam.m_CharaData = m_ServerData.m_DictChara [card_id];
		}

		// 確認
		scene.OpenMenuAnimWait ((int)FormationScene.eMenu.AwakeConfirm, false);
	}

}
