// Stand-in for the Unity engine (UnityEngine.Motion): base of animation clips.
namespace UnityEngine
{
	public class Motion : Object
	{
	}
}
