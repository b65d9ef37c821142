// Stand-in for the Unity engine (UnityEngine.WrapMode): only the members the game's scripts call,
// plus Default, a clip's initial value.
namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Loop = 2,
    }
}
