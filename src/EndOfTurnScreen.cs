using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;

namespace AC
{
    /// <summary>
    /// The panel shown when the third turn is over: the final distance, the last six games
    /// (newest first) and a prompt to play again. It fades in over half a second once enabled and
    /// draws nothing while disabled.
    /// </summary>
    class EndOfTurnScreen
    {
        public bool isEnabled { get; set; }

        Texture2D panel;
        SpriteFont titleFont;
        SpriteFont font;
        FadeTimer fadeIn = new FadeTimer();

        public void LoadContent(Game game)
        {
            panel = game.Content.Load<Texture2D>("GUI/EndOfTurn");
            titleFont = game.Content.Load<SpriteFont>("Fonts/African");
            font = game.Content.Load<SpriteFont>("Fonts/TopScores");
        }

        public void Update(GameTime gameTime)
        {
            if (isEnabled)
                fadeIn.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.5), 1);
            else
                fadeIn.TransitionPosition = 0;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, int finalDistance, List<Last6> attempts)
        {
            if (!isEnabled)
                return;

            byte alpha = (byte)(255 * fadeIn.TransitionPosition);
            // The panel is centred on the 1280x720 screen; the text starts 40 pixels inside it.
            Vector2 corner = new Vector2(640 - panel.Width / 2, 360 - panel.Height / 2);
            spriteBatch.Draw(panel, corner, new Color(255, 255, 255, alpha));

            float y = corner.Y + 40;
            DrawCentred(spriteBatch, titleFont, "Final Distance " + finalDistance, y, alpha);
            y += titleFont.LineSpacing * 1.5f;
            DrawCentred(spriteBatch, font, "Last Attempts", y, alpha);
            foreach (Last6 attempt in attempts)
            {
                y += font.LineSpacing;
                DrawCentred(spriteBatch, font, attempt.GamerTag + "  " + attempt.Distance, y, alpha);
            }
            DrawCentred(spriteBatch, font, "Press A to play again", corner.Y + panel.Height - 40 - font.LineSpacing, alpha);
        }

        void DrawCentred(SpriteBatch spriteBatch, SpriteFont spriteFont, string text, float y, byte alpha)
        {
            float x = 640 - spriteFont.MeasureString(text).X / 2;
            spriteBatch.DrawString(spriteFont, text, new Vector2(x + 1, y + 1), new Color(0, 0, 0, alpha));
            spriteBatch.DrawString(spriteFont, text, new Vector2(x, y), new Color(255, 255, 255, alpha));
        }
    }
}
