// Stand-in for Unity's immediate-mode GUI and Gizmos (UnityEngine): OnGUI and gizmos are never called, so these draw nothing.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect _position, string _text)
        {
        }

        public static void Label(Rect _position, string _text, GUIStyle _style)
        {
        }

        /// <summary>
        /// Returns the scroll position unchanged and draws nothing, while Unity returns the
        /// position as moved by the user.
        /// </summary>
        public static Vector2 BeginScrollView(Rect _position, Vector2 _scrollPosition, Rect _viewRect)
        {
            return _scrollPosition;
        }

        public static void EndScrollView()
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 _from, Vector3 _to)
        {
        }

        public static void DrawSphere(Vector3 _center, float _radius)
        {
        }

        public static void DrawWireSphere(Vector3 _center, float _radius)
        {
        }

        public static void DrawCube(Vector3 _center, Vector3 _size)
        {
        }

        public static void DrawIcon(Vector3 _center, string _name, bool _allowScaling)
        {
        }
    }
}
