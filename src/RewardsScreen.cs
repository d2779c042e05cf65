/*
 * Shows the awards on a menu screen with a single Back entry that returns to the main menu. A
 * FadeTimer delay fades the entries in over one second, and the base menu update runs only after
 * that delay reaches 1. Draw lays the awards out in two columns offset by Main.menu.Position.
 * DrawAward picks each entry's alpha from its unlocked state and the screen's transition.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using LGSE.Components;
using LGSE.Helpers;
using LGSE.Screens;

namespace AC
{
	class RewardsScreen : MenuScreen
	{
		SpriteFont font;
        LGSE.Helpers.FadeTimer delay;

        bool fadeOut = false;
		public RewardsScreen() : base("Rewards")
		{
            delay = new LGSE.Helpers.FadeTimer();
            LGSE.ScreenManager.MenuEntry backMenuEntry = new LGSE.ScreenManager.MenuEntry("Back");

            backMenuEntry.Selected += backMenuEntry_Selected;
            MenuEntries.Add(backMenuEntry);
		}
		/// <summary>
		/// Records MainMenu as the menu state, then hands cancellation to the base class; the Back
		/// entry also goes through here.
		/// </summary>
		protected override void OnCancel(PlayerIndex playerIndex)
		{
            Main.MenuState = AC.MenuState.MainMenu;
            base.OnCancel(playerIndex);
		}

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update is skipped every frame until the one-second delay reaches exactly 1.
            delay.UpdateTransition(gameTime, TimeSpan.FromSeconds(1.0f),1);

            if (delay.TransitionPosition == 1.0f) 
            {
                base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            }
         
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            font = content.Load<SpriteFont>("Fonts/HelpFont");
            base.LoadContent();
        }
       
		/// <summary>
		/// Reads GameHelper.ControllingPlayer.Value, so a controlling player must be set.
		/// </summary>
		void backMenuEntry_Selected(object sender, LGSE.PlayerIndexEventArgs e)
		{
            OnCancel(GameHelper.ControllingPlayer.Value);
		}

        

		public override void Draw(GameTime gameTime)
		{

           ScreenManager.SpriteBatch.Begin();
            
            

            int posX = 240;
            int posY = 240;
            int index = 0;
            // Entries are read by a running index. The first three sit at x 240 and y 240, 340 and
            // 440. At index 3, y drops from 540 back to 240 and x moves to 740, so later awards
            // form a second column. Both columns are shifted by the menu position, with 500 added
            // to y.
            foreach(Award a in Main.Awards.Awards)
            {
                if (index == 3) posY -= 300;
                if (index > 2) posX = 740;
                DrawAward(Main.Awards.Awards[index], new Vector2(posX + Main.menu.Position.X, posY + Main.menu.Position.Y +500f));
                posY += 100;
                index++;
            }
            
			ScreenManager.SpriteBatch.End();
            base.Draw(gameTime);
		}

        private void DrawAward(Award award, Vector2 pos)
        {
            Color awardColour;

            // Unlocked awards reach at most alpha 100, locked ones up to 255. On exit, unlocked
            // entries pass TransitionAlpha/255 through SmoothStep into 0..100, while locked ones
            // take TransitionAlpha directly. Otherwise both fade in with delay.TransitionPosition.
            if(IsExiting)
            {
                if (award.isUnlocked)
                {
                    awardColour = new Color(255, 255, 255, (byte)MathHelper.SmoothStep(0.0f, 100f, TransitionAlpha / 255f));
                }
                else
                {
                    awardColour = new Color(255, 255, 255, TransitionAlpha);
                }
            }
            else
            {
                if (award.isUnlocked)
                {
                    awardColour = new Color(255, 255, 255, (byte)MathHelper.SmoothStep(0.0f, 100f, delay.TransitionPosition));
                }
                else
                {
                    awardColour = new Color(255, 255, 255, (byte)MathHelper.SmoothStep(0.0f, 255f, delay.TransitionPosition));
                }
            }
            ScreenManager.SpriteBatch.Draw(award.Texture, pos, awardColour);
            // The name and description sit 70 pixels right of the icon, with the description one
            // font line lower.
            ScreenManager.SpriteBatch.DrawString(font, award.Name, pos + new Vector2(70f, 0), awardColour);
            ScreenManager.SpriteBatch.DrawString(font, award.Description, pos + new Vector2(70, font.LineSpacing), awardColour);
           
        }
	}
}
