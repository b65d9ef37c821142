// Stand-in for the Unity engine (UnityEngine.ParticleSystem): particles are not rebuilt; a played
// system is alive for the frame it was played in.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		int m_PlayFrame = -1;

		public bool loop { get; set; }

		public bool playOnAwake { get; set; } = true;

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			m_PlayFrame = Time.frameCount;
		}

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
		}

		public void Stop()
		{
			m_PlayFrame = -1;
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
		}

		public bool IsAlive(bool withChildren)
		{
			return m_PlayFrame == Time.frameCount;
		}
	}
}
