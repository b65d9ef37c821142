// Stand-in for the Unity engine (UnityEngine.Profiler): only the members the game's scripts call.
using System;

namespace UnityEngine
{
    public static class Profiler
    {
        public static uint usedHeapSize
        {
            get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); }
        }
    }
}
