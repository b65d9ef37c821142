// Stand-in for the Unity engine (UnityEngine.TouchPhase): only the members the game's scripts call.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Ended = 3,
    }
}
