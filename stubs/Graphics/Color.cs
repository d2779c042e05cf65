// Stand-in for XNA 3.1 Color (Microsoft.Xna.Framework.Graphics, where 3.1 keeps it): RGBA bytes, the 3.1
// Color(byte r, byte g, byte b, byte a) constructor (int constants 0..255 bind to it, as in 3.1) and the named
// colours in use. Leaves out the other constructors, PackedValue, equality, ToVector3/4, Lerp, the 4.0 int
// constructors and operator *.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>32-bit colour, non-premultiplied RGBA bytes.</summary>
    [Serializable]
    public struct Color
    {
        private byte r, g, b, a;

        public Color(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public byte R { get { return r; } }
        public byte G { get { return g; } }
        public byte B { get { return b; } }
        public byte A { get { return a; } }

        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
    }
}
