// Stand-in for the Unity engine (UnityEngine.TextAnchor): only the members the game's scripts call.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
    }
}
