using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.Helpers
{
    /// <summary>
    /// A sprite whose scale swings smoothly between a minimum and a maximum and back, drawn
    /// centred on a point.
    /// </summary>
    public class Pulse
    {
        Texture2D texture;
        TimeSpan halfPeriod;
        float minScale, maxScale, scale;
        FadeTimer timer = new FadeTimer();
        int direction = 1;

        /// <summary>
        /// Loads the texture. One period is a full swing from the minimum scale to the maximum
        /// and back.
        /// </summary>
        public Pulse(Game game, string textureAsset, TimeSpan period, float minScale, float maxScale)
        {
            texture = game.Content.Load<Texture2D>(textureAsset);
            halfPeriod = TimeSpan.FromTicks(period.Ticks / 2);
            this.minScale = minScale;
            this.maxScale = maxScale;
            scale = minScale;
        }

        /// <summary>
        /// Advances the swing. The direction flips when the timer stops at exactly 1 or 0.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            timer.UpdateTransition(gameTime, halfPeriod, direction);
            if (timer.TransitionPosition == 1)
            {
                direction = -1;
            }
            else if (timer.TransitionPosition == 0)
            {
                direction = 1;
            }
            scale = MathHelper.SmoothStep(minScale, maxScale, timer.TransitionPosition);
        }

        /// <summary>
        /// Draws the texture with its centre on the given point, inside the caller's open batch.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 centre)
        {
            spriteBatch.Draw(texture, centre, null, Color.White, 0, new Vector2(texture.Width / 2f, texture.Height / 2f), scale, SpriteEffects.None, 0);
        }
    }
}
