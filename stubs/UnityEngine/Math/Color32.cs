// Stand-in for Unity's Color32 (UnityEngine): an RGBA colour of bytes, convertible to and from Color.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Color32 : IEquatable<Color32>
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte _r, byte _g, byte _b, byte _a) { r = _r; g = _g; b = _b; a = _a; }

        static byte ToByte(float _f) { return (byte)Math.Round(Mathf.Clamp01(_f) * 255f); }

        public static implicit operator Color32(Color _c) { return new Color32(ToByte(_c.r), ToByte(_c.g), ToByte(_c.b), ToByte(_c.a)); }
        public static implicit operator Color(Color32 _c) { return new Color(_c.r / 255f, _c.g / 255f, _c.b / 255f, _c.a / 255f); }

        public static Color32 Lerp(Color32 _a, Color32 _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Color32((byte)(_a.r + (_b.r - _a.r) * _t), (byte)(_a.g + (_b.g - _a.g) * _t), (byte)(_a.b + (_b.b - _a.b) * _t), (byte)(_a.a + (_b.a - _a.a) * _t));
        }

        public bool Equals(Color32 _other) { return r == _other.r && g == _other.g && b == _other.b && a == _other.a; }
        public override bool Equals(object _other) { return _other is Color32 c && Equals(c); }
        public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }
}
