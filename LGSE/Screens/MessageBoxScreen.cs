using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.ScreenManager;

namespace LGSE.Screens
{
    /// <summary>
    /// A popup that darkens the screens below and asks a question in a box. A or Start raises
    /// Accepted; either that or B or Back closes it.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        readonly string message;

        /// <summary>
        /// Creates the box with the given question and the button hint below it.
        /// </summary>
        public MessageBoxScreen(string message)
        {
            this.message = message + "\nA = ok, B = cancel";
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Raised when the player accepts the box.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Accepted;

        /// <summary>
        /// Accepts or cancels for the controlling player (any player when it is null).
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;

            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (Accepted != null)
                {
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                }

                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        /// <summary>
        /// Darkens the back buffer and draws the text centred in a dark box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 textSize = font.MeasureString(message);
            Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - textSize) / 2;
            Rectangle box = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16, (int)textSize.X + 64, (int)textSize.Y + 32);

            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            spriteBatch.Begin();
            spriteBatch.Draw(ScreenManager.BlankTexture, box, new Color(0, 0, 0, TransitionAlpha));
            spriteBatch.DrawString(font, message, textPosition, new Color(255, 255, 255, TransitionAlpha));
            spriteBatch.End();
        }
    }
}
