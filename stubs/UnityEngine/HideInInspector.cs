// Stand-in for the Unity engine (UnityEngine.HideInInspector): hides a field from the inspector.
using System;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }
}
