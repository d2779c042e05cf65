using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using LGSE;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;

namespace AC
{
    /// <summary>
    /// A popup pause menu over gameplay; the Buy Game entry is added only while the game runs in
    /// trial mode.
    /// </summary>
    internal class PauseMenuScreen : MenuScreen
    {
        public PauseMenuScreen()
            : base("Paused")
        {
            this.IsPopup = true;
            MenuEntry resumeGameMenuEntry = new MenuEntry("Resume Game");

            resumeGameMenuEntry.Selected += OnCancel;

            this.MenuEntries.Add(resumeGameMenuEntry);

            MenuEntry buyGameMenuEntry = new MenuEntry("Buy Game");
            buyGameMenuEntry.Selected += this.buyGameMenuEntry_Selected;
            
            // Trial mode is read once here, so an open menu keeps Buy Game after a purchase.
            if (Guide.IsTrialMode)
            {
                this.MenuEntries.Add(buyGameMenuEntry);
            }

            MenuEntry quitGameMenuEntry = new MenuEntry("Quit Game");

            quitGameMenuEntry.Selected += this.QuitGameMenuEntrySelected;
            this.MenuEntries.Add(quitGameMenuEntry);
        }

        private void buyGameMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            LGSE.Helpers.GameHelper.Purchase();
        }

        /// <summary>
        /// Event handler for when the Quit Game menu entry is selected.
        /// </summary>
        private void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen("Are you sure you want to quit?");

            confirmQuitMessageBox.Accepted += this.ConfirmQuitMessageBoxAccepted;

            ScreenManager.AddScreen(confirmQuitMessageBox, ControllingPlayer);
        }

        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to quit" message box. This uses the loading screen to
        /// transition from the game back to the main menu screen.
        /// 
        /// </summary>
        private void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Stops all audio in the default category right away so game sounds do not carry into
            // the main menu.
            Main.DefaultCategory.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            LoadingScreen.Load(false, GameHelper.ControllingPlayer.Value, new MainMenu());
            Main.MenuState = MenuState.MainMenu;
        }

        public override void Draw(GameTime gameTime)
        {
            // Darkens the game behind the popup to two thirds of the transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }
    }
}
