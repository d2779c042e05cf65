using System;
using Microsoft.Xna.Framework;
using LGSE.Helpers;

namespace LGSE.ScreenManager
{
    /// <summary>
    /// One layer of the ScreenManager's stack: a menu, a popup or the game itself. It times its
    /// transition on and off. It starts fully off and coming on, and is not active (so it takes
    /// no input) before its own Update has run.
    /// </summary>
    public abstract class GameScreen
    {
        readonly FadeTimer transition = new FadeTimer();
        bool otherScreenHasFocus = true;

        /// <summary>
        /// Creates a screen that is fully off and coming on.
        /// </summary>
        protected GameScreen()
        {
            transition.TransitionPosition = 1;
            ScreenState = ScreenState.TransitionOn;
        }

        /// <summary>
        /// True for a screen that only partly covers the screens below it, so they stay shown.
        /// </summary>
        public bool IsPopup { get; protected set; }

        /// <summary>
        /// How long the screen takes to come on.
        /// </summary>
        public TimeSpan TransitionOnTime { get; protected set; }

        /// <summary>
        /// How long the screen takes to go off.
        /// </summary>
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 0 when fully on, 1 when fully off.
        /// </summary>
        public float TransitionPosition
        {
            get { return transition.TransitionPosition; }
        }

        /// <summary>
        /// Alpha for the transition: 255 when fully on, 0 when fully off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        /// <summary>
        /// The current transition state.
        /// </summary>
        public ScreenState ScreenState { get; protected set; }

        /// <summary>
        /// True once the screen is going off for good; the manager removes it when the
        /// transition ends.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// True while the screen is coming on or shown and no other screen has the focus; false
        /// until the screen's own Update has run.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus &&
                       (ScreenState == ScreenState.TransitionOn || ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The player whose input the screen takes; null takes any player's.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        /// <summary>
        /// The manager the screen was added to; null before AddScreen.
        /// </summary>
        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// Loads the screen's content; called by the manager when the screen is added.
        /// </summary>
        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// Unloads the screen's content; called by the manager when the screen is removed.
        /// </summary>
        public virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Advances the transition: off while exiting or covered, on otherwise. A screen that
        /// has finished exiting is removed from its manager.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                ScreenState = ScreenState.TransitionOff;

                if (!transition.UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                ScreenState = transition.UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ScreenState = transition.UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Handles input; the manager calls it only for the top screen, while it is active.
        /// </summary>
        public virtual void HandleInput(GameTime gameTime, InputState input)
        {
        }

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Makes the screen go off and then be removed. With no off time it is removed at once,
        /// if it has been added; AddScreen clears an exit asked for before the screen was added.
        /// </summary>
        public void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero && ScreenManager != null)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }
    }
}
