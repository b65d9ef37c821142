// Stand-in for the Unity engine (UnityEngine.Time): a fixed step of 1/30 s a frame, so runs repeat
// exactly; timeScale scales game time.
namespace UnityEngine
{
	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static int s_Frames;
		internal static double s_Time;

		public static float timeScale { get; set; } = 1f;

		public static float deltaTime
		{
			get { return Step * timeScale; }
		}

		public static float time
		{
			get { return (float)s_Time; }
		}

		public static float realtimeSinceStartup
		{
			get { return s_Frames * Step; }
		}

		public static int frameCount
		{
			get { return s_Frames; }
		}
	}
}
