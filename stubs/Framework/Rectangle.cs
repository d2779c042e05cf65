// Stand-in for XNA 3.1 Rectangle and Point (Microsoft.Xna.Framework). Leaves out Inflate, Union and the
// ref/out overloads.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Integer point.</summary>
    [Serializable]
    public struct Point : IEquatable<Point>
    {
        public int X;
        public int Y;

        public Point(int x, int y) { X = x; Y = y; }

        public static Point Zero { get { return new Point(); } }

        public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Point a, Point b) { return !(a == b); }
        public bool Equals(Point other) { return this == other; }
        public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }
        public override int GetHashCode() { return X ^ (Y * 397); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    /// <summary>Integer rectangle (X, Y is the top-left corner).</summary>
    [Serializable]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public static Rectangle Empty { get { return new Rectangle(); } }
        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }
        public Point Location { get { return new Point(X, Y); } }
        public Point Center { get { return new Point(X + Width / 2, Y + Height / 2); } }

        public bool Contains(int x, int y) { return x >= X && x < Right && y >= Y && y < Bottom; }
        public bool Contains(Point point) { return Contains(point.X, point.Y); }
        public bool Intersects(Rectangle other)
        {
            return other.X < Right && X < other.Right && other.Y < Bottom && Y < other.Bottom;
        }
        public void Offset(int offsetX, int offsetY) { X += offsetX; Y += offsetY; }

        public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
        public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }
        public bool Equals(Rectangle other) { return this == other; }
        public override bool Equals(object obj) { return obj is Rectangle && this == (Rectangle)obj; }
        public override int GetHashCode() { return X ^ (Y * 397) ^ (Width * 7919) ^ (Height * 31); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Width:" + Width + " Height:" + Height + "}"; }
    }
}
