// Stand-in for Unity's Sprite (UnityEngine): a rectangle of a texture with a pivot, no drawing.
namespace UnityEngine
{
    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;
        Vector2 m_Pivot;
        float m_PixelsPerUnit = 100f;

        // A blank sprite covers a blank 4x4 texture.
        protected Sprite()
        {
            m_Texture = new Texture2D(4, 4);
            m_Rect = new Rect(0f, 0f, 4f, 4f);
            m_Pivot = new Vector2(2f, 2f);
        }

        // The pivot is given normalized within the rect and kept in pixels, as Unity does.
        public static Sprite Create(Texture2D _texture, Rect _rect, Vector2 _pivot, float _pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.m_Texture = _texture;
            s.m_Rect = _rect;
            s.m_Pivot = new Vector2(_pivot.x * _rect.width, _pivot.y * _rect.height);
            s.m_PixelsPerUnit = _pixelsPerUnit;
            return s;
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
    }
}
