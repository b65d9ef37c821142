// Stand-in for the Unity engine (UnityEngine.Shader): a blank placeholder.
namespace UnityEngine
{
	public class Shader : Object
	{
	}
}
