using UnityEngine;

namespace DrariLia
{
	/// <summary>
	/// 読み込んだサウンド.
	/// </summary>
	public class SoundData
	{
		/// <summary>
		/// サウンド名.
		/// </summary>
		public string name;

		/// <summary>
		/// サウンドタイプ.
		/// </summary>
		public SoundType type;

		/// <summary>
		/// クリップ.
		/// </summary>
		public AudioClip clip;

		/// <summary>
		/// 再生音量（0～1）.
		/// </summary>
		public float volume;

		public SoundData(string name, SoundType type, AudioClip clip, float volume)
		{
			this.name = name;
			this.type = type;
			this.clip = clip;
			this.volume = volume;
		}
	}
}
