// Stand-in for the Unity engine (UnityEngine.GUIStyle): only the members the game's scripts call.
// Nothing is drawn: a style only keeps the values set on it.
namespace UnityEngine
{
    public sealed class GUIStyle
    {
        GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fixedWidth = other.fixedWidth;
            fontSize = other.fontSize;
            richText = other.richText;
            wordWrap = other.wordWrap;
        }

        public TextAnchor alignment { get; set; }
        public float fixedWidth { get; set; }
        public int fontSize { get; set; }
        public bool richText { get; set; }
        public bool wordWrap { get; set; }

        // A style named after one of the skin's ("label", "box", ...): here a default style.
        public static implicit operator GUIStyle(string str)
        {
            return new GUIStyle();
        }
    }
}
