using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LGSE.ScreenManager
{
    /// <summary>
    /// Keeps a stack of GameScreens. It updates them from the top down, telling each whether a
    /// screen above has the focus or covers it, gives input only to the top screen, draws them
    /// from the bottom up and removes screens that have finished exiting. AddScreen may be
    /// called from the loading thread, so the stack is locked and Update and Draw walk a copy.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        readonly List<GameScreen> screens = new List<GameScreen>();
        readonly List<GameScreen> screensToUpdate = new List<GameScreen>();
        readonly InputState input = new InputState();
        bool isContentLoaded;

        /// <summary>
        /// Creates the manager; the latest one is reachable as Instance.
        /// </summary>
        public ScreenManager(Game game)
            : base(game)
        {
            Instance = this;
        }

        /// <summary>
        /// The manager LoadingScreen.Load works on, since it is given none.
        /// </summary>
        internal static ScreenManager Instance { get; private set; }

        /// <summary>
        /// A sprite batch shared by all screens.
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The font menus and message boxes draw with.
        /// </summary>
        public SpriteFont Font { get; private set; }

        /// <summary>
        /// A white 1x1 texture to stretch over areas that are filled with one colour.
        /// </summary>
        internal Texture2D BlankTexture { get; private set; }

        /// <summary>
        /// Loads the shared content, then the content of every screen added so far.
        /// </summary>
        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Fonts/MenuFont");
            BlankTexture = new Texture2D(GraphicsDevice, 1, 1);
            BlankTexture.SetData(new Color[] { Color.White });

            lock (screens)
            {
                isContentLoaded = true;

                foreach (GameScreen screen in screens)
                {
                    screen.LoadContent();
                }
            }
        }

        /// <summary>
        /// Updates every screen from the top down. The top screen that is coming on or shown
        /// takes the focus; it gets the input only while it is active, that is once its own
        /// Update has run.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            screensToUpdate.Clear();
            screensToUpdate.AddRange(GetScreens());

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        if (screen.IsActive)
                        {
                            screen.HandleInput(gameTime, input);
                        }

                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }
        }

        /// <summary>
        /// Draws every screen that is not hidden, from the bottom up.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in GetScreens())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
        }

        /// <summary>
        /// Puts a screen on top of the stack for the given player (null = any player), clears an
        /// exit asked for before and loads its content once the manager's own is loaded.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            lock (screens)
            {
                if (isContentLoaded)
                {
                    screen.LoadContent();
                }

                screens.Add(screen);
            }
        }

        /// <summary>
        /// Takes a screen off the stack at once, without a transition, and unloads its content.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            lock (screens)
            {
                screens.Remove(screen);
            }

            screensToUpdate.Remove(screen);
            screen.UnloadContent();
        }

        /// <summary>
        /// A copy of the stack, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            lock (screens)
            {
                return screens.ToArray();
            }
        }

        /// <summary>
        /// Darkens the whole back buffer with black of the given alpha (0 to 255), behind popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();
            SpriteBatch.Draw(BlankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), new Color(0, 0, 0, (byte)alpha));
            SpriteBatch.End();
        }
    }
}
