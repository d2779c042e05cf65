/*
 * Builds the game's main menu: six labelled entries go into the inherited MenuEntries list, and
 * each entry's Selected event is wired to a handler. Most handlers record a new Main.MenuState and
 * push the matching screen through Main.ScreenManager for GameHelper.ControllingPlayer, while Exit
 * only raises Main.isExiting.
 */
using Microsoft.Xna.Framework;
using LGSE;
using LGSE.Screens;
using LGSE.ScreenManager;
using LGSE.Helpers;

namespace AC
{
    class MainMenu : MenuScreen
    {
        public MainMenu()
            : base("Avatar Cannon")
        {
            MenuEntry menuStart = new MenuEntry("Play");
            MenuEntry menuTopscores = new MenuEntry("Top Scores");
            MenuEntry menuRewards = new MenuEntry("Rewards");
            MenuEntry menuOptions = new MenuEntry("Options");
            MenuEntry menuAbout = new MenuEntry("About");
            MenuEntry menuExit = new MenuEntry("Exit");
            
            // Entries are added in the order Play, Top Scores, Rewards, Options, About, Exit, and
            // each gets its own handler below.
            MenuEntries.Add(menuStart);
            MenuEntries.Add(menuTopscores);
            MenuEntries.Add(menuRewards);
            MenuEntries.Add(menuOptions);
            MenuEntries.Add(menuAbout);
            MenuEntries.Add(menuExit);

            menuStart.Selected += menuStart_Selected;
            menuTopscores.Selected += menuTopscores_Selected;
            menuRewards.Selected += menuRewards_Selected;
            menuOptions.Selected += menuOptions_Selected;
            menuAbout.Selected += menuAbout_Selected;
            menuExit.Selected += menuExit_Selected;
        }

        /// <summary>
        /// With this empty override, a cancel input on this menu does nothing, so the main menu
        /// cannot be backed out of this way.
        /// </summary>
        protected override void OnCancel(Microsoft.Xna.Framework.PlayerIndex playerIndex)
        {
        }

        void menuRewards_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.MenuState = MenuState.Rewards;

            Main.ScreenManager.AddScreen(new RewardsScreen(), GameHelper.ControllingPlayer);
        }

        void menuStart_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.MenuState = MenuState.GameLoading;

            Main.ScreenManager.AddScreen(new MyLoadingScreen(), GameHelper.ControllingPlayer);
        }

        void menuTopscores_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.ScreenManager.AddScreen(new TopScoresScreen(), GameHelper.ControllingPlayer);
            Main.MenuState = MenuState.TopScores;
        }

        /// <summary>
        /// Unlike the other screen-opening handlers, this one leaves Main.MenuState unchanged.
        /// </summary>
        void menuOptions_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.ScreenManager.AddScreen(new OptionsScreen(), GameHelper.ControllingPlayer);
        }

        void menuAbout_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.ScreenManager.AddScreen(new AboutScreen(), GameHelper.ControllingPlayer);
            Main.MenuState = MenuState.Credits;
        }

        /// <summary>
        /// Only a flag is set here; the game closes wherever Main.isExiting is read.
        /// </summary>
        void menuExit_Selected(object sender, PlayerIndexEventArgs e)
        {
            Main.isExiting = true;
        }

    }
}
