// Stand-in for the Unity engine (UnityEngine.GUI): only the members the game's scripts call.
// Immediate-mode drawing is not rebuilt; the skin keeps the styles set on it.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static readonly GUISkin s_Skin = new GUISkin();

        public static GUISkin skin { get { return s_Skin; } }
    }
}
