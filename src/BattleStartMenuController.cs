/*
 * Shows the battle's opening panel: the win rule, an optional special mission and the turn limit,
 * hiding each optional row when its data is absent. In multiplayer, enabling the panel waits for
 * its animation to stop and then starts the child countdown, whose expiry closes the panel the
 * same way the start button does.
 */
using System.Collections;
using UnityEngine;

public class BattleStartMenuController : WindowBase, IWindowController 
{
	[DisallowNullOrEmpty]
	[SerializeField]
	[DisplayName("勝利条件ラベル")]
	private UILabel m_LabelRule;

	[DisallowNullOrEmpty]
	[SerializeField]
	[DisplayName("特殊条件ラベル")]
	private UILabel m_LabelMission;

	[DisallowNullOrEmpty]
	[SerializeField]
	[DisplayName("制限ターンラベル")]
	private UILabel m_LabelLimitTurn;

	[SerializeField]
	[DisplayName("特殊条件表示オブジェクト")]
	[Tooltip("特殊条件がない時にここで指定されたオブジェクトの表示を消します")] 
	private GameObject[] m_MissionObj = new GameObject[0];

	[SerializeField]
	[DisplayName("制限ターン表示オブジェクト")]
	[Tooltip("制限ターンがない時にここで指定されたオブジェクトの表示を消します")] 
	private GameObject[] m_LimitTurnObj = new GameObject[0];

	[DisplayName("開戦ボタンオブジェクト")]
	public GameObject startButton;

	private CountDownBattleTimeController m_CountDown;

	public bool visibleMission
	{
		set
		{
			foreach (var fade in m_MissionObj) 
			{
				fade.SetActive(value);
			}
		}
	}

	public bool visibleLimitTurn
	{
		set
		{
			foreach (var fade in m_LimitTurnObj) 
			{
				fade.SetActive (value);
			}
		}
	}

	public override void Awake()
	{
		base.Awake();
		m_CountDown = GetComponentInChildren<CountDownBattleTimeController>();
	}

	public void Enable()
	{
		gameObject.SetActive( true );
		if (BattleData.multiPlay) {
			StartCoroutine (WaitAnimation ());
		}
	}

	public void Disable()
	{
		gameObject.SetActive( false );
	}

	public void SetData( ResponseData_BattleInit data )
	{
		m_LabelRule.SafeText( AppUtil.GetWinRequirement( (int)BattleData.currentRule ) );

		if (null != data.mission_data) 
		{
			visibleMission = true;
			m_LabelMission.text = data.mission_data.condition_text;
		} 
		else 
		{
			visibleMission = false;
		}

		m_LabelLimitTurn.text = BattleData.limitTurn.ToString();
		// A limit of zero or below hides the turn row, though the label is still written.
		visibleLimitTurn = 0 < BattleData.limitTurn;
		// Kept off here; only the multiplayer path in Enable turns it back on.
		m_CountDown.Disable();
	}

	IEnumerator WaitAnimation()
	{
		// Polls once per frame until the inherited animation stops.
		while (Animation.isPlaying) {
			yield return 0;
		}
		m_CountDown.Enable ();
		m_CountDown.ResetCountDown (m_CountDown.operationPhaseSec);
		m_CountDown.countDownFinishCallback = OnClickButtonStart;
	}

	public void OnClickButtonStart()
	{
		Close(false);
		// Cleared so a later reset of the same countdown cannot close this panel again.
		m_CountDown.countDownFinishCallback = null;
	}
}
