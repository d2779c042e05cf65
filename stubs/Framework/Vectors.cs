// Stand-in for XNA 3.1 Vector2, Vector3 and Vector4 (Microsoft.Xna.Framework).
// Real math; the transforms hand on to System.Numerics. Only the members the game and engine use: no unit
// vectors other than Up, no Distance/Min/Max/Clamp/Reflect/Hermite/Barycentric, no ref/out overloads.
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>Two-component vector with public mutable fields.</summary>
    [Serializable]
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(); } }
        public static Vector2 One { get { return new Vector2(1f, 1f); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator /(Vector2 v, float s) { return new Vector2(v.X / s, v.Y / s); }
    }

    /// <summary>Three-component vector with public mutable fields (right-handed: Up is +Y).</summary>
    [Serializable]
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) { X = value; Y = value; Z = value; }

        public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }

        internal SN.Vector3 ToNumerics() { return new SN.Vector3(X, Y, Z); }
        internal static Vector3 From(SN.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }

        public static Vector3 Normalize(Vector3 v) { return v / v.Length(); }
        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float amount) { return a + (b - a) * amount; }
        public static Vector3 Transform(Vector3 v, Matrix m) { return From(SN.Vector3.Transform(v.ToNumerics(), m.ToNumerics())); }
        public static Vector3 TransformNormal(Vector3 v, Matrix m) { return From(SN.Vector3.TransformNormal(v.ToNumerics(), m.ToNumerics())); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator *(Vector3 v, float s) { return new Vector3(v.X * s, v.Y * s, v.Z * s); }
        public static Vector3 operator /(Vector3 v, float s) { return new Vector3(v.X / s, v.Y / s, v.Z / s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }
    }

    /// <summary>Four-component vector with public mutable fields (homogeneous points).</summary>
    [Serializable]
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Vector4(Vector3 xyz, float w) { X = xyz.X; Y = xyz.Y; Z = xyz.Z; W = w; }

        public static Vector4 Transform(Vector4 v, Matrix m)
        {
            SN.Vector4 r = SN.Vector4.Transform(new SN.Vector4(v.X, v.Y, v.Z, v.W), m.ToNumerics());
            return new Vector4(r.X, r.Y, r.Z, r.W);
        }

        public static Vector4 operator /(Vector4 v, float s) { return new Vector4(v.X / s, v.Y / s, v.Z / s, v.W / s); }
    }
}
