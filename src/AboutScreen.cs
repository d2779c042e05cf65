using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using LGSE;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;

namespace AC
{
    /// <summary>
    /// The credits page, drawn 1280 to the right of the main menu like the top scores, so it
    /// slides in with the Credits background. It shows the two credit avatars that Main renders
    /// into Main.renderTarget each frame and the studio's page. Opening it earns "Fan Boy".
    /// </summary>
    class AboutScreen : MenuScreen
    {
        SpriteFont font;

        public AboutScreen()
            : base("About")
        {
            MenuEntry coolStuff = new MenuEntry("Cool Stuff");
            MenuEntry back = new MenuEntry("Back");

            coolStuff.Selected += coolStuff_Selected;
            back.Selected += OnCancel;

            MenuEntries.Add(coolStuff);
            MenuEntries.Add(back);

            // Award 5 asks the player to visit the studio's page, which this screen shows.
            string gamertag = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag;
            if (!Main.Awards.IsAwardUnlocked(Main.Awards.Awards[5], gamertag))
            {
                Main.Awards.UnlockAward(Main.Awards.Awards[5], gamertag);
            }
        }

        public override void LoadContent()
        {
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/HelpFont");
            base.LoadContent();
        }

        void coolStuff_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new MoreStuffScreen(), ControllingPlayer);
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Main.MenuState = MenuState.MainMenu;
            base.OnCancel(playerIndex);
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 page = new Vector2(Main.menu.Position.X + 1280, Main.menu.Position.Y + 900);
            string studio = Main.Awards.Awards[5].Description;

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(Main.renderTarget.GetTexture(), page, new Color(255, 255, 255, TransitionAlpha));
            // Between the title and the entries; the avatars stand below the entries.
            ScreenManager.SpriteBatch.DrawString(font, studio,
                page + new Vector2(640 - font.MeasureString(studio).X / 2, 125), new Color(255, 255, 255, TransitionAlpha));
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
