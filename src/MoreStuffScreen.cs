/*
 * Shows a menu screen titled Cool Stuff that pages through five full-screen images. Next advances
 * imageIndex, and Draw picks the matching texture and tints it with the screen's TransitionAlpha
 * so it fades with the screen. Back cancels the screen for the controlling player.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using LGSE;
using LGSE.ScreenManager;
using LGSE.Screens;
using LGSE.Helpers;

namespace AC
{
    class MoreStuffScreen : MenuScreen
    {
        Texture2D avatarRockets;
        Texture2D fireplace;
        Texture2D myChristmas;
        Texture2D myFishtank;
        Texture2D lighthouse;
        /// <summary>
        /// Index of the image on show, from 0 to 4, starting at 0.
        /// </summary>
        int imageIndex;
        public MoreStuffScreen()
            : base("Cool Stuff")
        {
            // create our menu entries.
            MenuEntry next = new MenuEntry("Next");
            MenuEntry back = new MenuEntry("Back");

            // hook up menu event handlers
            next.Selected += new EventHandler<PlayerIndexEventArgs>(next_Selected);
            back.Selected += new EventHandler<PlayerIndexEventArgs>(backMenuEntry_Selected);

            // add entries to the menu
            MenuEntries.Add(next);
            MenuEntries.Add(back);
        }



        /// <summary>
        /// Wraps after the fifth image: from 4 it becomes 5, then goes back to 0.
        /// </summary>
        void next_Selected(object sender, PlayerIndexEventArgs e)
        {
            imageIndex++;
            if (imageIndex > 4)
            {
                imageIndex = 0;
            }
        }

        public override void LoadContent()
        {
            // Load order does not set the display order; the switch in Draw does: rockets,
            // fishtank, Christmas, fireplace, lighthouse.
            avatarRockets = ScreenManager.Game.Content.Load<Texture2D>("Menu/BoxArt/AvatarRockets");
            myFishtank = ScreenManager.Game.Content.Load<Texture2D>("Menu/BoxArt/myFishtank");
            myChristmas = ScreenManager.Game.Content.Load<Texture2D>("Menu/BoxArt/myChristmas");
            fireplace = ScreenManager.Game.Content.Load<Texture2D>("Menu/BoxArt/fireplace");
            lighthouse = ScreenManager.Game.Content.Load<Texture2D>("Menu/BoxArt/Lighthouse");
            base.LoadContent();
        }

        /// <summary>
        /// Images are drawn at the origin before base.Draw, so the menu entries appear on top; an
        /// index outside 0 to 4 draws no image.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.SpriteBatch.Begin();
 
            switch (imageIndex)
            {
                case 0:
                    ScreenManager.SpriteBatch.Draw(avatarRockets, new Vector2(0, 0), new Color(255, 255, 255, TransitionAlpha));
                    break;
                case 1:
                    ScreenManager.SpriteBatch.Draw(myFishtank, new Vector2(0, 0), new Color(255, 255, 255, TransitionAlpha));
                    break;
                case 2:
                    ScreenManager.SpriteBatch.Draw(myChristmas, new Vector2(0, 0), new Color(255, 255, 255, TransitionAlpha));
                    break;
                case 3:
                    ScreenManager.SpriteBatch.Draw(fireplace, new Vector2(0, 0), new Color(255, 255, 255, TransitionAlpha));
                    break;
                case 4:
                    ScreenManager.SpriteBatch.Draw(lighthouse, new Vector2(0, 0), new Color(255, 255, 255, TransitionAlpha));
                    break;
                    
            }
            ScreenManager.SpriteBatch.End();

            base.Draw(gameTime);
        }
        void backMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // ControllingPlayer must have a value here, since Value is read directly.
            OnCancel(GameHelper.ControllingPlayer.Value);
        }
    }
}
