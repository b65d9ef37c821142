// Stand-in for the Unity engine (UnityEngine.GUISkin): only the members the game's scripts call.
// A plain class here (the engine's derives from ScriptableObject); it keeps the styles set on it.
namespace UnityEngine
{
    public sealed class GUISkin
    {
        public GUIStyle verticalScrollbar { get; set; }
        public GUIStyle verticalScrollbarThumb { get; set; }
    }
}
