using System;
using Microsoft.Xna.Framework;

namespace LGSE.Helpers
{
    /// <summary>
    /// A 0 to 1 transition timer. TransitionPosition moves toward 1 or 0 by elapsed time divided
    /// by a duration and stops exactly at the end it reaches, so callers can test it with == 0
    /// and == 1.
    /// </summary>
    public class FadeTimer
    {
        public float TransitionPosition;

        /// <summary>
        /// Advances the position by elapsed time divided by the duration. It returns false and
        /// clamps to the range 0 to 1 once the end is reached. A zero duration jumps the whole
        /// way in one step.
        /// </summary>
        public bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta;

            if (time == TimeSpan.Zero)
            {
                transitionDelta = 1;
            }
            else
            {
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }

            TransitionPosition += transitionDelta * direction;

            if (((direction < 0) && (TransitionPosition <= 0)) ||
                ((direction > 0) && (TransitionPosition >= 1)))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);

                return false;
            }

            return true;
        }
    }
}
