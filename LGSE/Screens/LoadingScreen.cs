using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LGSE.ScreenManager;

namespace LGSE.Screens
{
    /// <summary>
    /// Moves from one set of screens to another: every current screen is told to exit, and once
    /// this screen is the only one left and has been drawn, it removes itself and adds the new
    /// screens. A slow load shows "Loading..." meanwhile.
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        readonly bool loadingIsSlow;
        readonly GameScreen[] screensToLoad;
        bool otherScreensAreGone;

        private LoadingScreen(bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
        }

        /// <summary>
        /// Exits every current screen and, once they are gone, adds the given screens for the
        /// controlling player.
        /// </summary>
        public static void Load(bool loadingIsSlow, PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            LGSE.ScreenManager.ScreenManager screenManager = LGSE.ScreenManager.ScreenManager.Instance;

            foreach (GameScreen screen in screenManager.GetScreens())
            {
                screen.ExitScreen();
            }

            screenManager.AddScreen(new LoadingScreen(loadingIsSlow, screensToLoad), controllingPlayer);
        }

        /// <summary>
        /// Swaps itself for the new screens once the others are gone.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreensAreGone)
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    ScreenManager.AddScreen(screen, ControllingPlayer);
                }
            }
        }

        /// <summary>
        /// Notes when it is the only screen left and, for a slow load, draws "Loading...".
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (ScreenState == ScreenState.Active && ScreenManager.GetScreens().Length == 1)
            {
                otherScreensAreGone = true;
            }

            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                const string message = "Loading...";
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 textPosition = (new Vector2(viewport.Width, viewport.Height) - font.MeasureString(message)) / 2;

                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition, new Color(255, 255, 255, TransitionAlpha));
                spriteBatch.End();
            }
        }
    }
}
