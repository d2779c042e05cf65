/*
 * Plays a one-shot overlay effect once isEnabled is set to true. First the texture scales up from
 * nothing over 0.2 seconds. Next, over 3 seconds, it slides down 100 pixels while fading out.
 * After that it resets its timers, scale and alpha and disables itself. OnLoad must run before
 * Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using LGSE.Helpers;

namespace AC
{
    class ScreenSplat
    {
        Texture2D screenSplat;
        float scale;
        public bool isEnabled { get; set; }
        private Vector2 pos = new Vector2();
        private byte alpha = 255;
        
        FadeTimer zoomIn = new FadeTimer();
        FadeTimer slideDown = new FadeTimer();

        public ScreenSplat()
        {
            isEnabled = false;
        }

        public void OnLoad(ContentManager content)
        {
            screenSplat = content.Load<Texture2D>("Overlays/PoohSplat");
        }

        public void Update(GameTime gameTime)
        {
            if (isEnabled)
            {
                // The slide timer only advances after the zoom timer's TransitionPosition reaches
                // 1, so the two phases run one after the other.
                zoomIn.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.2f), 1);
                if (zoomIn.TransitionPosition >= 1)
                {
                    slideDown.UpdateTransition(gameTime, TimeSpan.FromSeconds(3), 1);
                }
                scale = MathHelper.SmoothStep(0, 1, zoomIn.TransitionPosition);
                pos.Y = MathHelper.SmoothStep(0, 100, slideDown.TransitionPosition);
                // Casting to byte truncates, so alpha reaches 0 only near the end of the slide.
                // That is when everything resets, so setting isEnabled again replays the effect
                // from the start.
                alpha = (byte)MathHelper.SmoothStep(255, 0, slideDown.TransitionPosition);
                if (alpha == 0)
                {
                    zoomIn.TransitionPosition = 0;
                    slideDown.TransitionPosition = 0;
                    isEnabled = false;
                    alpha = 255;
                    scale = 0;
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isEnabled)
            {
                // The origin is the texture centre and the base position is half the texture size.
                // At full scale this puts the top-left corner at the screen origin, while scaling
                // grows from the centre. For example, a 400×300 texture is anchored at (200,150),
                // plus pos.
                spriteBatch.Draw(screenSplat, new Vector2(screenSplat.Width / 2, screenSplat.Height / 2) + pos, new Rectangle(0, 0, screenSplat.Width, screenSplat.Height), new Color(255, 255, 255, alpha), 0, new Vector2(screenSplat.Width / 2, screenSplat.Height / 2), scale, SpriteEffects.None, 0);
            }
        }
    }
}
