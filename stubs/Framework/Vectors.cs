// Stand-in for XNA 3.1 Vector2, Vector3 and Vector4 (Microsoft.Xna.Framework).
// Real math; the transforms hand on to System.Numerics. Leaves out Catmull-Rom, Hermite, Barycentric,
// Reflect, Clamp, the ref/out overloads and array transforms.
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>Two-component vector with public mutable fields.</summary>
    [Serializable]
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X;
        public float Y;

        public Vector2(float x, float y) { X = x; Y = y; }
        public Vector2(float value) { X = value; Y = value; }

        public static Vector2 Zero { get { return new Vector2(); } }
        public static Vector2 One { get { return new Vector2(1f); } }
        public static Vector2 UnitX { get { return new Vector2(1f, 0f); } }
        public static Vector2 UnitY { get { return new Vector2(0f, 1f); } }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
        public float LengthSquared() { return X * X + Y * Y; }
        public void Normalize() { this = Normalize(this); }

        public static Vector2 Normalize(Vector2 v) { return v / v.Length(); }
        public static float Dot(Vector2 a, Vector2 b) { return a.X * b.X + a.Y * b.Y; }
        public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length(); }
        public static float DistanceSquared(Vector2 a, Vector2 b) { return (a - b).LengthSquared(); }
        public static Vector2 Lerp(Vector2 a, Vector2 b, float amount) { return a + (b - a) * amount; }
        public static Vector2 Min(Vector2 a, Vector2 b) { return new Vector2(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y)); }
        public static Vector2 Max(Vector2 a, Vector2 b) { return new Vector2(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y)); }
        public static Vector2 Transform(Vector2 v, Matrix m)
        {
            SN.Vector2 r = SN.Vector2.Transform(new SN.Vector2(v.X, v.Y), m.ToNumerics());
            return new Vector2(r.X, r.Y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator -(Vector2 v) { return new Vector2(-v.X, -v.Y); }
        public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
        public static Vector2 operator *(Vector2 v, float s) { return new Vector2(v.X * s, v.Y * s); }
        public static Vector2 operator *(float s, Vector2 v) { return new Vector2(v.X * s, v.Y * s); }
        public static Vector2 operator /(Vector2 a, Vector2 b) { return new Vector2(a.X / b.X, a.Y / b.Y); }
        public static Vector2 operator /(Vector2 v, float s) { return new Vector2(v.X / s, v.Y / s); }
        public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public bool Equals(Vector2 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector2 && this == (Vector2)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    /// <summary>Three-component vector with public mutable fields (right-handed: Forward is -Z).</summary>
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) { X = value; Y = value; Z = value; }
        public Vector3(Vector2 xy, float z) { X = xy.X; Y = xy.Y; Z = z; }

        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 One { get { return new Vector3(1f); } }
        public static Vector3 UnitX { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 UnitY { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 UnitZ { get { return new Vector3(0f, 0f, 1f); } }
        public static Vector3 Up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 Down { get { return new Vector3(0f, -1f, 0f); } }
        public static Vector3 Right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 Left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 Forward { get { return new Vector3(0f, 0f, -1f); } }
        public static Vector3 Backward { get { return new Vector3(0f, 0f, 1f); } }

        internal SN.Vector3 ToNumerics() { return new SN.Vector3(X, Y, Z); }
        internal static Vector3 From(SN.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

        public float Length() { return (float)Math.Sqrt(LengthSquared()); }
        public float LengthSquared() { return X * X + Y * Y + Z * Z; }
        public void Normalize() { this = Normalize(this); }

        public static Vector3 Normalize(Vector3 v) { return v / v.Length(); }
        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).Length(); }
        public static float DistanceSquared(Vector3 a, Vector3 b) { return (a - b).LengthSquared(); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float amount) { return a + (b - a) * amount; }
        public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Min(a.Z, b.Z)); }
        public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y), Math.Max(a.Z, b.Z)); }
        public static Vector3 Transform(Vector3 v, Matrix m) { return From(SN.Vector3.Transform(v.ToNumerics(), m.ToNumerics())); }
        public static Vector3 Transform(Vector3 v, Quaternion q) { return From(SN.Vector3.Transform(v.ToNumerics(), q.ToNumerics())); }
        public static Vector3 TransformNormal(Vector3 v, Matrix m) { return From(SN.Vector3.TransformNormal(v.ToNumerics(), m.ToNumerics())); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 v) { return new Vector3(-v.X, -v.Y, -v.Z); }
        public static Vector3 operator *(Vector3 a, Vector3 b) { return new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z); }
        public static Vector3 operator *(Vector3 v, float s) { return new Vector3(v.X * s, v.Y * s, v.Z * s); }
        public static Vector3 operator *(float s, Vector3 v) { return new Vector3(v.X * s, v.Y * s, v.Z * s); }
        public static Vector3 operator /(Vector3 a, Vector3 b) { return new Vector3(a.X / b.X, a.Y / b.Y, a.Z / b.Z); }
        public static Vector3 operator /(Vector3 v, float s) { return new Vector3(v.X / s, v.Y / s, v.Z / s); }
        public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public bool Equals(Vector3 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector3 && this == (Vector3)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
    }

    /// <summary>Four-component vector with public mutable fields.</summary>
    [Serializable]
    public struct Vector4 : IEquatable<Vector4>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Vector4(Vector3 xyz, float w) { X = xyz.X; Y = xyz.Y; Z = xyz.Z; W = w; }
        public Vector4(Vector2 xy, float z, float w) { X = xy.X; Y = xy.Y; Z = z; W = w; }

        public static Vector4 Zero { get { return new Vector4(); } }
        public static Vector4 One { get { return new Vector4(1f, 1f, 1f, 1f); } }

        public static Vector4 Lerp(Vector4 a, Vector4 b, float amount) { return a + (b - a) * amount; }
        public static Vector4 Transform(Vector4 v, Matrix m)
        {
            SN.Vector4 r = SN.Vector4.Transform(new SN.Vector4(v.X, v.Y, v.Z, v.W), m.ToNumerics());
            return new Vector4(r.X, r.Y, r.Z, r.W);
        }

        public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W); }
        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }
        public static Vector4 operator *(Vector4 a, Vector4 b) { return new Vector4(a.X * b.X, a.Y * b.Y, a.Z * b.Z, a.W * b.W); }
        public static Vector4 operator *(Vector4 v, float s) { return new Vector4(v.X * s, v.Y * s, v.Z * s, v.W * s); }
        public static Vector4 operator *(float s, Vector4 v) { return v * s; }
        public static Vector4 operator /(Vector4 v, float s) { return new Vector4(v.X / s, v.Y / s, v.Z / s, v.W / s); }
        public static bool operator ==(Vector4 a, Vector4 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

        public bool Equals(Vector4 other) { return this == other; }
        public override bool Equals(object obj) { return obj is Vector4 && this == (Vector4)obj; }
        public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919) ^ (W.GetHashCode() * 31); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + " W:" + W + "}"; }
    }
}
