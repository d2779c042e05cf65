// Stand-in for XNA 3.1 Color (Microsoft.Xna.Framework.Graphics, where 3.1 keeps it): RGBA bytes, the 3.1
// constructors, conversions and Lerp. Leaves out PackedValue, the 4.0 int constructors and operator *, and
// most of the 140 named colours (only the ones in use are here).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>32-bit colour, non-premultiplied RGBA bytes.</summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private byte r, g, b, a;

        public Color(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(float r, float g, float b, float a) : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(Vector3 vector) : this(vector.X, vector.Y, vector.Z, 1f) { }
        public Color(Vector4 vector) : this(vector.X, vector.Y, vector.Z, vector.W) { }
        public Color(Color rgb, byte a) : this(rgb.r, rgb.g, rgb.b, a) { }
        public Color(Color rgb, float a) : this(rgb.r, rgb.g, rgb.b, ToByte(a)) { }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        public byte R { get { return r; } set { r = value; } }
        public byte G { get { return g; } set { g = value; } }
        public byte B { get { return b; } set { b = value; } }
        public byte A { get { return a; } set { a = value; } }

        public Vector3 ToVector3() { return new Vector3(r / 255f, g / 255f, b / 255f); }
        public Vector4 ToVector4() { return new Vector4(r / 255f, g / 255f, b / 255f, a / 255f); }

        public static Color Lerp(Color value1, Color value2, float amount)
        {
            return new Color(Vector4.Lerp(value1.ToVector4(), value2.ToVector4(), amount));
        }

        public static Color TransparentBlack { get { return new Color(0, 0, 0, 0); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color CornflowerBlue { get { return new Color(100, 149, 237); } }

        public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public bool Equals(Color other) { return this == other; }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return (a << 24) | (r << 16) | (g << 8) | b; }
        public override string ToString() { return "{R:" + r + " G:" + g + " B:" + b + " A:" + a + "}"; }
    }
}
