// Stand-in for the Unity engine (UnityEngine.LayerMask): only the members the game's scripts call.
// The engine's built-in layer names, and the game's own layers that the code looks up by name (the
// project's layer table is not in the repo, so these take the first user layers, 8 to 10).
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "BG", "2D", "Front",
        };

        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        }
    }
}
