// Stand-in for XNA 3.1 Matrix and Quaternion (Microsoft.Xna.Framework).
// Row vectors, right-handed, `a * b` applies a first: the same conventions as System.Numerics, which does
// the work. Only the members the game and engine use: no direction properties, orthographic, world, billboard,
// transpose or lerp builders, no quaternion algebra beyond Slerp, no ref/out overloads.
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>4x4 row-major transform with public mutable fields M11..M44.</summary>
    [Serializable]
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
            float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
        {
            M11 = m11; M12 = m12; M13 = m13; M14 = m14;
            M21 = m21; M22 = m22; M23 = m23; M24 = m24;
            M31 = m31; M32 = m32; M33 = m33; M34 = m34;
            M41 = m41; M42 = m42; M43 = m43; M44 = m44;
        }

        internal SN.Matrix4x4 ToNumerics()
        {
            return new SN.Matrix4x4(M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44);
        }

        internal static Matrix From(SN.Matrix4x4 m)
        {
            return new Matrix(m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44);
        }

        public static Matrix Identity { get { return From(SN.Matrix4x4.Identity); } }

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public static Matrix CreateRotationX(float radians) { return From(SN.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return From(SN.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return From(SN.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle) { return From(SN.Matrix4x4.CreateFromAxisAngle(axis.ToNumerics(), angle)); }
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return From(SN.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Matrix CreateFromQuaternion(Quaternion q) { return From(SN.Matrix4x4.CreateFromQuaternion(q.ToNumerics())); }
        public static Matrix CreateTranslation(Vector3 position) { return From(SN.Matrix4x4.CreateTranslation(position.ToNumerics())); }
        public static Matrix CreateTranslation(float x, float y, float z) { return From(SN.Matrix4x4.CreateTranslation(x, y, z)); }
        public static Matrix CreateScale(float scale) { return From(SN.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(SN.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(SN.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }

        public static Matrix Invert(Matrix matrix)
        {
            SN.Matrix4x4 result;
            // A singular matrix gives a matrix of all NaN here, because System.Numerics fills the
            // result with NaN when it cannot invert and the returned flag is ignored; XNA instead
            // divides by the zero determinant, giving infinities or NaN.
            SN.Matrix4x4.Invert(matrix.ToNumerics(), out result);
            return From(result);
        }
        public static Matrix Multiply(Matrix a, Matrix b) { return a * b; }

        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            SN.Vector3 s, t;
            SN.Quaternion r;
            bool ok = SN.Matrix4x4.Decompose(ToNumerics(), out s, out r, out t);
            scale = Vector3.From(s);
            rotation = Quaternion.From(r);
            translation = Vector3.From(t);
            return ok;
        }

        public static Matrix operator *(Matrix a, Matrix b) { return From(a.ToNumerics() * b.ToNumerics()); }
    }

    /// <summary>Rotation quaternion with public mutable fields X, Y, Z, W.</summary>
    [Serializable]
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        internal SN.Quaternion ToNumerics() { return new SN.Quaternion(X, Y, Z, W); }
        internal static Quaternion From(SN.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float amount) { return From(SN.Quaternion.Slerp(a.ToNumerics(), b.ToNumerics(), amount)); }
    }
}
