// Stand-in for the Unity engine (UnityEngine.Input): only the members the game's scripts call.
// There is no touch screen and no mouse: no touches, no button presses.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentException("Index out of bounds.");
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }
    }
}
