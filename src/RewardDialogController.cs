/*
 * Fills a reward dialog's icon and labels from a stage's mission and closes the dialog through the
 * inherited Close. The icon must be assigned in the inspector or by CreateRewardIcon before
 * SetData runs, while each label left unassigned is simply skipped.
 */
using UnityEngine;

public class RewardDialogController : WindowBase, IWindowController
{
	[BeginGroup("操作対象の設定")]
	[SerializeField, DisplayName("報酬アイコン")]
	private RewardIcon		m_RewardIcon;


	[SerializeField, DisplayName("ミッション番号(タイトル)")]
	private UILabel			m_TitleLabel;

	[SerializeField, DisplayName("クリア条件")]
	private UILabel			m_TargetLabel;

	[SerializeField, DisplayName("報酬名")]
	private UILabel			m_GetObjName;

	[SerializeField, DisplayName("報酬数"), EndGroup]
	private UILabel			m_GetObjNum;



	/// <summary>
	/// Not serialized, so this stays null until CreateButton runs, and SetData then leaves the
	/// button text alone.
	/// </summary>
	private UILabel			m_ButtonLabel;

	////////////////////////////////////////

	private bool					m_Initialized	= false;

	////////////////////////////////////////

	//!< 初期化
	private void Init()
	{
		if( ! m_Initialized )
		{

		}

		m_Initialized = true;
	}
	public void Enable()
	{
		gameObject.SetActive(true);
	}
	public void Disable()
	{
		gameObject.SetActive(false);
	}

	//!< ステージ開始の準備
	public void SetData( LantaTec.StageData _stage )
	{
		Init();

		// No null check here, unlike the labels below.
		m_RewardIcon.SetData(_stage.mission.reward);

		if( m_TitleLabel != null )
		{
			m_TitleLabel.SafeText(_stage.mission.name);
		}

		if( m_TargetLabel != null )
		{
			m_TargetLabel.SafeText(_stage.mission.condition_text);
		}

		if( m_GetObjName != null )
		{
			m_GetObjName.SafeText(_stage.mission.reward.name);
		}

		if( m_GetObjNum != null )
		{
			// Only the first reward entry's count is shown, so rewardArray needs at least one
			// element.
			m_GetObjNum.SafeText(_stage.mission.rewardArray[0].num.ToString());
		}

		if( m_ButtonLabel != null )
		{
			m_ButtonLabel.text = DrariLia.TextData.GetText("Quest", 40302);
		}
	}

	//!< とじるボタンが押された
	public void OnClickCloseButton()
	{
		Close(false);
	}


	public void CreateRewardIcon( LinkPrefab.SendParam param )
	{
		// Replaces any inspector-assigned icon with the one on the linked object.
		m_RewardIcon = param.gmo.GetComponent<RewardIcon>();
	}

	public void CreateButton( LinkPrefab.SendParam param )
	{
		m_ButtonLabel = param.gmo.GetComponentInChildren<UILabel>();
	}
}
