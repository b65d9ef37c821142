// Stand-in for the Unity engine (UnityEngine.AnimationClip): a blank placeholder clip; animation is not
// rebuilt. Its events (read from its file) are sent when it has played (Animation.SendEvents).
namespace UnityEngine
{
	public class AnimationClip : Motion
	{
		public WrapMode wrapMode { get; set; }

		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}
}
