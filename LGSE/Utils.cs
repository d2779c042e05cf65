using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE
{
    /// <summary>
    /// Small math helpers shared by the game.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The screen position of a world point. The point is moved into the world matrix's local
        /// space, and Viewport.Project applies that matrix again, so any world matrix leaves the
        /// point where it is in the world.
        /// </summary>
        public static Vector3 Project(Vector3 point, Viewport viewport, Matrix projection, Matrix view, Matrix world)
        {
            Vector4 local = Vector4.Transform(new Vector4(point, 1), Matrix.Invert(world));
            return viewport.Project(new Vector3(local.X, local.Y, local.Z), projection, view, world);
        }
    }
}
