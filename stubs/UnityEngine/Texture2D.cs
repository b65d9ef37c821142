// Stand-in for the Unity engine (UnityEngine.Texture2D): a blank placeholder image.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
	}
}
