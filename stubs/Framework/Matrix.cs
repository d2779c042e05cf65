// Stand-in for XNA 3.1 Matrix and Quaternion (Microsoft.Xna.Framework).
// Row vectors, right-handed, `a * b` applies a first: the same conventions as System.Numerics, which does
// the work. Leaves out billboards, shadows, reflections, ref/out overloads and the rarer operators.
using System;
using SN = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>4x4 row-major transform with public mutable fields M11..M44.</summary>
    [Serializable]
    public struct Matrix : IEquatable<Matrix>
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
        public Vector3 Right { get { return new Vector3(M11, M12, M13); } }
        public Vector3 Left { get { return -Right; } }
        public Vector3 Up { get { return new Vector3(M21, M22, M23); } }
        public Vector3 Down { get { return -Up; } }
        public Vector3 Backward { get { return new Vector3(M31, M32, M33); } }
        public Vector3 Forward { get { return -Backward; } }

        public static Matrix CreateRotationX(float radians) { return From(SN.Matrix4x4.CreateRotationX(radians)); }
        public static Matrix CreateRotationY(float radians) { return From(SN.Matrix4x4.CreateRotationY(radians)); }
        public static Matrix CreateRotationZ(float radians) { return From(SN.Matrix4x4.CreateRotationZ(radians)); }
        public static Matrix CreateFromAxisAngle(Vector3 axis, float angle) { return From(SN.Matrix4x4.CreateFromAxisAngle(axis.ToNumerics(), angle)); }
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return From(SN.Matrix4x4.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Matrix CreateFromQuaternion(Quaternion q) { return From(SN.Matrix4x4.CreateFromQuaternion(q.ToNumerics())); }
        public static Matrix CreateTranslation(Vector3 position) { return From(SN.Matrix4x4.CreateTranslation(position.ToNumerics())); }
        public static Matrix CreateTranslation(float x, float y, float z) { return From(SN.Matrix4x4.CreateTranslation(x, y, z)); }
        public static Matrix CreateScale(float scale) { return From(SN.Matrix4x4.CreateScale(scale)); }
        public static Matrix CreateScale(float x, float y, float z) { return From(SN.Matrix4x4.CreateScale(x, y, z)); }
        public static Matrix CreateScale(Vector3 scales) { return From(SN.Matrix4x4.CreateScale(scales.ToNumerics())); }
        public static Matrix CreateWorld(Vector3 position, Vector3 forward, Vector3 up) { return From(SN.Matrix4x4.CreateWorld(position.ToNumerics(), forward.ToNumerics(), up.ToNumerics())); }
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            return From(SN.Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
        }
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
        {
            return From(SN.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        }
        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
        {
            return From(SN.Matrix4x4.CreateOrthographic(width, height, zNearPlane, zFarPlane));
        }
        public static Matrix CreateOrthographicOffCenter(float left, float right, float bottom, float top, float zNearPlane, float zFarPlane)
        {
            return From(SN.Matrix4x4.CreateOrthographicOffCenter(left, right, bottom, top, zNearPlane, zFarPlane));
        }

        public static Matrix Invert(Matrix matrix)
        {
            SN.Matrix4x4 result;
            SN.Matrix4x4.Invert(matrix.ToNumerics(), out result);
            return From(result);
        }
        public static Matrix Transpose(Matrix matrix) { return From(SN.Matrix4x4.Transpose(matrix.ToNumerics())); }
        public static Matrix Multiply(Matrix a, Matrix b) { return a * b; }
        public static Matrix Lerp(Matrix a, Matrix b, float amount) { return From(SN.Matrix4x4.Lerp(a.ToNumerics(), b.ToNumerics(), amount)); }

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
        public static Matrix operator *(Matrix m, float s) { return From(m.ToNumerics() * s); }
        public static Matrix operator +(Matrix a, Matrix b) { return From(a.ToNumerics() + b.ToNumerics()); }
        public static Matrix operator -(Matrix a, Matrix b) { return From(a.ToNumerics() - b.ToNumerics()); }
        public static bool operator ==(Matrix a, Matrix b) { return a.ToNumerics() == b.ToNumerics(); }
        public static bool operator !=(Matrix a, Matrix b) { return !(a == b); }

        public bool Equals(Matrix other) { return this == other; }
        public override bool Equals(object obj) { return obj is Matrix && this == (Matrix)obj; }
        public override int GetHashCode() { return ToNumerics().GetHashCode(); }
        public override string ToString() { return ToNumerics().ToString(); }
    }

    /// <summary>Rotation quaternion with public mutable fields X, Y, Z, W.</summary>
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public Quaternion(Vector3 vectorPart, float scalarPart) { X = vectorPart.X; Y = vectorPart.Y; Z = vectorPart.Z; W = scalarPart; }

        internal SN.Quaternion ToNumerics() { return new SN.Quaternion(X, Y, Z, W); }
        internal static Quaternion From(SN.Quaternion q) { return new Quaternion(q.X, q.Y, q.Z, q.W); }

        public static Quaternion Identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public float Length() { return ToNumerics().Length(); }
        public void Normalize() { this = Normalize(this); }

        public static Quaternion Normalize(Quaternion q) { return From(SN.Quaternion.Normalize(q.ToNumerics())); }
        public static Quaternion Inverse(Quaternion q) { return From(SN.Quaternion.Inverse(q.ToNumerics())); }
        public static float Dot(Quaternion a, Quaternion b) { return SN.Quaternion.Dot(a.ToNumerics(), b.ToNumerics()); }
        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) { return From(SN.Quaternion.CreateFromAxisAngle(axis.ToNumerics(), angle)); }
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll) { return From(SN.Quaternion.CreateFromYawPitchRoll(yaw, pitch, roll)); }
        public static Quaternion CreateFromRotationMatrix(Matrix matrix) { return From(SN.Quaternion.CreateFromRotationMatrix(matrix.ToNumerics())); }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float amount) { return From(SN.Quaternion.Slerp(a.ToNumerics(), b.ToNumerics(), amount)); }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float amount) { return From(SN.Quaternion.Lerp(a.ToNumerics(), b.ToNumerics(), amount)); }
        public static Quaternion Concatenate(Quaternion first, Quaternion second) { return From(SN.Quaternion.Concatenate(first.ToNumerics(), second.ToNumerics())); }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.ToNumerics() * b.ToNumerics()); }
        public static bool operator ==(Quaternion a, Quaternion b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z && a.W == b.W; }
        public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

        public bool Equals(Quaternion other) { return this == other; }
        public override bool Equals(object obj) { return obj is Quaternion && this == (Quaternion)obj; }
        public override int GetHashCode() { return ToNumerics().GetHashCode(); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + " W:" + W + "}"; }
    }
}
