// Stand-in for the Unity engine (UnityEngine.AnimationClip): a blank placeholder clip; animation is not rebuilt.
namespace UnityEngine
{
	public class AnimationClip : Motion
	{
		public WrapMode wrapMode { get; set; }
	}
}
