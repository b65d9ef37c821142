using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// BGMプレイヤー.
	/// Plays one BGM track at a time and keeps what is playing: a new track replaces the current
	/// one, fading in over the given time; Stop fades it out. The volume of a track is the sound's
	/// volume times the volume given to Play, scaled by SoundPlayer.BgmVolume.
	/// </summary>
	public static class BGMPlayer
	{
		private static SoundData s_Data = null;		//再生中のサウンド
		private static bool s_Loop = false;
		private static float s_Volume = 1.0f;
		private static float s_FadeInTime = 0.0f;
		private static float s_StartTime = 0.0f;
		private static float s_StopTime = -1.0f;	//停止を始めた時刻（停止中でなければ負）
		private static float s_FadeOutTime = 0.0f;

		/// <summary>
		/// BGMを再生（ループ）.
		/// </summary>
		public static void Play(SoundData data)
		{
			Play(data, true);
		}

		/// <summary>
		/// BGMを再生.
		/// </summary>
		public static void Play(SoundData data, bool loop)
		{
			Play(data, loop, 1.0f, 0.0f);
		}

		/// <summary>
		/// BGMを再生. Nothing changes when there is no data.
		/// </summary>
		/// <param name="volume">音量（サウンドの音量に掛ける）.</param>
		/// <param name="fadeTime">フェードインの秒数.</param>
		public static void Play(SoundData data, bool loop, float volume, float fadeTime)
		{
			if (data == null || data.clip == null)
			{
				CMNDebug.LogWarning("BGMPlayer: no sound to play");
				return;
			}
			s_Data = data;
			s_Loop = loop;
			s_Volume = volume;
			s_FadeInTime = fadeTime;
			s_StartTime = Time.time;
			s_StopTime = -1.0f;
		}

		/// <summary>
		/// 名前を指定してBGMを再生.
		/// </summary>
		public static void Play(string name, bool loop, float volume, float fadeTime)
		{
			Play(SoundManager.GetSoundData(name, SoundType.BGM), loop, volume, fadeTime);
		}

		/// <summary>
		/// クリップを指定してBGMを再生. The track is named after the clip.
		/// </summary>
		public static void Play(AudioClip clip, bool loop, float volume, float fadeTime)
		{
			if (clip == null)
			{
				CMNDebug.LogWarning("BGMPlayer: no clip to play");
				return;
			}
			Play(new SoundData(clip.name, SoundType.BGM, clip, 1.0f), loop, volume, fadeTime);
		}

		/// <summary>
		/// BGMを停止.
		/// </summary>
		/// <param name="fadeTime">フェードアウトの秒数.</param>
		public static void Stop(float fadeTime)
		{
			if (s_Data != null && s_StopTime < 0.0f)
			{
				s_StopTime = Time.time;
				s_FadeOutTime = Mathf.Clamp(fadeTime, 0.0f, float.MaxValue);
			}
		}

		/// <summary>
		/// 再生中か. A track being stopped plays until its fade-out ends.
		/// </summary>
		public static bool IsPlaying
		{
			get
			{
				if (s_Data == null)
				{
					return false;
				}
				if (s_StopTime >= 0.0f && Time.time - s_StopTime >= s_FadeOutTime)
				{
					s_Data = null;
					return false;
				}
				return s_Loop || (Time.time - s_StartTime) < s_Data.clip.length;
			}
		}

		/// <summary>
		/// 指定した名前のBGMが再生中か.
		/// </summary>
		public static bool IsPlayingName(string name)
		{
			return IsPlaying && s_Data.name == name;
		}

		/// <summary>
		/// 現在の音量（フェードとBGM音量を含む）. 0 when nothing plays.
		/// </summary>
		public static float Volume
		{
			get
			{
				if (!IsPlaying)
				{
					return 0.0f;
				}
				float fade = 1.0f;
				if (s_FadeInTime > 0.0f)
				{
					fade = Mathf.Clamp((Time.time - s_StartTime) / s_FadeInTime, 0.0f, 1.0f);
				}
				if (s_StopTime >= 0.0f && s_FadeOutTime > 0.0f)
				{
					fade *= 1.0f - Mathf.Clamp((Time.time - s_StopTime) / s_FadeOutTime, 0.0f, 1.0f);
				}
				return s_Data.volume * s_Volume * SoundPlayer.BgmVolume * fade;
			}
		}
	}
}
