/*
 * Drives the battle's pause-menu bar: it enables the menu, skip and speed buttons by battle mode,
 * opens and closes a pause window, and sets the battle clock's scale from the speed button.
 * Opening the window pauses BattleTime only in single-player and only when the clock is not
 * already stopped. A flag records that pause so closing resumes only what opening paused, and the
 * resume runs from the window's close callback.
 */
using UnityEngine;
using DrariLia;

public class BattlePauseMenuController : WindowBase, IWindowController
{
	[SerializeField]
	[DisplayName("開かれるウィンドウ")]
	private WindowBase m_Window;

	[SerializeField]
	[DisplayName("メニューボタン")]
	private UIButton m_MenuButton;

	[SerializeField]
	[DisplayName("スキップボタン")]
	private UIButton m_SkilButton;

	[SerializeField]
	[DisplayName("倍速ボタン")]
	private UIButton m_FastButton;

	/// <summary>
	/// Set only when OnOpenWindow paused the clock itself; cleared once OnCloseWindow hands the
	/// resume to the close callback.
	/// </summary>
	private bool m_BattleTimePaused = false;

	/// <summary>
	/// Cached by Enable only outside tutorial and multiplayer, so it stays null until then and
	/// isSkip reads false.
	/// </summary>
	private UIToggle m_SkipButtonToggle;

	public bool isSkip
	{
		set
		{
			if ((! BattleData.multiPlay) && null != m_SkipButtonToggle) 
			{
				m_SkipButtonToggle.value = value;
			}
		}

		get
		{
			if ( BattleData.multiPlay )
			{
				return false;
			}

			return (null != m_SkipButtonToggle)? m_SkipButtonToggle.value : false;
		}
	}

	public bool menuButtonEnabled
	{
		set
		{
			if (null != m_MenuButton) 
			{
				m_MenuButton.isEnabled = value;
			}
		}

		get
		{
			return (null != m_MenuButton)? m_MenuButton.isEnabled : false;
		}
	}

	public bool isWindowOpen
	{
		get
		{
			return m_Window.IsOpen;
		}
	}

	public override void Awake()
	{
		base.Awake();
	}

	public void Enable()
	{
		gameObject.SetActive( true );
		// Tutorial locks all three buttons; multiplayer leaves the menu button alone but locks
		// skip and speed.
		if (BattleData.isTutorial) {
			m_MenuButton.isEnabled = false;
			m_SkilButton.isEnabled = false;
			m_FastButton.isEnabled = false;
		} else if (BattleData.multiPlay) {
			m_SkilButton.isEnabled = false;
			m_FastButton.isEnabled = false;
		} else {
			m_SkipButtonToggle = m_SkilButton.GetComponent<UIToggle>();
		}
	}

	public void Disable()
	{
		gameObject.SetActive( false );
	}

	public void SetData( ResponseData_BattleInit data )
	{
		if (null != m_Window) 
		{
			BattlePauseMenuWindow menuWindow = m_Window as BattlePauseMenuWindow;
			if (null != menuWindow) 
			{
				menuWindow.SetData( data );
			}
		}
	}

	public void OnOpenWindow()
	{
		if (null != m_Window) 
		{
			if ( (!BattleData.multiPlay) && !BattleTime.isStop)
			{
				m_BattleTimePaused = true;
				BattleTime.pause = true;
			}

			m_Window.BackGround = AppUtil.CreateBackGround( new Color(0, 0, 0, 0.5f), null );
			m_Window.Open();
		}
	}

	public void OnCloseWindow()
	{
		if (null != m_Window) 
		{
			if ( m_BattleTimePaused ) 
			{
				// Runs after the window closes, resumes the clock, then clears itself so later
				// closes of the same window do not resume it.
				m_Window.CloseFunction = () => {
					BattleTime.pause = false;
					m_Window.CloseFunction = null;
				};
				m_BattleTimePaused = false;
			}

			m_Window.Close( false );
		}
	}

	public void OnClickButtonSkip ()
	{

	}

	public void OnChangeButtonFast( GameObject go ) 
	{
		BattleSpeedChangeButton speedButton = go.GetComponent<BattleSpeedChangeButton>();
		if (null != speedButton) 
		{
			// Normal clears both speed flags, while fast and slow each set only their own flag;
			// ResetCountDown reads these flags to restore the scale, and a speedType matching no
			// case changes nothing.
			switch ( speedButton.speedType ) 
			{
			case BattleSpeedChangeButton.SPEED_NORMAL: // 通常
				BattleData.doubleSpeed = false;
				BattleData.slowSpeed = false;
				BattleTime.timeScale = 1f;
				break;
			case BattleSpeedChangeButton.SPEED_FAST:
				BattleData.doubleSpeed = true;
				BattleTime.timeScale = 3f;
				break;
			case BattleSpeedChangeButton.SPEED_SLOW: // 1/2
				BattleData.slowSpeed = true;
				BattleTime.timeScale = 0.5f;
				break;
			}
		}
	}
}
