// Stand-in for XNA 3.1 MathHelper (Microsoft.Xna.Framework). Only the members the game and engine use: leaves out
// Pi/TwoPi/PiOver2, Min/Max, WrapAngle, Barycentric, CatmullRom, Hermite and Distance.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>Common float helpers and constants.</summary>
    public static class MathHelper
    {
        public const float PiOver4 = (float)(Math.PI / 4.0);

        public static float ToRadians(float degrees) { return degrees * (float)(Math.PI / 180.0); }
        public static float ToDegrees(float radians) { return radians * (float)(180.0 / Math.PI); }
        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }
        public static float Clamp(float value, float min, float max) { return value > max ? max : (value < min ? min : value); }

        /// <summary>Cubic ease between two values; amount is clamped to 0..1.</summary>
        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0f, 1f);
            return Lerp(value1, value2, t * t * (3f - 2f * t));
        }
    }
}
