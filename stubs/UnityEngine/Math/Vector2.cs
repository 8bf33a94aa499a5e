// Stand-in for Unity's Vector2 (UnityEngine): a 2D float vector (screen points, UI) with real vector math.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public const float kEpsilon = 1e-5f;

        public float x;
        public float y;

        public Vector2(float _x, float _y) { x = _x; y = _y; }

        #region Constants
        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 down { get { return new Vector2(0f, -1f); } }
        public static Vector2 left { get { return new Vector2(-1f, 0f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }
        public static Vector2 positiveInfinity { get { return new Vector2(float.PositiveInfinity, float.PositiveInfinity); } }
        public static Vector2 negativeInfinity { get { return new Vector2(float.NegativeInfinity, float.NegativeInfinity); } }
        #endregion

        // Read by the grid layout along an axis: 0 is x, 1 is y.
        public float this[int _index]
        {
            // Any index but 0 reads y here, and there is no setter; Unity's indexer can also set
            // components and throws IndexOutOfRangeException for indices other than 0 and 1.
            get { return _index == 0 ? x : y; }
        }

        public void Set(float _x, float _y) { x = _x; y = _y; }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public float sqrMagnitude { get { return x * x + y * y; } }

        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > kEpsilon ? this / m : zero;
            }
        }

        public void Normalize() { this = normalized; }

        public static float Dot(Vector2 _a, Vector2 _b) { return _a.x * _b.x + _a.y * _b.y; }
        public static float Distance(Vector2 _a, Vector2 _b) { return (_a - _b).magnitude; }
        public static Vector2 Scale(Vector2 _a, Vector2 _b) { return new Vector2(_a.x * _b.x, _a.y * _b.y); }
        public void Scale(Vector2 _scale) { x *= _scale.x; y *= _scale.y; }
        public static Vector2 Perpendicular(Vector2 _direction) { return new Vector2(-_direction.y, _direction.x); }

        public static float Angle(Vector2 _from, Vector2 _to)
        {
            float denominator = (float)Math.Sqrt(_from.sqrMagnitude * _to.sqrMagnitude);
            if (denominator < 1e-15f) return 0f;
            float cos = Mathf.Clamp(Dot(_from, _to) / denominator, -1f, 1f);
            return (float)Math.Acos(cos) * Mathf.Rad2Deg;
        }

        // Counter-clockwise positive.
        public static float SignedAngle(Vector2 _from, Vector2 _to)
        {
            float angle = Angle(_from, _to);
            return _from.x * _to.y - _from.y * _to.x < 0f ? -angle : angle;
        }

        public static Vector2 Lerp(Vector2 _a, Vector2 _b, float _t) { return LerpUnclamped(_a, _b, Mathf.Clamp01(_t)); }
        public static Vector2 LerpUnclamped(Vector2 _a, Vector2 _b, float _t) { return new Vector2(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t); }

        public static Vector2 MoveTowards(Vector2 _current, Vector2 _target, float _maxDistanceDelta)
        {
            Vector2 delta = _target - _current;
            float dist = delta.magnitude;
            if (dist <= _maxDistanceDelta || dist == 0f) return _target;
            return _current + delta / dist * _maxDistanceDelta;
        }

        public static Vector2 Min(Vector2 _a, Vector2 _b) { return new Vector2(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y)); }
        public static Vector2 Max(Vector2 _a, Vector2 _b) { return new Vector2(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y)); }

        public static Vector2 SmoothDamp(Vector2 _current, Vector2 _target, ref Vector2 _currentVelocity, float _smoothTime)
        {
            return SmoothDamp(_current, _target, ref _currentVelocity, _smoothTime, Mathf.Infinity, Time.deltaTime);
        }

        public static Vector2 SmoothDamp(Vector2 _current, Vector2 _target, ref Vector2 _currentVelocity, float _smoothTime, float _maxSpeed, float _deltaTime)
        {
            // Unity's own Vector2.SmoothDamp is a spring that carries _currentVelocity into the
            // next step; this one goes through Vector3.SmoothDamp, whose easing ignores the
            // incoming velocity. z is 0 throughout and is dropped on the way back.
            Vector3 velocity = _currentVelocity;
            Vector3 result = Vector3.SmoothDamp(_current, _target, ref velocity, _smoothTime, _maxSpeed, _deltaTime);
            _currentVelocity = velocity;
            return result;
        }

        #region Operators
        public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static Vector2 operator -(Vector2 _a) { return new Vector2(-_a.x, -_a.y); }
        public static Vector2 operator *(Vector2 _a, Vector2 _b) { return new Vector2(_a.x * _b.x, _a.y * _b.y); }
        public static Vector2 operator /(Vector2 _a, Vector2 _b) { return new Vector2(_a.x / _b.x, _a.y / _b.y); }
        public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator *(float _d, Vector2 _a) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }

        // Approximate equality, as in Unity.
        public static bool operator ==(Vector2 _a, Vector2 _b) { return (_a - _b).sqrMagnitude < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector2 _a, Vector2 _b) { return !(_a == _b); }
        #endregion

        public bool Equals(Vector2 _other) { return x.Equals(_other.x) && y.Equals(_other.y); }
        public override bool Equals(object _other) { return _other is Vector2 v && Equals(v); }
        public override int GetHashCode() { return HashCode.Combine(x, y); }

        public override string ToString() { return ToString("F2"); }

        public string ToString(string _format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(_format, c) + ", " + y.ToString(_format, c) + ")";
        }
    }
}
