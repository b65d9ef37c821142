// Stand-in for the Unity engine (UnityEngine.AnimationState): the state of one clip in an Animation.
namespace UnityEngine
{
	public class AnimationState : TrackedReference
	{
		public string name { get; set; }

		public AnimationClip clip { get; set; }

		public float speed { get; set; } = 1f;

		public float time { get; set; }
	}
}
