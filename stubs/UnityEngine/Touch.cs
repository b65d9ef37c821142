// Stand-in for the Unity engine (UnityEngine.Touch): only the members the game's scripts call.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}
