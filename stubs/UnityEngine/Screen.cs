// Stand-in for the Unity engine (UnityEngine.Screen): only the members the game's scripts call.
// A fixed landscape phone screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1136; } }
        public static int height { get { return 640; } }
    }
}
