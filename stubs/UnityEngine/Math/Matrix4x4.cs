// Stand-in for Unity's Matrix4x4 (UnityEngine): a 4x4 float matrix (mRowColumn) for transforms and projection.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Matrix4x4 : IEquatable<Matrix4x4>
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public Matrix4x4(Vector4 _column0, Vector4 _column1, Vector4 _column2, Vector4 _column3)
        {
            m00 = _column0.x; m10 = _column0.y; m20 = _column0.z; m30 = _column0.w;
            m01 = _column1.x; m11 = _column1.y; m21 = _column1.z; m31 = _column1.w;
            m02 = _column2.x; m12 = _column2.y; m22 = _column2.z; m32 = _column2.w;
            m03 = _column3.x; m13 = _column3.y; m23 = _column3.z; m33 = _column3.w;
        }

        public static Matrix4x4 zero { get { return new Matrix4x4(); } }

        public static Matrix4x4 identity
        {
            get { return new Matrix4x4(new Vector4(1f, 0f, 0f, 0f), new Vector4(0f, 1f, 0f, 0f), new Vector4(0f, 0f, 1f, 0f), new Vector4(0f, 0f, 0f, 1f)); }
        }

        #region Element access
        // Elements in column-major order, as in Unity.
        public float this[int _index]
        {
            get
            {
                switch (_index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (_index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        public float this[int _row, int _column]
        {
            get { return this[_row + _column * 4]; }
            set { this[_row + _column * 4] = value; }
        }

        public Vector4 GetColumn(int _index) { return new Vector4(this[0, _index], this[1, _index], this[2, _index], this[3, _index]); }
        #endregion

        #region Building
        public static Matrix4x4 Scale(Vector3 _v)
        {
            Matrix4x4 m = identity;
            m.m00 = _v.x; m.m11 = _v.y; m.m22 = _v.z;
            return m;
        }

        public static Matrix4x4 Rotate(Quaternion _q)
        {
            // This stub normalises the quaternion first; Unity's Rotate uses the components as
            // given, so a non-unit quaternion yields a different matrix there.
            Quaternion q = _q.normalized;
            Matrix4x4 m = identity;
            m.m00 = 1f - 2f * (q.y * q.y + q.z * q.z); m.m01 = 2f * (q.x * q.y - q.z * q.w); m.m02 = 2f * (q.x * q.z + q.y * q.w);
            m.m10 = 2f * (q.x * q.y + q.z * q.w); m.m11 = 1f - 2f * (q.x * q.x + q.z * q.z); m.m12 = 2f * (q.y * q.z - q.x * q.w);
            m.m20 = 2f * (q.x * q.z - q.y * q.w); m.m21 = 2f * (q.y * q.z + q.x * q.w); m.m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
            return m;
        }

        // Scale, then rotate, then translate.
        public static Matrix4x4 TRS(Vector3 _pos, Quaternion _q, Vector3 _s)
        {
            Matrix4x4 m = Rotate(_q);
            m.m00 *= _s.x; m.m10 *= _s.x; m.m20 *= _s.x;
            m.m01 *= _s.y; m.m11 *= _s.y; m.m21 *= _s.y;
            m.m02 *= _s.z; m.m12 *= _s.z; m.m22 *= _s.z;
            m.m03 = _pos.x; m.m13 = _pos.y; m.m23 = _pos.z;
            return m;
        }

        // OpenGL-style projection (camera looks down -Z, depth to [-1, 1]); _fov is vertical, in degrees.
        public static Matrix4x4 Perspective(float _fov, float _aspect, float _zNear, float _zFar)
        {
            float f = 1f / (float)Math.Tan(_fov * Mathf.Deg2Rad * 0.5f);
            Matrix4x4 m = zero;
            m.m00 = f / _aspect;
            m.m11 = f;
            m.m22 = (_zFar + _zNear) / (_zNear - _zFar);
            m.m23 = 2f * _zFar * _zNear / (_zNear - _zFar);
            m.m32 = -1f;
            return m;
        }

        public static Matrix4x4 Ortho(float _left, float _right, float _bottom, float _top, float _zNear, float _zFar)
        {
            Matrix4x4 m = identity;
            m.m00 = 2f / (_right - _left);
            m.m11 = 2f / (_top - _bottom);
            m.m22 = -2f / (_zFar - _zNear);
            m.m03 = -(_right + _left) / (_right - _left);
            m.m13 = -(_top + _bottom) / (_top - _bottom);
            m.m23 = -(_zFar + _zNear) / (_zFar - _zNear);
            return m;
        }
        #endregion

        #region Derived matrices
        public Matrix4x4 inverse { get { return Inverse(this); } }

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives zero.
        public static Matrix4x4 Inverse(Matrix4x4 _m)
        {
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++) a[r, c] = _m[r, c];
                a[r, 4 + r] = 1.0;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++)
                {
                    if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                }
                if (Math.Abs(a[pivot, col]) < 1e-12) return zero;
                if (pivot != col)
                {
                    for (int c = 0; c < 8; c++) { double tmp = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = tmp; }
                }
                double div = a[col, col];
                for (int c = 0; c < 8; c++) a[col, c] /= div;
                for (int r = 0; r < 4; r++)
                {
                    if (r == col) continue;
                    double factor = a[r, col];
                    if (factor == 0.0) continue;
                    for (int c = 0; c < 8; c++) a[r, c] -= factor * a[col, c];
                }
            }
            Matrix4x4 inv = zero;
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++) inv[r, c] = (float)a[r, 4 + c];
            }
            return inv;
        }
        #endregion

        #region Transforming points
        public Vector3 MultiplyPoint3x4(Vector3 _p)
        {
            return new Vector3(
                m00 * _p.x + m01 * _p.y + m02 * _p.z + m03,
                m10 * _p.x + m11 * _p.y + m12 * _p.z + m13,
                m20 * _p.x + m21 * _p.y + m22 * _p.z + m23);
        }
        #endregion

        #region Operators
        public static Matrix4x4 operator *(Matrix4x4 _a, Matrix4x4 _b)
        {
            Matrix4x4 m = zero;
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                {
                    m[r, c] = _a[r, 0] * _b[0, c] + _a[r, 1] * _b[1, c] + _a[r, 2] * _b[2, c] + _a[r, 3] * _b[3, c];
                }
            }
            return m;
        }

        public static Vector4 operator *(Matrix4x4 _m, Vector4 _v)
        {
            return new Vector4(
                _m.m00 * _v.x + _m.m01 * _v.y + _m.m02 * _v.z + _m.m03 * _v.w,
                _m.m10 * _v.x + _m.m11 * _v.y + _m.m12 * _v.z + _m.m13 * _v.w,
                _m.m20 * _v.x + _m.m21 * _v.y + _m.m22 * _v.z + _m.m23 * _v.w,
                _m.m30 * _v.x + _m.m31 * _v.y + _m.m32 * _v.z + _m.m33 * _v.w);
        }

        public static bool operator ==(Matrix4x4 _a, Matrix4x4 _b)
        {
            // Every element is compared exactly, so matrices that differ only by float rounding
            // are unequal here, and a NaN element makes a matrix unequal even to itself; Unity
            // compares the four columns as Vector4s with a small tolerance instead.
            for (int i = 0; i < 16; i++)
            {
                if (_a[i] != _b[i]) return false;
            }
            return true;
        }

        public static bool operator !=(Matrix4x4 _a, Matrix4x4 _b) { return !(_a == _b); }
        #endregion

        public bool Equals(Matrix4x4 _other) { return this == _other; }
        public override bool Equals(object _other) { return _other is Matrix4x4 m && Equals(m); }
        public override int GetHashCode() { return HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3)); }

        public override string ToString()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            string s = "";
            for (int r = 0; r < 4; r++)
            {
                s += this[r, 0].ToString("F5", c) + "\t" + this[r, 1].ToString("F5", c) + "\t" + this[r, 2].ToString("F5", c) + "\t" + this[r, 3].ToString("F5", c) + "\n";
            }
            return s;
        }
    }
}
