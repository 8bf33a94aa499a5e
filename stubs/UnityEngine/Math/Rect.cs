// Stand-in for Unity's Rect (UnityEngine): a 2D rectangle from a position and a size.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect : IEquatable<Rect>
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }
        public Rect(Vector2 _position, Vector2 _size) { x = _position.x; y = _position.y; width = _size.x; height = _size.y; }
        public Rect(Rect _source) { x = _source.x; y = _source.y; width = _source.width; height = _source.height; }

        public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

        public static Rect MinMaxRect(float _xmin, float _ymin, float _xmax, float _ymax)
        {
            return new Rect(_xmin, _ymin, _xmax - _xmin, _ymax - _ymin);
        }

        public void Set(float _x, float _y, float _width, float _height) { x = _x; y = _y; width = _width; height = _height; }

        #region Edges
        public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
        public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
        public Vector2 center
        {
            get { return new Vector2(x + width / 2f, y + height / 2f); }
            set { x = value.x - width / 2f; y = value.y - height / 2f; }
        }

        // Setting one edge keeps the opposite edge where it is.
        public float xMin { get { return Math.Min(x, x + width); } set { float oldMax = xMax; x = value; width = oldMax - x; } }
        /// <summary>
        /// The getters here give the smaller and larger edge, so a negative width or height reads
        /// as its mirror; Unity's xMin is x itself and its xMax is x + width. With a negative size,
        /// Contains and Overlaps here accept points and rects that Unity's reject, and the
        /// xMin/yMin setters keep a different edge in place.
        /// </summary>
        public float yMin { get { return Math.Min(y, y + height); } set { float oldMax = yMax; y = value; height = oldMax - y; } }
        public float xMax { get { return Math.Max(x, x + width); } set { width = value - x; } }
        public float yMax { get { return Math.Max(y, y + height); } set { height = value - y; } }

        public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
        public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }
        #endregion

        public bool Contains(Vector2 _point)
        {
            return _point.x >= xMin && _point.x < xMax && _point.y >= yMin && _point.y < yMax;
        }

        public bool Contains(Vector3 _point) { return Contains(new Vector2(_point.x, _point.y)); }

        public bool Overlaps(Rect _other)
        {
            return _other.xMax > xMin && _other.xMin < xMax && _other.yMax > yMin && _other.yMin < yMax;
        }

        public static Vector2 NormalizedToPoint(Rect _rect, Vector2 _normalized)
        {
            return new Vector2(Mathf.Lerp(_rect.x, _rect.xMax, _normalized.x), Mathf.Lerp(_rect.y, _rect.yMax, _normalized.y));
        }

        public static Vector2 PointToNormalized(Rect _rect, Vector2 _point)
        {
            return new Vector2(Mathf.InverseLerp(_rect.x, _rect.xMax, _point.x), Mathf.InverseLerp(_rect.y, _rect.yMax, _point.y));
        }

        public static bool operator ==(Rect _a, Rect _b) { return _a.x == _b.x && _a.y == _b.y && _a.width == _b.width && _a.height == _b.height; }
        public static bool operator !=(Rect _a, Rect _b) { return !(_a == _b); }

        public bool Equals(Rect _other) { return this == _other; }
        public override bool Equals(object _other) { return _other is Rect r && Equals(r); }
        public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(x:" + x.ToString("F2", c) + ", y:" + y.ToString("F2", c) + ", width:" + width.ToString("F2", c) + ", height:" + height.ToString("F2", c) + ")";
        }
    }
}
