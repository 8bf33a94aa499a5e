// Stand-in for Unity's Vector4 (UnityEngine): a 4D float vector (also shader values) with real math.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public const float kEpsilon = 1e-5f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }
        public Vector4(float _x, float _y, float _z) { x = _x; y = _y; z = _z; w = 0f; }
        public Vector4(float _x, float _y) { x = _x; y = _y; z = 0f; w = 0f; }

        public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
        public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }

        public void Set(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

        public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
        public float sqrMagnitude { get { return Dot(this, this); } }

        public Vector4 normalized
        {
            get
            {
                float m = magnitude;
                return m > kEpsilon ? this / m : zero;
            }
        }

        public void Normalize() { this = normalized; }

        public static float Dot(Vector4 _a, Vector4 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w; }
        public static float Distance(Vector4 _a, Vector4 _b) { return (_a - _b).magnitude; }
        public static Vector4 Scale(Vector4 _a, Vector4 _b) { return new Vector4(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z, _a.w * _b.w); }
        public static Vector4 Lerp(Vector4 _a, Vector4 _b, float _t) { return LerpUnclamped(_a, _b, Mathf.Clamp01(_t)); }
        public static Vector4 LerpUnclamped(Vector4 _a, Vector4 _b, float _t) { return _a + (_b - _a) * _t; }

        public static Vector4 MoveTowards(Vector4 _current, Vector4 _target, float _maxDistanceDelta)
        {
            Vector4 delta = _target - _current;
            float dist = delta.magnitude;
            if (dist <= _maxDistanceDelta || dist == 0f) return _target;
            return _current + delta / dist * _maxDistanceDelta;
        }

        public static Vector4 Min(Vector4 _a, Vector4 _b) { return new Vector4(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y), Math.Min(_a.z, _b.z), Math.Min(_a.w, _b.w)); }
        public static Vector4 Max(Vector4 _a, Vector4 _b) { return new Vector4(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y), Math.Max(_a.z, _b.z), Math.Max(_a.w, _b.w)); }

        #region Operators
        public static Vector4 operator +(Vector4 _a, Vector4 _b) { return new Vector4(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z, _a.w + _b.w); }
        public static Vector4 operator -(Vector4 _a, Vector4 _b) { return new Vector4(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z, _a.w - _b.w); }
        public static Vector4 operator -(Vector4 _a) { return new Vector4(-_a.x, -_a.y, -_a.z, -_a.w); }
        public static Vector4 operator *(Vector4 _a, float _d) { return new Vector4(_a.x * _d, _a.y * _d, _a.z * _d, _a.w * _d); }
        public static Vector4 operator *(float _d, Vector4 _a) { return new Vector4(_a.x * _d, _a.y * _d, _a.z * _d, _a.w * _d); }
        public static Vector4 operator /(Vector4 _a, float _d) { return new Vector4(_a.x / _d, _a.y / _d, _a.z / _d, _a.w / _d); }

        public static bool operator ==(Vector4 _a, Vector4 _b) { return (_a - _b).sqrMagnitude < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector4 _a, Vector4 _b) { return !(_a == _b); }

        public static implicit operator Vector4(Vector3 _v) { return new Vector4(_v.x, _v.y, _v.z, 0f); }
        public static implicit operator Vector3(Vector4 _v) { return new Vector3(_v.x, _v.y, _v.z); }
        public static implicit operator Vector4(Vector2 _v) { return new Vector4(_v.x, _v.y, 0f, 0f); }
        public static implicit operator Vector2(Vector4 _v) { return new Vector2(_v.x, _v.y); }
        #endregion

        public bool Equals(Vector4 _other) { return x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z) && w.Equals(_other.w); }
        public override bool Equals(object _other) { return _other is Vector4 v && Equals(v); }
        /// <summary>
        /// Hash values differ from Unity's, and because HashCode.Combine is seeded once per
        /// process, they also change from one run to the next, while Unity's hash of a given vector
        /// stays fixed.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }

        public override string ToString() { return ToString("F2"); }

        public string ToString(string _format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(_format, c) + ", " + y.ToString(_format, c) + ", " + z.ToString(_format, c) + ", " + w.ToString(_format, c) + ")";
        }
    }
}
