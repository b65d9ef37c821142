using System.Collections.Generic;
using UnityEngine;
using DrariLia;

/// <summary>
/// サウンドプレイヤー.
/// Keeps the volume settings of BGM, SE and voices (0 to 1) and the sound effects being played.
/// The engine here plays no audio; what would be heard is what this keeps.
/// </summary>
public static class SoundPlayer
{
	/// <summary>
	/// 標準の優先度（AudioSource.priority と同じ 0～256, 小さいほど優先）.
	/// </summary>
	public const int DEFAULT_PRIORITY = 128;

	private static float s_BgmVolume = 1.0f;
	private static float s_SeVolume = 1.0f;
	private static float s_VoiceVolume = 1.0f;

	/// <summary>
	/// 再生中のSE.
	/// </summary>
	private static readonly List<SoundObject> s_SeList = new List<SoundObject>();

	/// <summary>
	/// BGM音量.
	/// </summary>
	public static float BgmVolume
	{
		get { return s_BgmVolume; }
		set { s_BgmVolume = Mathf.Clamp(value, 0.0f, 1.0f); }
	}

	/// <summary>
	/// SE音量.
	/// </summary>
	public static float SeVolume
	{
		get { return s_SeVolume; }
		set { s_SeVolume = Mathf.Clamp(value, 0.0f, 1.0f); }
	}

	/// <summary>
	/// ボイス音量.
	/// </summary>
	public static float VoiceVolume
	{
		get { return s_VoiceVolume; }
		set { s_VoiceVolume = Mathf.Clamp(value, 0.0f, 1.0f); }
	}

	/// <summary>
	/// SEを再生.
	/// </summary>
	public static SoundObject PlaySe(AudioClip clip, float volume)
	{
		return PlaySe(clip, volume, false, DEFAULT_PRIORITY);
	}

	/// <summary>
	/// SEを再生. Null when there is no clip.
	/// </summary>
	public static SoundObject PlaySe(AudioClip clip, float volume, bool loop, int priority)
	{
		return PlaySe(clip, volume, loop, priority, 1.0f);
	}

	/// <summary>
	/// SEを再生（ピッチ指定）. The volume is scaled by SeVolume.
	/// </summary>
	public static SoundObject PlaySe(AudioClip clip, float volume, bool loop, int priority, float pitch)
	{
		if (clip == null)
		{
			return null;
		}
		s_SeList.RemoveAll(delegate(SoundObject se) { return !se.IsPlaying; });

		SoundObject obj = new SoundObject(clip, volume * s_SeVolume, loop, priority, pitch);
		s_SeList.Add(obj);
		return obj;
	}

	/// <summary>
	/// BGMを停止.
	/// </summary>
	/// <param name="fadeTime">フェードアウトの秒数.</param>
	public static void StopBgm(float fadeTime)
	{
		BGMPlayer.Stop(fadeTime);
	}
}
