// Stand-in for Unity's Vector3 (UnityEngine): a 3D float vector with real vector math.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public const float kEpsilon = 1e-5f;
        public const float kEpsilonNormalSqrt = 1e-15f;

        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }
        public Vector3(float _x, float _y) { x = _x; y = _y; z = 0f; }

        #region Constants
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
        public static Vector3 positiveInfinity { get { return new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity); } }
        public static Vector3 negativeInfinity { get { return new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity); } }
        #endregion

        public void Set(float _x, float _y, float _z) { x = _x; y = _y; z = _z; }

        #region Length and direction
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public Vector3 normalized { get { return Normalize(this); } }

        public static float Magnitude(Vector3 _v) { return _v.magnitude; }
        public static float SqrMagnitude(Vector3 _v) { return _v.sqrMagnitude; }

        public static Vector3 Normalize(Vector3 _v)
        {
            float m = _v.magnitude;
            return m > kEpsilon ? _v / m : zero;
        }

        public void Normalize() { this = Normalize(this); }
        #endregion

        #region Products and angles
        public static float Dot(Vector3 _a, Vector3 _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z; }

        public static Vector3 Cross(Vector3 _a, Vector3 _b)
        {
            return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
        }

        public static Vector3 Scale(Vector3 _a, Vector3 _b) { return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z); }
        public void Scale(Vector3 _scale) { x *= _scale.x; y *= _scale.y; z *= _scale.z; }

        public static float Distance(Vector3 _a, Vector3 _b) { return (_a - _b).magnitude; }

        // Unsigned angle in degrees between two directions.
        public static float Angle(Vector3 _from, Vector3 _to)
        {
            float denominator = (float)Math.Sqrt(_from.sqrMagnitude * _to.sqrMagnitude);
            if (denominator < kEpsilonNormalSqrt) return 0f;
            float cos = Mathf.Clamp(Dot(_from, _to) / denominator, -1f, 1f);
            return (float)Math.Acos(cos) * Mathf.Rad2Deg;
        }

        // Angle in degrees, signed by the side of _axis the turn goes.
        public static float SignedAngle(Vector3 _from, Vector3 _to, Vector3 _axis)
        {
            float angle = Angle(_from, _to);
            return Dot(_axis, Cross(_from, _to)) < 0f ? -angle : angle;
        }
        #endregion

        #region Interpolation
        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t) { return LerpUnclamped(_a, _b, Mathf.Clamp01(_t)); }

        public static Vector3 LerpUnclamped(Vector3 _a, Vector3 _b, float _t)
        {
            return new Vector3(_a.x + (_b.x - _a.x) * _t, _a.y + (_b.y - _a.y) * _t, _a.z + (_b.z - _a.z) * _t);
        }

        public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDistanceDelta)
        {
            Vector3 delta = _target - _current;
            float dist = delta.magnitude;
            if (dist <= _maxDistanceDelta || dist == 0f) return _target;
            return _current + delta / dist * _maxDistanceDelta;
        }

        public static Vector3 ClampMagnitude(Vector3 _vector, float _maxLength)
        {
            float sqr = _vector.sqrMagnitude;
            if (sqr > _maxLength * _maxLength) return _vector / (float)Math.Sqrt(sqr) * _maxLength;
            return _vector;
        }

        public static Vector3 Min(Vector3 _a, Vector3 _b) { return new Vector3(Math.Min(_a.x, _b.x), Math.Min(_a.y, _b.y), Math.Min(_a.z, _b.z)); }
        public static Vector3 Max(Vector3 _a, Vector3 _b) { return new Vector3(Math.Max(_a.x, _b.x), Math.Max(_a.y, _b.y), Math.Max(_a.z, _b.z)); }

        public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _currentVelocity, float _smoothTime)
        {
            return SmoothDamp(_current, _target, ref _currentVelocity, _smoothTime, Mathf.Infinity, Time.deltaTime);
        }

        // Eases _current toward _target as Mathf.SmoothDamp does, on the whole vector: each step
        // closes a share of the gap (about 95% of it within _smoothTime), no longer than _maxSpeed
        // allows; _currentVelocity gets the speed of the step taken.
        public static Vector3 SmoothDamp(Vector3 _current, Vector3 _target, ref Vector3 _currentVelocity, float _smoothTime, float _maxSpeed, float _deltaTime)
        {
            if (_deltaTime <= 0f) return _current;
            // Unity's SmoothDamp runs a critically damped spring that feeds the incoming
            // _currentVelocity back in; here the incoming value is only overwritten, never read,
            // so nothing carries over between calls. Example: with _smoothTime 1 and _deltaTime
            // 0.1, share is 1 - e^-0.3 ≈ 0.26, so a gap of 10 closes by about 2.6 and
            // _currentVelocity becomes about 26.
            float share = _smoothTime > 0f ? 1f - (float)Math.Exp(-3f * _deltaTime / _smoothTime) : 1f;
            // The cap here applies to one step, _maxSpeed * _deltaTime; Unity instead caps the
            // remaining distance it works on at _maxSpeed * _smoothTime.
            Vector3 step = ClampMagnitude((_target - _current) * share, _maxSpeed * _deltaTime);
            _currentVelocity = step / _deltaTime;
            return _current + step;
        }
        #endregion

        #region Operators
        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
        public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator *(float _d, Vector3 _a) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }

        // Approximate equality, as in Unity: the difference is shorter than 1e-5.
        public static bool operator ==(Vector3 _a, Vector3 _b) { return (_a - _b).sqrMagnitude < kEpsilon * kEpsilon; }
        public static bool operator !=(Vector3 _a, Vector3 _b) { return !(_a == _b); }

        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
        public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0f); }
        #endregion

        public bool Equals(Vector3 _other) { return x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z); }
        public override bool Equals(object _other) { return _other is Vector3 v && Equals(v); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }

        public override string ToString() { return ToString("F2"); }

        public string ToString(string _format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(_format, c) + ", " + y.ToString(_format, c) + ", " + z.ToString(_format, c) + ")";
        }
    }
}
