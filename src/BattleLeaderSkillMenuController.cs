/*
 * Runs the leader skill button and its charge gauge. AddSkillGauge raises an integer value, clamps
 * it to 0..skillGaugeMax and shows it as a slider fraction. The BattleLeaderSkillButton on the
 * same object acts as a gate: while its style is Disable, gauge additions, button enabling and
 * toggle handling are all ignored. SetData takes the gauge maximum from the skill's
 * invoke_interval, or disables the button when there is no usable skill. UseSkill zeroes the value
 * and starts an Update-driven animation that drains the slider. Awake must run first, because it
 * looks up the toggle, the button component and the skill info window that the other methods use.
 */
using UnityEngine;
using LantaTec.Model;
using LantaTec;
using LantaTec.MasterData;
using DrariLia;

/// <summary>
/// 隊長スキル表示用コントローラ
/// </summary>
public class BattleLeaderSkillMenuController : WindowBase, IWindowController
{
  #region パブリック設定項目

	[SerializeField]
	[DisplayName( "発動ボタン" )]
	[DisallowNullOrEmpty]
	private UIButton m_ButtonAction;

	/// <summary>発動ボタンの有効無効</summary>
	public bool buttonEnabled {
		set {
            // Enabling asks for the ready state only when the gauge is full. With 15 of 20, true
            // is still passed to ChangeStyle as false.
            if(this.m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Disable)
            {
                if (value)
                {
                    m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Default, (this.m_CurrentValue >= this.skillGaugeMax));
                }
                else
                {
                    m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Default, false);
                }
            }
        }
	}
    public bool effectEnabled
    {
        set
        {
            // The effect is switched on only when value is true and the gauge is at its maximum.
            // Otherwise it is switched off.
            m_LeaderSkillButton.ChangeDefaultButtonEffect( value && !(this.m_CurrentValue < this.skillGaugeMax) );
        }
    }

	/// <summary>発動ボタンのトグル</summary>
	public bool requestSkill {
		// Reads the UIToggle found on the action button in Awake, and returns false when there is
		// none.
		get { return ( null != m_ToggleAction ) ? m_ToggleAction.value : false; }
	}

	[SerializeField]
	[DisallowNullOrEmpty]
	[DisplayName( "スキルゲージスライダー" )]
	private UISlider m_SkillGauge;

    /// <summary>ゲージを減らしているかどうか</summary>
    public bool isDecreaseGauge
    {
        get { return this.m_DecreaseGauge; }
    }

    #endregion

    #region プライベート設定項目

    #region スキルゲージ

    /// <summary>
    /// Defaults to 20 and is replaced by SetData, which never sets it below 1. It is the divisor
    /// for the slider fraction in AddSkillGauge.
    /// </summary>
    [DisplayName( "スキルゲージ最大値" )]
	public int skillGaugeMax = 20;

	/// <summary>現在のスキルゲージの値</summary>
	public int currentSkillGauge { get { return this.m_CurrentValue; } }

    /// <summary>ゲージが空になるまでの時間(秒)</summary>
    [DisplayName( "ゲージが空になるまでの時間(秒)" )]
    public float decreaseGaugeSec = 0.6f;

    /// <summary>スキルの発動を最終確認する時に使う</summary>
    public bool isInvokableSkill
    {
        get
        {
            // Both conditions must hold: the gauge is full and the button has not been put into
            // the Disable style.
            return ( this.m_CurrentValue >= skillGaugeMax ) && ( BattleLeaderSkillButton.Style.Disable != m_LeaderSkillButton.style );
        }
    }

	[SerializeField]
	[DisplayName( "スキル名ラベル" )]
	private UILabel m_SkillNameLabel;

	[SerializeField]
	[DisplayName( "スキル名ボタン" )]
	private UIButton m_SkillNameButton;
	#endregion

  	/// <summary>スキルボタンオブジェクト</summary>
    public UIButton leaderSkillButton { get { return m_LeaderSkillButton.targetButton; } }
  #endregion

	#region プライベート変数
	/// <summary>
	/// Fetched from this GameObject in Awake. Most members dereference it without a null check, so
	/// the component must be present.
	/// </summary>
	private BattleLeaderSkillButton m_LeaderSkillButton;
	private UIToggle m_ToggleAction;
	/// <summary>
	/// Integer gauge value. AddSkillGauge keeps it within 0..skillGaugeMax, and UseSkill resets it
	/// to 0.
	/// </summary>
	private int m_CurrentValue;

    /// <summary>
    /// m_DecreaseGauge stays true while Update drains the slider. m_DecreaseStartTime is the
    /// Time.time at which UseSkill started the drain.
    /// </summary>
    private bool m_DecreaseGauge;
    private float m_DecreaseStartTime;

	/// <summary>スキル詳細ウィンドウ</summary>
	private CmnPanzerDetailSkillInfo m_SkillInfo;

	#endregion

	/// <summary>初期化</summary>
	public override void Awake()
	{
		base.Awake();

		// The gauge starts empty, both as the slider value and as the integer.
		m_SkillGauge.value = 0.0f;
		m_CurrentValue = 0;

		// UseSkill reads this toggle without a null check, so the action button must carry a
		// UIToggle.
		m_ToggleAction = m_ButtonAction.GetComponent<UIToggle>();

		// スキル詳細ウィンドウがあれば非表示にしておく
		m_SkillInfo = GetComponentInChildren<CmnPanzerDetailSkillInfo>();
		// The detail window starts hidden, and OnClickButtonSkillName toggles it later.
		if( null != m_SkillInfo ){ m_SkillInfo.gameObject.SetActive( false ); }

		m_LeaderSkillButton = GetComponent<BattleLeaderSkillButton>();
		// Starts in the Default style, so the Disable gate is open until SetData or
		// DisableSkillButton closes it.
		this.m_LeaderSkillButton.ChangeStyle( BattleLeaderSkillButton.Style.Default, false );
	}

	#region メニュー操作[WindowBase]

	/// <summary>ウィンドウ表示</summary>
	public void Enable()
	{
		gameObject.SetActive( true );
	}

	/// <summary>ウィンドウ非表示</summary>
	public void Disable()
	{
		gameObject.SetActive( false );
	}
	#endregion

	/// <summary>スキルデータ設定</summary>
	public void SetData( SkillData data )
	{
        // A skill counts only when it is non-null and its level is above zero. Anything else takes
        // the empty branch.
        if (null != data && 0 < data.level)
        {
            m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Default, true);

            //アイコンと本体スキル取得
            UILabelExtension.SafeText(m_SkillNameLabel, data.name);

            // Unlike Awake and OnClickButtonSkillName, this call has no null check, so a skill
            // info child is needed whenever a real skill is set.
            m_SkillInfo.SetData(data);
            // A non-positive interval becomes 1; for example, 0 becomes 1, so a single point fills
            // the gauge.
            skillGaugeMax = (0 < data.invoke_interval) ? data.invoke_interval : 1;
        }
        else
        {
            // スキルが無い場合は空欄表記
            UILabelExtension.SafeText(m_SkillNameLabel, TextData.GetText("Battle", 50600));
            if (null != m_SkillNameButton)
            {
                m_SkillNameButton.isEnabled = false;
            }

            // Switches to the Disable style, after which AddSkillGauge, buttonEnabled and
            // OnClickButtonAction do nothing.
            this.DisableSkillButton();
        }
    }

    /// <summary>
    /// スキル発動不可能な時呼ばれます
    /// </summary>
    public void DisableSkillButton()
    {
        m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Disable, false);
    }

	/// <summary>スキルゲージを加算</summary>
	public void AddSkillGauge( int value , bool skip_mode = false )
	{
        if(this.m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Disable)
        {
            // Clamps both ways. With a maximum of 20, 18 + 5 gives 20, and 3 - 5 gives 0.
            m_CurrentValue += value;
            if (0 >= m_CurrentValue)
            {
                m_CurrentValue = 0;
            }
            else if (skillGaugeMax <= m_CurrentValue)
            {
                m_CurrentValue = skillGaugeMax;
            }

            // 10 of 20 sets the slider to 0.5.
            m_SkillGauge.value = ((float)m_CurrentValue) / ((float)skillGaugeMax);

            // A normal add, where skip_mode is false, turns the effect off. Only a skip-mode add
            // with a full gauge turns it on.
            this.effectEnabled = skip_mode;
        }
	}

    /// <summary>隊長スキルを使用した時に呼び出します</summary>
    public void UseSkill()
    {
        // Acts only when the toggle is on. The toggle is cleared and the button is dimmed before
        // the value is zeroed.
        if (m_ToggleAction.value == true)
        {
            // ゲージが溜まった状態でトグルがオンの場合
            m_ToggleAction.value = false;
            buttonEnabled = false;
            m_CurrentValue = 0;

            m_DecreaseGauge = true;
            // The slider is not touched here. From the next frame, Update drives it down starting
            // at 1.
            m_DecreaseStartTime = Time.time;
        }
    }

    private void Update()
    {
        if (m_DecreaseGauge == true)
        {
            // With decreaseGaugeSec at 0.6 and 0.3 seconds elapsed, the fraction is 0.5, so the
            // slider shows 0.5. From 0.6 seconds on it clamps to 0 and the drain stops.
            float lTime = (Time.time - m_DecreaseStartTime) / this.decreaseGaugeSec;
            lTime = Mathf.Clamp(1 - lTime, 0, 1);
            m_SkillGauge.value = lTime;
            if (0.0f >= lTime)
            {
                m_DecreaseGauge = false;
            }
        }
    }

    #region ボタン処理

    /// <summary>発動ボタン動作開始</summary>
    public void OnClickButtonAction( bool toggle )
	{
        // Toggling on switches to the Action style. Toggling off goes back through buttonEnabled,
        // which reapplies the full-gauge check.
        if (this.m_LeaderSkillButton.style != BattleLeaderSkillButton.Style.Disable)
        {
            if (toggle)
            {
                this.m_LeaderSkillButton.ChangeStyle(BattleLeaderSkillButton.Style.Action, true);
            }
            else
            {
                buttonEnabled = true;
            }
        }
    }


	/// <summary>スキル名ボタン動作開始</summary>
	public void OnClickButtonSkillName()
	{
		// Opens or closes the detail window according to its current activeSelf.
		if( null != m_SkillInfo )
		{
			if( m_SkillInfo.gameObject.activeSelf )
			{
				m_SkillInfo.Close();
			}
			else
			{
				m_SkillInfo.Open();
			}
		}
	}
	#endregion
}
