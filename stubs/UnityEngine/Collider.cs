// Stand-in for the Unity engine (UnityEngine.Collider): physics is not rebuilt; a collider keeps its
// enabled flag and its bounds.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}
}
