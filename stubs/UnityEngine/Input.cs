// Stand-in for the Unity engine (UnityEngine.Input): only the members the game's scripts call.
// The host reports a tap at a screen point (Engine.Tap): on the next frame one finger touches down
// there (the mouse button goes down), on the frame after it lifts; then there is no touch.
using System;

namespace UnityEngine
{
    public static class Input
    {
        internal static Vector2 s_TapPosition;
        internal static int s_TapFrame = -1;

        public static int touchCount
        {
            get { return Time.frameCount == s_TapFrame || Time.frameCount == s_TapFrame + 1 ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            Touch touch = new Touch();
            touch.position = s_TapPosition;
            touch.phase = Time.frameCount == s_TapFrame ? TouchPhase.Began : TouchPhase.Ended;
            return touch;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Time.frameCount == s_TapFrame;
        }
    }
}
