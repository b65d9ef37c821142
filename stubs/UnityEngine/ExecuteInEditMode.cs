// Stand-in for the Unity engine (UnityEngine.ExecuteInEditMode): lets a behaviour run in the editor.
using System;

namespace UnityEngine
{
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
