using UnityEngine;

/// <summary>
/// 再生中のサウンド.
/// One sound started by SoundPlayer. It plays for the clip's length (scaled by pitch), or until
/// stopped when it loops.
/// </summary>
public class SoundObject
{
	private AudioClip m_Clip;
	private float m_Volume;
	private bool m_Loop;
	private int m_Priority;
	private float m_Pitch;
	private float m_StartTime;

	public SoundObject(AudioClip clip, float volume, bool loop, int priority, float pitch)
	{
		m_Clip = clip;
		m_Volume = volume;
		m_Loop = loop;
		m_Priority = priority;
		m_Pitch = (pitch > 0f) ? pitch : 1f;
		m_StartTime = Time.time;
	}

	/// <summary>
	/// 再生中か.
	/// </summary>
	public bool IsPlaying
	{
		get
		{
			if (m_Clip == null)
			{
				return false;
			}
			return m_Loop || (Time.time - m_StartTime) < m_Clip.length / m_Pitch;
		}
	}
}
