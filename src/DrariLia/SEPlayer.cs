using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// SEプレイヤー: plays a sound effect by name (see SoundName.SE).
	/// </summary>
	public static class SEPlayer
	{
		/// <summary>
		/// SEを１回再生.
		/// </summary>
		public static SoundObject PlayOneShot(string name)
		{
			return PlayOneShot(name, 1.0f, 1.0f);
		}

		/// <summary>
		/// SEを１回再生. Nothing plays, and null is returned, when there is no such sound.
		/// </summary>
		/// <param name="volume">音量（サウンドの音量に掛ける）.</param>
		/// <param name="pitch">ピッチ.</param>
		public static SoundObject PlayOneShot(string name, float volume, float pitch)
		{
			SoundData data = SoundManager.GetSoundData(name, SoundType.SE);
			if (data == null)
			{
				return null;
			}
			return SoundPlayer.PlaySe(data.clip, data.volume * volume, false, SoundPlayer.DEFAULT_PRIORITY, pitch);
		}
	}
}
