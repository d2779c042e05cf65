// Stand-in for XNA 3.1 Color (Microsoft.Xna.Framework.Graphics, where 3.1 keeps it): RGBA bytes and the 3.1
// constructors in use (byte (r,g,b[,a]) wins over float for int constants, as in 3.1). Leaves out PackedValue,
// the 4.0 int constructors and operator *, ToVector3/4, Lerp and the named colours nobody uses.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>32-bit colour, non-premultiplied RGBA bytes.</summary>
    [Serializable]
    public struct Color
    {
        private byte r, g, b, a;

        public Color(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }
        public Color(float r, float g, float b, float a) : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(MathHelper.Clamp(value, 0f, 1f) * 255f);
        }

        public byte R { get { return r; } }
        public byte G { get { return g; } }
        public byte B { get { return b; } }
        public byte A { get { return a; } }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0); } }

        public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }
        public override bool Equals(object obj) { return obj is Color && this == (Color)obj; }
        public override int GetHashCode() { return (a << 24) | (r << 16) | (g << 8) | b; }
        public override string ToString() { return "{R:" + r + " G:" + g + " B:" + b + " A:" + a + "}"; }
    }
}
