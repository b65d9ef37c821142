// Stand-in for the Unity engine (UnityEngine.Caching): only the members the game's scripts call.
// The engine's download cache is not rebuilt: there is nothing to clean.
namespace UnityEngine
{
    public static class Caching
    {
        public static bool CleanCache()
        {
            return true;
        }
    }
}
