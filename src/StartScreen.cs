/*
 * The title screen waits for Start from any controller while nothing is loading. A signed-in,
 * non-guest profile becomes the controlling player, is asked for a storage device and starts a
 * session search. Otherwise the sign-in guide opens and the rest of the menu input is skipped for
 * that frame.
 */
using LGSE;
using LGSE.Helpers;
using LGSE.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace AC
{
    class StartScreen : MenuScreen
    {
        public StartScreen()
            : base("")
        {
            
        }

        public override void HandleInput(GameTime gameTime, InputState input)
        {
            PlayerIndex playerIndex;

            // null accepts a press from any controller, and playerIndex reports which one pressed.
            if (input.IsNewButtonPress(Buttons.Start, null, out playerIndex) && !Main.isLoading)
            {
                GameHelper.ControllingPlayer = playerIndex;

                if (Gamer.SignedInGamers[playerIndex] != null && !Gamer.SignedInGamers[playerIndex].IsGuest)
                {
                    if (GameHelper.ControllingPlayer.HasValue)
                    {
                        GameHelper.StorageDeviceManager.Player = playerIndex;
                        GameHelper.StorageDeviceManager.PromptForDevice();
                    }
                    Guide.NotificationPosition = NotificationPosition.BottomRight;
                    Main.LIVE.SearchForSession();
                }
                else
                {
                    // The guide opens only when it is not already showing, and the controlling
                    // player is cleared so that no unsigned profile stays in control.
                    if (!Guide.IsVisible)
                    {
                        GameHelper.ControllingPlayer = null;
                        Guide.ShowSignIn(1, false);
                    }
                    // Returning here skips base.HandleInput for this frame.
                    return;
                }
            }

            base.HandleInput(gameTime, input);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
    }
}
