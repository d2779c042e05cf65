/*
 * Runs an oscillating power gauge. While the gauge is visible, Update slides a marker across the
 * bar at 400 pixels per second and maps its place to Power, which callers read. Draw shows the
 * gauge centered on x = 640.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    class PowerMeter
    {
        #region Properties

        public bool isVisible { get; set; }

        #endregion
        public float Power
        {
            get;
            set;
        }

        /// <summary>
        /// Direction of the marker; it flips at each end of the bar.
        /// </summary>
        bool movingRight = true;

        Texture2D powerBackground;
        Texture2D powerBar;
        Texture2D powerLine;
        float posX;
        public PowerMeter()
        {
            isVisible = false;
        }

        public void LoadContent(ContentManager content)
        {
            powerBackground = content.Load<Texture2D>("GUI/Power2");
            powerBar = content.Load<Texture2D>("GUI/Power1");
            powerLine = content.Load<Texture2D>("GUI/PowerBar");
        }

        public void Update(GameTime gameTime)
        {
            if (isVisible)
            {
                // The marker's right edge stops at the bar's right edge.
                float endPos = powerBar.Width - powerLine.Width;
                if (movingRight)
                {
                    posX += ((float)gameTime.ElapsedGameTime.TotalSeconds *400);
                }
                else
                {
                    posX -= ((float)gameTime.ElapsedGameTime.TotalSeconds * 400);
                }

                if (posX > endPos)
                {
                    posX = endPos;
                    movingRight = false;
                }
                if (posX < 0)
                {
                    posX = 0;
                    movingRight = true;
                }

                // Power runs from 0.8 to 1.5 across the bar, and values above 0.9 get a 20% boost,
                // so the output jumps from 0.9 to about 1.08. Example: with the marker halfway,
                // 1.15 is boosted to 1.38.
                Power = MathHelper.Lerp(0.8f, 1.5f, posX / endPos);
                
                if (Power > 0.9)
                {
                    Power *= 1.2f;
                }
            }
           
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isVisible)
            {
                spriteBatch.Draw(powerBar, new Vector2(640 - (powerBar.Width / 2), 619), Color.White);
                spriteBatch.Draw(powerLine, new Vector2(640 - (powerBar.Width / 2) + posX, 620), Color.White);
                spriteBatch.Draw(powerBackground, new Vector2(640 - (powerBackground.Width / 2) - 5, 620 - 50), Color.White);
            }
            
        }
    }
}
