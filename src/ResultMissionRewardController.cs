/*
 * Shows the reward for the mission just played on the result screen, names the next mission when
 * there is one, and plays the achievement sound. SetData reads everything from the result scene's
 * single-play data. It must run before the next button is pressed, because that button relies on
 * the scene reference Init sets. The link-prefab callback can replace the reward icon.
 */
using UnityEngine;
using DrariLia;

/// <summary>
/// バトル結果
/// </summary>
public class ResultMissionRewardController : AppWindowBase, IWindowController
{
	#region 変数

	/// <summary>
	/// アイテムアイコン
	/// </summary>
	[SerializeField, DisplayName("アイテムアイコン")]
	private RewardIcon m_Rewaord;
	/// <summary>
	/// アイテム名表示用ラベル
	/// </summary>
	[SerializeField, DisplayName("アイテム名表示用ラベル")]
	private UILabel m_ItemNameLabel;
	/// <summary>
	/// 獲得数名表示用ラベル
	/// </summary>
	[SerializeField, DisplayName("獲得数名表示用ラベル")]
	private UILabel m_ItemNumLabel;

	/// <summary>
	/// 次のミッション名表示用ラベル
	/// </summary>
	[SerializeField, DisplayName("次のミッション名表示用ラベル")]
	private UILabel m_NextMissionLabel;

	/// <summary>
	/// 連携用Controller
	/// </summary>
	ResultScene m_Result = null;
	/// <summary>
	/// 初期化フラグ
	/// </summary>
	bool m_Initialized = false;
	#endregion

	#region public

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init()
	{
		if(m_Initialized == false)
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

		// The reward is drawn only when both the mission and its reward exist. A mission without a
		// reward only logs a warning and leaves the icon and labels as they were.
		if(m_Result.SingleData.mission != null &&
		   m_Result.SingleData.mission.reward != null)
		{
			m_Rewaord.SetData(m_Result.SingleData.mission.reward);
			m_ItemNameLabel.text = m_Result.SingleData.mission.reward.name;
			m_ItemNumLabel.text = m_Result.SingleData.mission.reward.num.ToString();
		}
        else if(m_Result.SingleData.mission != null)
        {
            // ミッション報酬なしの場合
			CMNDebug.LogWarning("ミッション報酬が見つかりません。(" + m_Result.SingleData.stage.stage_name + "(stage_id:" + m_Result.SingleData.stage.stage_id.ToString() + ")/" + m_Result.SingleData.mission.name + ")");
        }

		// Stays empty when there is no mission or no next name, so any text left in the label is
		// cleared.
		string nextName = string.Empty;
		if(m_Result.SingleData.mission != null && !string.IsNullOrEmpty(m_Result.SingleData.mission.next_name))
		{
			nextName = CMNUtil.StrFormat(DrariLia.TextData.GetText("Result", 59011), m_Result.SingleData.mission.next_name);
		}

		m_NextMissionLabel.text = nextName;//"次ミッションがあった時"

		// The sound is skipped when no data is registered under that key.
		var ds = SoundManager.GetSoundData("achievement");
		if (ds != null)
		{
			SoundPlayer.PlaySe(ds.clip, ds.volume);
		}
	}

	public void Enable()
	{
		base.gameObject.SetActive(true);
	}

	public void Disable()
	{
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// 次ボタンを押したとき
	/// </summary>
	public void OnPressNextButton()
	{
		m_Result.OpenNextMenu();
	}

	/// <summary>
	/// リンクプレハブ
	/// </summary>
	public void CreateRewardIcon(LinkPrefab.SendParam param)
	{
		m_Rewaord = param.gmo.GetComponent<RewardIcon>();
	}

	#endregion
}
