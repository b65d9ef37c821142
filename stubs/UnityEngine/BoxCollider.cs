// Stand-in for the Unity engine (UnityEngine.BoxCollider): a box in the object's space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		// As the inspector saves them (a prefab's "m_Size = {...}").
		Vector3 m_Center;
		Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 min = transform.TransformPoint(center - size * 0.5f);
				Vector3 max = transform.TransformPoint(center + size * 0.5f);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.center - b.size * 0.5f;
			Vector3 max = b.center + b.size * 0.5f;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}
	}
}
