// Stand-in for the Unity engine (UnityEngine.GUIContent): only the members the game's scripts call.
namespace UnityEngine
{
    public class GUIContent
    {
    }
}
