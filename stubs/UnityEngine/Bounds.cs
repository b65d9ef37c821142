// Stand-in for the Unity engine (UnityEngine.Bounds): only the members the game's scripts call.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_Center;
        Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center { get { return m_Center; } }
        public Vector3 size { get { return m_Extents * 2f; } }

        public bool Contains(Vector3 point)
        {
            Vector3 min = m_Center - m_Extents;
            Vector3 max = m_Center + m_Extents;
            return min.x <= point.x && point.x <= max.x
                && min.y <= point.y && point.y <= max.y
                && min.z <= point.z && point.z <= max.z;
        }
    }
}
