// Stand-in for the Unity engine (UnityEngine.AnimationEvent): a clip's call of a function, by name, on
// the animation's object.
namespace UnityEngine
{
	public class AnimationEvent
	{
		public string functionName;
	}
}
