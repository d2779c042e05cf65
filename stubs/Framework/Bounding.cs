// Stand-in for XNA 3.1 BoundingBox and BoundingSphere (Microsoft.Xna.Framework). Real intersection tests and
// sphere transform; leaves out Contains, frustums, rays, planes, corners and merging.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Axis-aligned box between Min and Max.</summary>
    [Serializable]
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }

        public bool Intersects(BoundingSphere sphere)
        {
            float x = Math.Max(Min.X, Math.Min(sphere.Center.X, Max.X)) - sphere.Center.X;
            float y = Math.Max(Min.Y, Math.Min(sphere.Center.Y, Max.Y)) - sphere.Center.Y;
            float z = Math.Max(Min.Z, Math.Min(sphere.Center.Z, Max.Z)) - sphere.Center.Z;
            return x * x + y * y + z * z <= sphere.Radius * sphere.Radius;
        }
    }

    /// <summary>Sphere with a centre and a radius.</summary>
    [Serializable]
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        public bool Intersects(BoundingSphere sphere)
        {
            float reach = Radius + sphere.Radius;
            Vector3 d = Center - sphere.Center;
            return Vector3.Dot(d, d) <= reach * reach;
        }

        public bool Intersects(BoundingBox box) { return box.Intersects(this); }

        /// <summary>Moves the centre by the matrix and grows the radius by its largest axis scale.</summary>
        public BoundingSphere Transform(Matrix matrix)
        {
            float sx = matrix.M11 * matrix.M11 + matrix.M12 * matrix.M12 + matrix.M13 * matrix.M13;
            float sy = matrix.M21 * matrix.M21 + matrix.M22 * matrix.M22 + matrix.M23 * matrix.M23;
            float sz = matrix.M31 * matrix.M31 + matrix.M32 * matrix.M32 + matrix.M33 * matrix.M33;
            float scale = (float)Math.Sqrt(Math.Max(sx, Math.Max(sy, sz)));
            return new BoundingSphere(Vector3.Transform(Center, matrix), Radius * scale);
        }
    }
}
