// Stand-in for the Unity engine (UnityEngine.SendMessageOptions): the two options of SendMessage.
namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }
}
