// Stand-in for the Unity engine (UnityEngine.AudioClip): a blank placeholder sound of no length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length
		{
			get { return 0f; }
		}
	}
}
