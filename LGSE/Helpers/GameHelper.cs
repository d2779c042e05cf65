using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Helpers
{
    /// <summary>
    /// Game-wide helpers: the controlling player, the storage device manager, a shared random
    /// number generator, and small math, render-state and gamer-profile shortcuts.
    /// </summary>
    public static class GameHelper
    {
        /// <summary>
        /// The player who pressed Start on the start screen, or null while nobody controls the game.
        /// </summary>
        public static PlayerIndex? ControllingPlayer { get; set; }

        /// <summary>
        /// The manager that holds the storage device chosen by the controlling player.
        /// </summary>
        public static StorageDeviceManager StorageDeviceManager { get; set; }

        /// <summary>
        /// One generator shared by the whole game, so values drawn in the same frame differ.
        /// </summary>
        public static readonly System.Random Random = new System.Random();

        /// <summary>
        /// A uniformly distributed value from min up to max.
        /// </summary>
        public static float RandomNumberBetween(float min, float max)
        {
            return min + (float)Random.NextDouble() * (max - min);
        }

        /// <summary>
        /// The direction from a to b in degrees, measured from the positive X axis toward the
        /// positive Y axis. For points taken as (X, Z) in the world, a yaw of minus this angle
        /// turns a model's positive X axis toward b, which is how Meerkat uses it.
        /// </summary>
        public static float AngleBetweenTwoPoints(Vector2 a, Vector2 b)
        {
            return MathHelper.ToDegrees((float)Math.Atan2(b.Y - a.Y, b.X - a.X));
        }

        /// <summary>
        /// Restores the render state that 3D models need after SpriteBatch drawing: depth
        /// buffering on, alpha blending and alpha testing off.
        /// </summary>
        public static void Enable3DDrawing(GraphicsDevice graphicsDevice)
        {
            graphicsDevice.RenderState.DepthBufferEnable = true;
            graphicsDevice.RenderState.AlphaBlendEnable = false;
            graphicsDevice.RenderState.AlphaTestEnable = false;
        }

        /// <summary>
        /// Opens the Marketplace offer of this game for the controlling player.
        /// </summary>
        public static void Purchase()
        {
            Guide.ShowMarketplace(ControllingPlayer.Value);
        }

        /// <summary>
        /// True when there is a controlling player with a signed-in gamer profile.
        /// </summary>
        public static bool ValidGamerProfileSignIn()
        {
            return ControllingPlayer.HasValue && Gamer.SignedInGamers[ControllingPlayer.Value] != null;
        }

        /// <summary>
        /// True when the profile on the given pad is signed in to Xbox LIVE.
        /// </summary>
        public static bool ValidProfileSignedInForLive(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            return gamer != null && gamer.IsSignedInToLive;
        }
    }
}
