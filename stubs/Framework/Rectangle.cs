// Stand-in for XNA 3.1 Rectangle (Microsoft.Xna.Framework). Only the fields the game and engine use: leaves out
// Point, the edges, Contains, Intersects, Offset, Inflate, Union and equality.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Integer rectangle (X, Y is the top-left corner).</summary>
    [Serializable]
    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }
}
