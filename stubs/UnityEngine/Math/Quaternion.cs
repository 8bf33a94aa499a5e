// Stand-in for Unity's Quaternion (UnityEngine): unit quaternion rotations with Unity's conventions
// (Euler angles applied Z, then X, then Y; degrees).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public const float kEpsilon = 1e-6f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public void Set(float _x, float _y, float _z, float _w) { x = _x; y = _y; z = _z; w = _w; }

        #region Euler angles
        public static Quaternion Euler(float _x, float _y, float _z)
        {
            // Z first, then X, then Y (all about the fixed axes).
            return AngleAxis(_y, Vector3.up) * AngleAxis(_x, Vector3.right) * AngleAxis(_z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 _euler) { return Euler(_euler.x, _euler.y, _euler.z); }

        // Angles in [0, 360), read back from the rotation matrix of Y * X * Z.
        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = Normalize(this);
                float m01 = 2f * (q.x * q.y - q.z * q.w);
                float m02 = 2f * (q.x * q.z + q.y * q.w);
                float m10 = 2f * (q.x * q.y + q.z * q.w);
                float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
                float m12 = 2f * (q.y * q.z - q.x * q.w);
                float m20 = 2f * (q.x * q.z - q.y * q.w);
                float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
                float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
                float sx = Mathf.Clamp(-m12, -1f, 1f);
                float cx = (float)Math.Sqrt(m10 * m10 + m11 * m11);
                float ex, ey, ez;
                if (cx > 1e-5f)
                {
                    ex = (float)Math.Atan2(sx, cx);
                    ey = (float)Math.Atan2(m02, m22);
                    ez = (float)Math.Atan2(m10, m11);
                }
                else
                {
                    // Looking straight up or down: Y and Z turn about the same axis, put it all in Y.
                    ex = sx > 0f ? Mathf.PI * 0.5f : -Mathf.PI * 0.5f;
                    ey = (float)Math.Atan2(-m20, m00);
                    ez = 0f;
                }
                return new Vector3(Wrap360(ex * Mathf.Rad2Deg), Wrap360(ey * Mathf.Rad2Deg), Wrap360(ez * Mathf.Rad2Deg));
            }
            set { this = Euler(value); }
        }

        static float Wrap360(float _angle)
        {
            float a = _angle % 360f;
            if (a < 0f) a += 360f;
            if (a >= 360f - 1e-4f) a = 0f;
            return a;
        }
        #endregion

        #region Construction
        public static Quaternion AngleAxis(float _angle, Vector3 _axis)
        {
            Vector3 n = _axis.normalized;
            if (n.sqrMagnitude < Vector3.kEpsilon) return identity;
            float half = _angle * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 _forward) { return LookRotation(_forward, Vector3.up); }

        // Rotation whose forward (Z) is _forward and whose up (Y) leans toward _upwards.
        public static Quaternion LookRotation(Vector3 _forward, Vector3 _upwards)
        {
            Vector3 f = _forward.normalized;
            // A zero _forward gives identity here with no message; Unity also returns identity but
            // logs that the look rotation viewing vector is zero.
            if (f.sqrMagnitude < Vector3.kEpsilon) return identity;
            Vector3 r = Vector3.Cross(_upwards, f);
            if (r.sqrMagnitude < 1e-10f)
            {
                // Up parallel to forward: any right-angle axis will do.
                r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : Vector3.forward, f);
            }
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        // Quaternion of the rotation matrix whose columns are _right, _up, _forward.
        internal static Quaternion FromBasis(Vector3 _right, Vector3 _up, Vector3 _forward)
        {
            float m00 = _right.x, m01 = _up.x, m02 = _forward.x;
            float m10 = _right.y, m11 = _up.y, m12 = _forward.y;
            float m20 = _right.z, m21 = _up.z, m22 = _forward.z;
            float trace = m00 + m11 + m22;
            Quaternion q;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }
            else if (m00 > m11 && m00 > m22)
            {
                float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }
            else if (m11 > m22)
            {
                float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
                q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
            }
            return Normalize(q);
        }

        public void SetLookRotation(Vector3 _view) { this = LookRotation(_view); }
        public void SetLookRotation(Vector3 _view, Vector3 _up) { this = LookRotation(_view, _up); }

        // Shortest rotation that turns direction _from onto _to.
        public static Quaternion FromToRotation(Vector3 _from, Vector3 _to)
        {
            Vector3 a = _from.normalized;
            Vector3 b = _to.normalized;
            if (a.sqrMagnitude < Vector3.kEpsilon || b.sqrMagnitude < Vector3.kEpsilon) return identity;
            float d = Mathf.Clamp(Vector3.Dot(a, b), -1f, 1f);
            if (d < -0.999999f)
            {
                // Opposite: half a turn about any axis at right angles.
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(a, b);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }
        #endregion

        #region Operations
        public static float Dot(Quaternion _a, Quaternion _b) { return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w; }

        public static Quaternion Inverse(Quaternion _q)
        {
            float sqr = Dot(_q, _q);
            if (sqr < 1e-12f) return identity;
            return new Quaternion(-_q.x / sqr, -_q.y / sqr, -_q.z / sqr, _q.w / sqr);
        }

        public static Quaternion Normalize(Quaternion _q)
        {
            float m = (float)Math.Sqrt(Dot(_q, _q));
            if (m < Mathf.Epsilon) return identity;
            return new Quaternion(_q.x / m, _q.y / m, _q.z / m, _q.w / m);
        }

        public void Normalize() { this = Normalize(this); }
        public Quaternion normalized { get { return Normalize(this); } }

        // Angle in degrees between two rotations.
        public static float Angle(Quaternion _a, Quaternion _b)
        {
            float d = Math.Min(Math.Abs(Dot(_a, _b)), 1f);
            return d > 1f - kEpsilon ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion Slerp(Quaternion _a, Quaternion _b, float _t) { return SlerpUnclamped(_a, _b, Mathf.Clamp01(_t)); }

        public static Quaternion SlerpUnclamped(Quaternion _a, Quaternion _b, float _t)
        {
            float d = Dot(_a, _b);
            if (d < 0f)
            {
                // Take the short way round.
                _b = new Quaternion(-_b.x, -_b.y, -_b.z, -_b.w);
                d = -d;
            }
            float wa, wb;
            if (d > 0.9995f)
            {
                wa = 1f - _t;
                wb = _t;
            }
            else
            {
                double theta = Math.Acos(d);
                double sin = Math.Sin(theta);
                wa = (float)(Math.Sin((1.0 - _t) * theta) / sin);
                wb = (float)(Math.Sin(_t * theta) / sin);
            }
            return Normalize(new Quaternion(wa * _a.x + wb * _b.x, wa * _a.y + wb * _b.y, wa * _a.z + wb * _b.z, wa * _a.w + wb * _b.w));
        }

        public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t) { return LerpUnclamped(_a, _b, Mathf.Clamp01(_t)); }

        // Straight blend of the components, then normalized.
        public static Quaternion LerpUnclamped(Quaternion _a, Quaternion _b, float _t)
        {
            if (Dot(_a, _b) < 0f) _b = new Quaternion(-_b.x, -_b.y, -_b.z, -_b.w);
            float s = 1f - _t;
            return Normalize(new Quaternion(s * _a.x + _t * _b.x, s * _a.y + _t * _b.y, s * _a.z + _t * _b.z, s * _a.w + _t * _b.w));
        }
        #endregion

        #region Operators
        // _a * _b: rotate by _b, then by _a.
        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return new Quaternion(
                _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
                _a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
                _a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
                _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            // v + 2w(u x v) + 2 u x (u x v), u the vector part.
            float tx = 2f * (_q.y * _v.z - _q.z * _v.y);
            float ty = 2f * (_q.z * _v.x - _q.x * _v.z);
            float tz = 2f * (_q.x * _v.y - _q.y * _v.x);
            return new Vector3(
                _v.x + _q.w * tx + (_q.y * tz - _q.z * ty),
                _v.y + _q.w * ty + (_q.z * tx - _q.x * tz),
                _v.z + _q.w * tz + (_q.x * ty - _q.y * tx));
        }

        // Approximate equality, as in Unity: dot product within 1e-6 of 1.
        public static bool operator ==(Quaternion _a, Quaternion _b) { return Dot(_a, _b) > 1f - kEpsilon; }
        public static bool operator !=(Quaternion _a, Quaternion _b) { return !(_a == _b); }
        #endregion

        public bool Equals(Quaternion _other) { return x.Equals(_other.x) && y.Equals(_other.y) && z.Equals(_other.z) && w.Equals(_other.w); }
        public override bool Equals(object _other) { return _other is Quaternion q && Equals(q); }
        public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }

        public override string ToString() { return ToString("F5"); }

        public string ToString(string _format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "(" + x.ToString(_format, c) + ", " + y.ToString(_format, c) + ", " + z.ToString(_format, c) + ", " + w.ToString(_format, c) + ")";
        }
    }
}
