using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Screens;

namespace LGSE.ScreenManager
{
    /// <summary>
    /// One line of a MenuScreen. The selected entry is drawn in yellow with a pulsing scale that
    /// fades in and out as the selection moves; choosing it raises Selected.
    /// </summary>
    public class MenuEntry
    {
        /// <summary>
        /// 0 when not selected, rising to 1 while selected.
        /// </summary>
        float selectionFade;

        /// <summary>
        /// Creates an entry showing the given text.
        /// </summary>
        public MenuEntry(string text)
        {
            Text = text;
        }

        /// <summary>
        /// The text shown; it may change while the menu is open.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Raised when the entry is chosen, with the player who chose it.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Raises Selected for the given player.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
            {
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        /// <summary>
        /// Fades the selection highlight in or out over a quarter of a second.
        /// </summary>
        public void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            selectionFade = MathHelper.Clamp(selectionFade + (isSelected ? fadeSpeed : -fadeSpeed), 0, 1);
        }

        /// <summary>
        /// Draws the text centred on position, faded by the screen's transition.
        /// </summary>
        public void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            SpriteFont font = screen.ScreenManager.Font;
            Color color = isSelected ? new Color(255, 255, 0, screen.TransitionAlpha) : new Color(255, 255, 255, screen.TransitionAlpha);
            float pulsate = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;
            Vector2 origin = new Vector2(font.MeasureString(Text).X / 2, font.LineSpacing / 2);

            screen.ScreenManager.SpriteBatch.DrawString(font, Text, position, color, 0, origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The height the entry takes in the menu.
        /// </summary>
        public int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
