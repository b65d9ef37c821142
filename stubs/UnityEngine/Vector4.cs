// Stand-in for the Unity engine (UnityEngine.Vector4): only the members the game's scripts call.
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
