/*
 * Counts a phase limit down on a label from BattleTime's elapsed milliseconds and calls a callback
 * when it reaches zero; ResetCountDown arms it and reapplies the speed scale.
 */
using System;
using UnityEngine;
using DrariLia;

public class CountDownBattleTimeController : WindowBase, IWindowController {

	[HideInInspector]
	public Action countDownFinishCallback;
	[DisplayName("カウントダウンラベル")]
	[SerializeField]
	private UILabel m_UILabel = null;
	[DisplayName("操作フェーズの制限時間(秒)")]
	public int operationPhaseSec = 20;
	[DisplayName("アクションフェーズの制限時間(秒)")]
	public int actionPhaseSec= 10;
	private int m_CurrentLimitSec = 0;
	private int m_LastBattleTimeMSec = 0;

	public void Enable()
	{
		gameObject.SetActive( true );
	}
	public void Disable()
	{
		gameObject.SetActive( false );
	}

	private void Update()
	{
		if( m_UILabel != null )
		{
			// Stops once the last reading reaches the limit, so the callback fires on one frame
			// only; a limit of zero never updates at all.
			if( m_LastBattleTimeMSec < m_CurrentLimitSec * 1000 )
			{
				int currentMSec = (int)BattleTime.currentBattleTimeMSec;
				int limitMSec = m_CurrentLimitSec * 1000 - currentMSec;
				if( limitMSec <= 0 )
				{
					limitMSec = 0;
				}

				int sec = limitMSec / 1000;
				int msec = limitMSec % 1000;
				string strMSec = string.Format("{0:D3}", msec);

				// Shows seconds and the first two digits of the milliseconds: with a 20 s limit
				// and 12345 ms elapsed, 7655 ms remain, giving 07:65.
				m_UILabel.text = string.Format("{0:D2}:{1}", sec, strMSec.Substring(0, 2));
				m_LastBattleTimeMSec = currentMSec;

				if (limitMSec == 0 && countDownFinishCallback != null) 
				{
					countDownFinishCallback ();
				}
			}
		}
	}

	public void ResetCountDown( int countDownSec )
	{
		CMNBehaviour<BattleTime>.Instance.ResetTime( Time.realtimeSinceStartup );
		m_CurrentLimitSec = countDownSec;
		m_LastBattleTimeMSec = 0;
		// Double speed is checked first, so it wins if both flags are set.
		if( BattleData.doubleSpeed )
		{
			BattleTime.timeScale = 3f;
		}
		else if( BattleData.slowSpeed )
		{
			BattleTime.timeScale = 0.5f;
		}
		else
		{
			BattleTime.timeScale = 1f;
		}
	}
}
