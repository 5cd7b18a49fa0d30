// Stand-in for Unity's immediate mode GUI (UnityEngine): GUI, GUIStyle, GUISkin and Event, and the OnGUI pass of each frame; nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text) { }

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public class GUIStyle
    {
        public bool richText { get; set; }

        public GUIStyle() { }

        public GUIStyle(GUIStyle other) { richText = other.richText; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    /// <summary>The GUI event that OnGUI is handling: a repaint, or a mouse button going down.</summary>
    public class Event
    {
        public static Event current { get; private set; }

        public bool isMouse { get; private set; }
        public int clickCount { get; private set; }

        internal static void Send(bool isMouse, int clickCount)
        {
            current = new Event { isMouse = isMouse, clickCount = clickCount };
            Runtime.Broadcast("OnGUI");
            current = null;
        }
    }

    internal static partial class Runtime
    {
        const float DoubleClickTime = 0.5f;
        static int lastClickButton = -1;
        static float lastClickTime;
        static int clicks;

        /// <summary>OnGUI for each mouse button that went down this frame (clicks within DoubleClickTime count up), then for the repaint.</summary>
        static partial void GUIPass()
        {
            for (int button = 0; button < 3; button++)
            {
                if (!Input.GetMouseButtonDown(button)) { continue; }
                float since = Time.realtimeSinceStartup - lastClickTime;
                // A clock reset by the host (since < 0) starts the count again.
                bool again = button == lastClickButton && since >= 0f && since <= DoubleClickTime;
                clicks = again ? clicks + 1 : 1;
                lastClickButton = button;
                lastClickTime = Time.realtimeSinceStartup;
                Event.Send(true, clicks);
            }
            Event.Send(false, 0);
        }
    }
}
