using System;
using Microsoft.Xna.Framework;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;

namespace AC
{
    /// <summary>
    /// Opened by Play. Menu draws the GameLoading visuals meanwhile; once the objective has faded
    /// in, this builds the GameplayScreen (its constructor does the loading) and hands over to it
    /// through LoadingScreen, which takes down every screen, this one included.
    /// </summary>
    class MyLoadingScreen : GameScreen
    {
        /// <summary>
        /// Runs for as long as Menu's fade-in of the objective.
        /// </summary>
        FadeTimer delay = new FadeTimer();

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            delay.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.5), 1);
            if (delay.TransitionPosition == 1 && !IsExiting)
            {
                LoadingScreen.Load(false, ControllingPlayer, new GameplayScreen());
            }
        }
    }
}
