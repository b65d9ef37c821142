using UnityEngine;

/// <summary>
/// フレームレートの計測.
/// </summary>
public class CMNFPS : MonoBehaviour
{
	/// <summary>
	/// 計測の区切り (秒).
	/// </summary>
	public float m_UpdateInterval = 0.5f;

	// 区切りの開始時刻 (実時間)
	private float m_StartTime = -1.0f;
	// 区切り内のフレーム数
	private int m_Frames = 0;
	// 直近の区切りの FPS
	private float m_FPS = 0.0f;

	/// <summary>
	/// 直近の区切りでの 1 秒あたりのフレーム数. 最初の区切りが終わるまでは 0.
	/// </summary>
	public float GetFPS()
	{
		return m_FPS;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		if (m_StartTime < 0.0f)
		{
			m_StartTime = now;
			m_Frames = 0;
			return;
		}
		++m_Frames;
		float elapsed = now - m_StartTime;
		if (elapsed >= m_UpdateInterval && elapsed > 0.0f)
		{
			m_FPS = m_Frames / elapsed;
			m_Frames = 0;
			m_StartTime = now;
		}
	}
}
