// Stand-in for the Unity engine (UnityEngine.AudioSource): audio is not rebuilt; it keeps its clip and plays nothing.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		public void Stop()
		{
		}
	}
}
