// Stand-in for the Unity engine (UnityEngine.GUILayoutOption): only the members the game's scripts
// call. Layout is not rebuilt, so an option holds nothing.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
