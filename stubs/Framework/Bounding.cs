// Stand-in for XNA 3.1 BoundingBox, BoundingSphere and ContainmentType (Microsoft.Xna.Framework).
// Real tests for boxes, spheres and points; leaves out frustums, rays, planes, corners and merging.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>How one volume holds another.</summary>
    public enum ContainmentType
    {
        Disjoint,
        Contains,
        Intersects
    }

    /// <summary>Axis-aligned box between Min and Max.</summary>
    [Serializable]
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }

        public bool Intersects(BoundingBox box)
        {
            return Min.X <= box.Max.X && Max.X >= box.Min.X && Min.Y <= box.Max.Y && Max.Y >= box.Min.Y
                && Min.Z <= box.Max.Z && Max.Z >= box.Min.Z;
        }

        public bool Intersects(BoundingSphere sphere)
        {
            Vector3 closest = Vector3.Min(Vector3.Max(sphere.Center, Min), Max);
            return Vector3.DistanceSquared(closest, sphere.Center) <= sphere.Radius * sphere.Radius;
        }

        public ContainmentType Contains(Vector3 point)
        {
            bool inside = point.X >= Min.X && point.X <= Max.X && point.Y >= Min.Y && point.Y <= Max.Y
                && point.Z >= Min.Z && point.Z <= Max.Z;
            return inside ? ContainmentType.Contains : ContainmentType.Disjoint;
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
            return Vector3.DistanceSquared(Center, sphere.Center) <= reach * reach;
        }

        public bool Intersects(BoundingBox box) { return box.Intersects(this); }

        public ContainmentType Contains(Vector3 point)
        {
            return Vector3.DistanceSquared(Center, point) <= Radius * Radius ? ContainmentType.Contains : ContainmentType.Disjoint;
        }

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
