// Stand-in for the Unity engine (UnityEngine.AndroidJavaClass): only the members the game's scripts
// call. The game's native Android plugins are not here: calls do nothing and return default.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }

        public void Dispose()
        {
        }
    }
}
