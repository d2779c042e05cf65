// Stand-in for Kensei.Dev debug drawing: only Shape.Sphere, which draws nothing here.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kensei.Dev
{
    /// <summary>Debug shapes (not drawn in the stand-in).</summary>
    public static class Shape
    {
        public static void Sphere(Vector3 center, float radius, Color color, bool persistent)
        {
        }
    }
}
