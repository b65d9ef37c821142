using UnityEngine;

/// <summary>
/// バトル時間.
/// ResetTime からの経過時間を実時間 × timeScale で数える. 一時停止中は進まない.
/// 状態はインスタンスが持つ (バトルシーンごとに作り直される). インスタンスが無い間は0・停止なしを返す.
/// </summary>
public class BattleTime : DrariLia.CMNBehaviour<BattleTime>
{
	/// <summary>
	/// 経過時間(ミリ秒).
	/// </summary>
	private double m_ElapsedMSec = 0.0;

	/// <summary>
	/// 時間の進む速さ.
	/// </summary>
	private float m_TimeScale = 1.0f;

	/// <summary>
	/// 一時停止中か.
	/// </summary>
	private bool m_Pause = false;

	/// <summary>
	/// 前回計測した実時間(秒).
	/// </summary>
	private float m_LastRealtime;

	/// <summary>
	/// 経過時間(ミリ秒).
	/// </summary>
	public static float currentBattleTimeMSec
	{
		get { return (null != instance) ? (float)instance.m_ElapsedMSec : 0.0f; }
	}

	/// <summary>
	/// 経過バトルフレーム数.
	/// </summary>
	public static int currentBattleFrame
	{
		get { return Battle.BattleUtil.MilliSecToBattleFrame((int)currentBattleTimeMSec); }
	}

	/// <summary>
	/// 一時停止.
	/// </summary>
	public static bool pause
	{
		get { return isStop; }
		set
		{
			if (null != instance)
			{
				instance.m_Pause = value;
			}
		}
	}

	/// <summary>
	/// 止まっているか.
	/// </summary>
	public static bool isStop
	{
		get { return (null != instance) && instance.m_Pause; }
	}

	/// <summary>
	/// 時間の進む速さ (1:通常 3:早送り 0.5:スロー).
	/// </summary>
	public static float timeScale
	{
		get { return (null != instance) ? instance.m_TimeScale : 1.0f; }
		set
		{
			if (null != instance)
			{
				instance.m_TimeScale = (value < 0.0f) ? 0.0f : value;
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		m_LastRealtime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// 経過時間を0に戻して計測し直す.
	/// </summary>
	/// <param name="realtimeSinceStartup">計測開始の実時間(秒)</param>
	public void ResetTime(float realtimeSinceStartup)
	{
		m_LastRealtime = realtimeSinceStartup;
		m_ElapsedMSec = 0.0;
	}

	private void Update()
	{
		// 最初に起動したインスタンスだけが時間を進める
		if (instance != this)
		{
			return;
		}
		float _now = Time.realtimeSinceStartup;
		float _delta = _now - m_LastRealtime;
		m_LastRealtime = _now;
		if (!m_Pause && 0.0f < _delta)
		{
			m_ElapsedMSec += _delta * 1000.0 * m_TimeScale;
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
