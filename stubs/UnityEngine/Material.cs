// Stand-in for the Unity engine (UnityEngine.Material): rendering is not rebuilt; keeps its texture.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}
}
