// Stand-in for the engine's immediate-mode GUI (UnityEngine): GUI and GUIStyle draw nothing.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0 }

    public partial class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public partial class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public static partial class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style = null) { }
    }
}
