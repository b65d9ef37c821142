// Stand-in for the Unity engine (UnityEngine.Texture): art is not rebuilt; a blank placeholder with a size.
namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; } = 2;

		public int height { get; set; } = 2;
	}
}
