// Stand-in for the Unity engine (UnityEngine.TrackedReference): base of animation states.
namespace UnityEngine
{
	public class TrackedReference
	{
	}
}
