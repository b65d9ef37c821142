// Stand-in for the Unity engine (UnityEngine.WWW): only the members the game's scripts call.
using System;

namespace UnityEngine
{
    public static class WWW
    {
        // URL decoding as the engine does it: '+' is a space, %XX is a UTF-8 byte.
        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }
    }
}
