// Stand-in for the Unity engine (UnityEngine.Gizmos): only the members the game's scripts call.
// Editor drawing is not rebuilt: the colour is kept, lines are not drawn.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
