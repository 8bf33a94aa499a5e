// Stand-in for Unity's Bounds (UnityEngine): an axis-aligned box from a centre and extents.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Bounds : IEquatable<Bounds>
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 _center, Vector3 _size) { center = _center; extents = _size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 _min, Vector3 _max)
        {
            extents = (_max - _min) * 0.5f;
            center = _min + extents;
        }

        public void Encapsulate(Vector3 _point) { SetMinMax(Vector3.Min(min, _point), Vector3.Max(max, _point)); }

        public void Encapsulate(Bounds _bounds)
        {
            Encapsulate(_bounds.center - _bounds.extents);
            Encapsulate(_bounds.center + _bounds.extents);
        }

        public void Expand(float _amount) { extents += new Vector3(_amount, _amount, _amount) * 0.5f; }
        public void Expand(Vector3 _amount) { extents += _amount * 0.5f; }

        public bool Contains(Vector3 _point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return _point.x >= lo.x && _point.x <= hi.x && _point.y >= lo.y && _point.y <= hi.y && _point.z >= lo.z && _point.z <= hi.z;
        }

        public bool Intersects(Bounds _other)
        {
            Vector3 lo = min, hi = max, olo = _other.min, ohi = _other.max;
            return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
        }

        public Vector3 ClosestPoint(Vector3 _point) { return Vector3.Max(min, Vector3.Min(max, _point)); }

        public float SqrDistance(Vector3 _point) { return (ClosestPoint(_point) - _point).sqrMagnitude; }

        public static bool operator ==(Bounds _a, Bounds _b) { return _a.center == _b.center && _a.extents == _b.extents; }
        public static bool operator !=(Bounds _a, Bounds _b) { return !(_a == _b); }

        public bool Equals(Bounds _other) { return center.Equals(_other.center) && extents.Equals(_other.extents); }
        public override bool Equals(object _other) { return _other is Bounds b && Equals(b); }
        public override int GetHashCode() { return HashCode.Combine(center, extents); }
        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }
}
