// Stand-in for Unity's Mathf (UnityEngine): float math helpers computed for real with System.Math.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float NegativeInfinity = float.NegativeInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;

        #region Basic functions
        public static float Sin(float _f) { return (float)Math.Sin(_f); }
        public static float Cos(float _f) { return (float)Math.Cos(_f); }
        public static float Tan(float _f) { return (float)Math.Tan(_f); }
        public static float Asin(float _f) { return (float)Math.Asin(_f); }
        public static float Acos(float _f) { return (float)Math.Acos(_f); }
        public static float Atan(float _f) { return (float)Math.Atan(_f); }
        public static float Atan2(float _y, float _x) { return (float)Math.Atan2(_y, _x); }
        public static float Sqrt(float _f) { return (float)Math.Sqrt(_f); }
        public static float Abs(float _f) { return Math.Abs(_f); }
        public static int Abs(int _value) { return Math.Abs(_value); }
        public static float Pow(float _f, float _p) { return (float)Math.Pow(_f, _p); }
        public static float Exp(float _power) { return (float)Math.Exp(_power); }
        public static float Log(float _f) { return (float)Math.Log(_f); }
        public static float Log(float _f, float _p) { return (float)Math.Log(_f, _p); }
        public static float Log10(float _f) { return (float)Math.Log10(_f); }
        public static float Floor(float _f) { return (float)Math.Floor(_f); }
        // Rounds half to even, as Unity does.
        public static float Round(float _f) { return (float)Math.Round(_f); }
        public static int CeilToInt(float _f) { return (int)Math.Ceiling(_f); }
        public static int FloorToInt(float _f) { return (int)Math.Floor(_f); }
        public static int RoundToInt(float _f) { return (int)Math.Round(_f); }
        public static float Sign(float _f) { return _f >= 0f ? 1f : -1f; }
        #endregion

        #region Min / Max
        public static float Min(float _a, float _b) { return _a < _b ? _a : _b; }
        public static int Min(int _a, int _b) { return _a < _b ? _a : _b; }
        public static float Max(float _a, float _b) { return _a > _b ? _a : _b; }
        public static int Max(int _a, int _b) { return _a > _b ? _a : _b; }

        public static float Min(params float[] _values)
        {
            if (_values.Length == 0) return 0f;
            float m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] < m) m = _values[i];
            return m;
        }

        public static int Min(params int[] _values)
        {
            if (_values.Length == 0) return 0;
            int m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] < m) m = _values[i];
            return m;
        }

        public static float Max(params float[] _values)
        {
            if (_values.Length == 0) return 0f;
            float m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] > m) m = _values[i];
            return m;
        }

        public static int Max(params int[] _values)
        {
            if (_values.Length == 0) return 0;
            int m = _values[0];
            for (int i = 1; i < _values.Length; i++) if (_values[i] > m) m = _values[i];
            return m;
        }
        #endregion

        #region Clamping and interpolation
        public static float Clamp(float _value, float _min, float _max)
        {
            if (_value < _min) return _min;
            if (_value > _max) return _max;
            return _value;
        }

        public static int Clamp(int _value, int _min, int _max)
        {
            if (_value < _min) return _min;
            if (_value > _max) return _max;
            return _value;
        }

        public static float Clamp01(float _value) { return Clamp(_value, 0f, 1f); }

        public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
        public static float LerpUnclamped(float _a, float _b, float _t) { return _a + (_b - _a) * _t; }

        public static float InverseLerp(float _a, float _b, float _value)
        {
            if (_a == _b) return 0f;
            return Clamp01((_value - _a) / (_b - _a));
        }

        // Interpolates along the shortest way around the circle.
        public static float LerpAngle(float _a, float _b, float _t)
        {
            return _a + DeltaAngle(_a, _b) * Clamp01(_t);
        }

        // Shortest signed difference from _current to _target in degrees, in [-180, 180].
        public static float DeltaAngle(float _current, float _target)
        {
            float delta = Repeat(_target - _current, 360f);
            if (delta > 180f) delta -= 360f;
            return delta;
        }

        public static float MoveTowards(float _current, float _target, float _maxDelta)
        {
            if (Math.Abs(_target - _current) <= _maxDelta) return _target;
            return _current + Sign(_target - _current) * _maxDelta;
        }

        public static float Repeat(float _t, float _length)
        {
            return Clamp(_t - Floor(_t / _length) * _length, 0f, _length);
        }

        public static float PingPong(float _t, float _length)
        {
            _t = Repeat(_t, _length * 2f);
            return _length - Math.Abs(_t - _length);
        }

        // Equal but for float rounding: the gap is tiny next to the values (or next to 1 for small ones).
        public static bool Approximately(float _a, float _b)
        {
            // Near zero this tolerance never drops below 1e-5, unlike Unity, which allows a gap of
            // about 1e-6 times the larger magnitude but no less than eight float epsilons; so
            // Approximately(0f, 0.000005f) is true here and false in Unity.
            return Math.Abs(_a - _b) <= 1e-5f * Math.Max(1f, Math.Abs(_a) + Math.Abs(_b));
        }
        #endregion

        #region SmoothDamp
        public static float SmoothDamp(float _current, float _target, ref float _currentVelocity, float _smoothTime)
        {
            return SmoothDamp(_current, _target, ref _currentVelocity, _smoothTime, Infinity, Time.deltaTime);
        }

        // Eases _current toward _target: each step closes a share of the gap that grows with
        // _deltaTime / _smoothTime (about 95% of it within _smoothTime), no faster than _maxSpeed;
        // _currentVelocity gets the speed of the step taken.
        public static float SmoothDamp(float _current, float _target, ref float _currentVelocity, float _smoothTime, float _maxSpeed, float _deltaTime)
        {
            if (_deltaTime <= 0f) return _current;
            // The incoming _currentVelocity is ignored here and only written, so motion does not
            // carry over between calls; Unity's SmoothDamp is a damped spring that reads back the
            // velocity it stored last time, so frame-by-frame results differ from Unity's.
            float share = _smoothTime > 0f ? 1f - (float)Math.Exp(-3f * _deltaTime / _smoothTime) : 1f;
            float maxStep = _maxSpeed * _deltaTime;
            float step = Clamp((_target - _current) * share, -maxStep, maxStep);
            _currentVelocity = step / _deltaTime;
            return _current + step;
        }
        #endregion
    }
}
