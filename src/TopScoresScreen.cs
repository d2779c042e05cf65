/*
 * Shows a scrolling leaderboard that switches between the world list and the friends list on Y.
 * HandleInput moves fPos, the scroll position in rows, when more than 13 rows exist; Draw
 * refreshes count from the list on show, clamps fPos, converts it to a pixel offset for the rows
 * and to a slider marker position, and hands the rows to DrawList. Because count is refreshed only
 * in Draw, HandleInput gates scrolling on the count from the previous frame. Every position is
 * offset from Main.menu.Position by (1280, 900).
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using LGSE.Screens;
using LGSE.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace AC
{
    class TopScoresScreen : MenuScreen
    {
        SpriteFont font;
        Texture2D background;
        Texture2D slider;
        Texture2D bug;

        Texture2D worldBest;
        Texture2D friendsBest;
        Texture2D buttons;

        /// <summary>
        /// Scroll position in rows from the top; Draw clamps it to 0 through count - 13.
        /// </summary>
        float fPos = 0;

        /// <summary>
        /// Vertical offset of the ladybug marker along the slider, 0 to 410 pixels.
        /// </summary>
        float scrollY = 0;

        /// <summary>
        /// Number of rows in the shown list, refreshed each Draw.
        /// </summary>
        int count = 0;

        bool showWorldLeaderboard = true;

        public TopScoresScreen()
            : base("Worlds Best")
        {
        }

        public override void LoadContent()
        {

            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/HelpFont");

            background = ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/Background");
            slider = ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/SliderBar");
            bug = ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/LadyBug");

            worldBest = ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/WorldsBest");
            friendsBest = ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/FriendsBest");
            buttons = ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/Buttons");

            base.LoadContent();
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Main.MenuState = MenuState.MainMenu;
            base.OnCancel(playerIndex);
        }

        public override void HandleInput(GameTime gameTime, LGSE.InputState input)
        {
            // Scrolling needs more rows than the 13 the window holds; a 0.35 dead zone ignores
            // small stick drift, and either stick scrolls at 20 rows per second, the same rate
            // when both are pushed.
            if (count > 13)
            {
                if (input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y > 0.35f || input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y > 0.35f)
                {
                    fPos += -20 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                if (input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y < -0.35f || input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y < -0.35f)
                {
                    fPos += 20 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }

            // Switching lists starts the new list at the top.
            if (input.IsNewButtonPress(Buttons.Y, GameHelper.ControllingPlayer))
            {
                fPos = 0;
                showWorldLeaderboard = !showWorldLeaderboard;
            }
            
            base.HandleInput(gameTime, input);
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(background, new Vector2(Main.menu.Position.X + 1280, Main.menu.Position.Y + 900), new Color(255, 255, 255, TransitionAlpha));

            if (count > 13)
            {
                ScreenManager.SpriteBatch.Draw(slider, new Vector2(Main.menu.Position.X + 1280 + 1020, Main.menu.Position.Y + 900 + 204), new Color(255, 255, 255, TransitionAlpha));
            }
            ScreenManager.SpriteBatch.Draw(buttons, new Vector2(Main.menu.Position.X + 1280 + 393, Main.menu.Position.Y + 900 + 615), new Color(255, 255, 255, TransitionAlpha));
    
            int yPos = 0;
            float curScrollIncrement = 0;

            // While the world list is shown the friendsBest image is drawn, and the reverse.
            if (showWorldLeaderboard)
            {
                count = Main.Leaderboard.Top100.Count();
                
                ScreenManager.SpriteBatch.Draw(friendsBest, new Vector2(Main.menu.Position.X + 1280 + 445, Main.menu.Position.Y + 900 + 636), new Color(255, 255, 255, TransitionAlpha));
            }
            else
            {
                // With TopFriends null, count keeps its last value and DrawList draws nothing.
                if (Main.Leaderboard.TopFriends != null)
                {
                    count = Main.Leaderboard.TopFriends.Count();
                }
                ScreenManager.SpriteBatch.Draw(worldBest, new Vector2(Main.menu.Position.X + 1280 + 445, Main.menu.Position.Y + 900 + 633), new Color(255, 255, 255, TransitionAlpha));
            }

           
            if (fPos < 0)
            {
                fPos = 0;
            }

            // The scroll stops once the last 13 rows fill the window.
            if (fPos > count - 13)
            {
                fPos = System.Math.Max(count - 13, 0);
            }

            // The pixel offset equals fPos rows of height LineSpacing + 4: with count 40, fPos 27
            // and LineSpacing 20, the increment is 0.675, maxScroll is 960 and Lerp gives 648,
            // which is 27 × 24.
            curScrollIncrement = fPos / count;

            int maxScroll = (count) * (font.LineSpacing + 4);

            if (showWorldLeaderboard)
            {
                DrawList(Main.Leaderboard.Top100, yPos, maxScroll, curScrollIncrement);
            }
            else
            {
                DrawList(Main.Leaderboard.TopFriends, yPos, maxScroll, curScrollIncrement);
            }

            // The marker runs from 0 at the top to 410 once fPos reaches count - 13; at count 40
            // and fPos 27 it sits at 410.
            scrollY = MathHelper.Lerp(0, 410, fPos / (count - 13));

            if (count > 13)
            {
                ScreenManager.SpriteBatch.Draw(bug, new Vector2(Main.menu.Position.X + 1280 + 1010, Main.menu.Position.Y + 900 + 180 + scrollY), new Color(255, 255, 255, TransitionAlpha));
            }
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws rows from index i onward, each at a y of the menu origin plus 900 plus 211 plus
        /// (LineSpacing + 4) per row, less the scroll offset Lerp(0, max, scrollIncrement). The
        /// window limits 209 and 590 are compared with that full y, menu offset included.
        /// </summary>
        private void DrawList(List<TopXML> list, int i, int max, float scrollIncrement)
        {
            if (list == null)
            {
                return;
            }
            Color color;
            foreach (TopXML top in list)
            {
                color = new Color(0, 0, 0, TransitionAlpha);
                if (TransitionPosition > 0)
                {
                    color = new Color(0, 0, 0, TransitionAlpha);
                }
                // Rows only get lower, so the first one past 590 ends the loop.
                if ((Main.menu.Position.Y + 900 + 211 + (font.LineSpacing + 4) * i) - MathHelper.Lerp(0, max, scrollIncrement) > 590)
                {
                    break;
                }
                // Rows at or above 209 have scrolled out of the top and are skipped, though i
                // still advances.
                if ((Main.menu.Position.Y + 900 + 211 + (font.LineSpacing + 4) * i) - MathHelper.Lerp(0, max, scrollIncrement) > 209)
                {
                    // The rank is right-aligned at x 312 by subtracting its measured width, and
                    // the distance the same way at 960, while the gamertag starts at 409.
                    ScreenManager.SpriteBatch.DrawString(font, (i + 1).ToString(), new Vector2(Main.menu.Position.X + 1280 + 312 - font.MeasureString((i + 1).ToString()).X, Main.menu.Position.Y + 900 + 211 + (font.LineSpacing + 4) * i - MathHelper.Lerp(0, max, scrollIncrement)), color);
                    // The row whose gamertag matches the controlling player's is drawn in red,
                    // keeping the fade alpha.
                    if (top.GamerTag != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag)
                    {
                        ScreenManager.SpriteBatch.DrawString(font, top.GamerTag, new Vector2(Main.menu.Position.X + 1280 + 409, Main.menu.Position.Y + 900 + 211 + (font.LineSpacing + 4) * i - MathHelper.Lerp(0, max, scrollIncrement)), color);
                    }
                    else
                    {
                        ScreenManager.SpriteBatch.DrawString(font, top.GamerTag, new Vector2(Main.menu.Position.X + 1280 + 409, Main.menu.Position.Y + 900 + 211 + (font.LineSpacing + 4) * i - MathHelper.Lerp(0, max, scrollIncrement)), new Color(255, 0, 0, color.A));
                    }
                    ScreenManager.SpriteBatch.DrawString(font, top.Distance.ToString(), new Vector2(Main.menu.Position.X + 1280 + 960 - font.MeasureString((top.Distance).ToString()).X, Main.menu.Position.Y + 900 + 211 + (font.LineSpacing + 4) * i - MathHelper.Lerp(0, max, scrollIncrement)), color);
                }
                i++;
            }
        }
    }
}
