using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    /// <summary>
    /// Flaps left in the flight, at most 25, drawn as a bar that empties as they are spent.
    /// </summary>
    class FlapOMeter
    {
        #region Properties

        public bool isVisible { get; set; }

        /// <summary>
        /// Set by an A press while flying; the next Update spends one flap and clears it.
        /// </summary>
        public bool isAPressed { get; set; }

        #endregion
        public float Power
        {
            get;
            set;
        }

        Texture2D flapBackground;
        Texture2D flapBar;

        public FlapOMeter()
        {
            isVisible = false;
            Power = 25;
        }

        public void LoadContent(ContentManager content)
        {
            flapBackground = content.Load<Texture2D>("GUI/Flap2");
            flapBar = content.Load<Texture2D>("GUI/Flap1");
        }

        public void Update(GameTime gameTime)
        {
            if (isAPressed && Power > 0)
            {
                Power -= 1;
            }
            isAPressed = false;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (isVisible)
            {
                // Both are centred on X 640; the bar shows Power / 25 of its width, from the left.
                int width = (int)(flapBar.Width * Power / 25);
                spriteBatch.Draw(flapBackground, new Vector2(640 - (flapBackground.Width / 2), 640 - (flapBackground.Height / 2)), Color.White);
                if (width > 0)
                {
                    spriteBatch.Draw(flapBar, new Vector2(640 - (flapBar.Width / 2), 640 - (flapBar.Height / 2)),
                        new Rectangle(0, 0, width, flapBar.Height), Color.White);
                }
            }
        }
    }
}
