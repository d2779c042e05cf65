using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.ScreenManager;

namespace LGSE.Screens
{
    /// <summary>
    /// A screen with a title and a list of entries. Up and down move the selection, A or Start
    /// chooses the selected entry and B or Back cancels. The menu slides in from the left and out
    /// to the right. It may have no entries and an empty title.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        readonly List<MenuEntry> menuEntries = new List<MenuEntry>();
        readonly string menuTitle;
        int selectedEntry;

        /// <summary>
        /// Creates a menu with the given title and half-second transitions.
        /// </summary>
        protected MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// The entries, top first.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// Moves the selection, chooses the selected entry or cancels, for the controlling player
        /// (any player when it is null).
        /// </summary>
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;

            if (menuEntries.Count > 0)
            {
                if (input.IsMenuUp(ControllingPlayer, out playerIndex))
                {
                    selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
                }

                if (input.IsMenuDown(ControllingPlayer, out playerIndex))
                {
                    selectedEntry = (selectedEntry + 1) % menuEntries.Count;
                }

                if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                {
                    menuEntries[selectedEntry].OnSelectEntry(playerIndex);
                }
            }

            if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Called when the player cancels the menu; exits the screen.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        /// <summary>
        /// Cancels the menu from an entry's Selected event.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        /// <summary>
        /// Advances the transition and the entries' selection fades.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].Update(this, IsActive && i == selectedEntry, gameTime);
            }
        }

        /// <summary>
        /// Draws the title and the entries, centred, faded and slid by the transition.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            float centreX = ScreenManager.GraphicsDevice.Viewport.Width / 2;
            float transitionOffset = TransitionPosition * TransitionPosition;
            float slide = ScreenState == ScreenState.TransitionOn ? -transitionOffset * 256 : transitionOffset * 512;
            Vector2 position = new Vector2(centreX + slide, 200);

            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].Draw(this, position, IsActive && i == selectedEntry, gameTime);
                position.Y += menuEntries[i].GetHeight(this);
            }

            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Vector2 titlePosition = new Vector2(centreX, 80 - transitionOffset * 100);

            spriteBatch.DrawString(font, menuTitle, titlePosition, new Color(255, 255, 255, TransitionAlpha), 0, titleOrigin, 1.25f, SpriteEffects.None, 0);
            spriteBatch.End();
        }
    }
}
