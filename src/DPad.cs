/*
 * Shows a D-pad overlay whose four directions trigger avatar animations, and reads the matching
 * D-pad presses. Input and Draw apply the same rule: nothing happens while the player is aiming,
 * and the player's isTurnOver flag picks between two sets of four animations. Most directions
 * require an award unlocked for the signed-in gamer at the controlling player's index. Input and
 * Draw each hard-code which award index and animation belong to each direction. A change to one
 * mapping must be made in both.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using LGSE.Helpers;

namespace AC
{
    class DPad
    {
        /// <summary>
        /// Overlay texture. It is loaded in LoadContent and must be loaded before Draw runs.
        /// </summary>
        Texture2D dpad;
        SpriteFont font;

        public DPad()
        {
        }

        /// <summary>
        /// Loads the D-pad texture and the label font from the game's content manager. Call this
        /// once before the first Draw.
        /// </summary>
        public void LoadContent(Game game)
        {
            dpad = game.Content.Load<Texture2D>("GUI/xboxControllerDPad");
            font = game.Content.Load<SpriteFont>("Fonts/ArialBlack16");
        }

        /// <summary>
        /// Maps new D-pad presses to player.AnimationType. The checks run in the order Up, Right,
        /// Left, Down, each one independent of the others. If several new presses land in the same
        /// frame, the last matching check in that order sets the final animation.
        /// </summary>
        public void Input(Player player)
        {
            // While aiming, no D-pad animation can be chosen, and Draw hides the overlay as well.
            if (!player.isAiming)
            {
                // While the turn is still running, all four directions are gated by awards. Note
                // that the award indices do not follow the direction order: Up uses 0, Right uses
                // 1, Left uses 5 and Down uses 4.
                if (player.isTurnOver == false)
                {
                    #region Awards Unlocked - Animations
                    // The award is looked up by the gamertag of the signed-in gamer at the
                    // controlling player's index. A locked award makes the press do nothing.
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[0], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        if (Main.Input.IsNewButtonPress(Buttons.DPadUp, GameHelper.ControllingPlayer.Value))
                        {
                            player.AnimationType = AnimationType.Superman;
                        }
                    }

                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[1], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        if (Main.Input.IsNewButtonPress(Buttons.DPadRight, GameHelper.ControllingPlayer.Value))
                        {
                            player.AnimationType = AnimationType.Swan;
                        }
                    }
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[5], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        if (Main.Input.IsNewButtonPress(Buttons.DPadLeft, GameHelper.ControllingPlayer.Value))
                        {
                            player.AnimationType = AnimationType.Bicycle;
                        }
                    }
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[4], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        if (Main.Input.IsNewButtonPress(Buttons.DPadDown, GameHelper.ControllingPlayer.Value))
                        {
                            player.AnimationType = AnimationType.Spinning;
                        }
                    }
                    #endregion
                }
                else
                {
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[2], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        if (Main.Input.IsNewButtonPress(Buttons.DPadUp, GameHelper.ControllingPlayer.Value))
                        {
                            player.AnimationType = AnimationType.Bolt;
                        }
                    }

                    // Celebrate needs no award, so it is always available once the turn is over.
                    if (Main.Input.IsNewButtonPress(Buttons.DPadRight, GameHelper.ControllingPlayer.Value))
                    {
                        player.AnimationType = AnimationType.Celebrate;
                    }

                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[3], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        if (Main.Input.IsNewButtonPress(Buttons.DPadLeft, GameHelper.ControllingPlayer.Value))
                        {
                            player.AnimationType = AnimationType.Clap;
                        }
                    }
                    // Cry is likewise ungated. This matches Draw, which always labels it.
                    if (Main.Input.IsNewButtonPress(Buttons.DPadDown, GameHelper.ControllingPlayer.Value))
                    {
                        player.AnimationType = AnimationType.Cry;
                    }
                }
            }
        }

        public void Update(GameTime gameTime)
        {

        }

        /// <summary>
        /// Draws the overlay and one label per direction, following the same aiming and turn rules
        /// as Input. An unlocked animation shows its own name, and a locked one shows "LOCKED" in
        /// the same place. Every element is drawn in white with alpha 100 out of 255, which makes
        /// it translucent.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Player player)
        {
            if (!player.isAiming)
            {
                // The texture's top-left corner is placed at (995, 585). All label positions below
                // are fixed screen coordinates around this point, so moving the texture means
                // moving every label too.
                spriteBatch.Draw(dpad, new Vector2(995, 585), new Color(255, 255, 255, 100));

                if (player.isTurnOver == false)
                {
                    #region Awards Unlocked - Animations

                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[0], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        // Top and bottom labels are centred on x = 1032 by subtracting half the
                        // measured width. For example, a text 120 pixels wide starts at 1032 − 60
                        // = 972.
                        spriteBatch.DrawString(font, "SUPERMAN", new Vector2(1032 - (font.MeasureString("SUPERMAN").X / 2), 550), new Color(255, 255, 255, 100));
                    }
                    else
                    {
                        spriteBatch.DrawString(font, "LOCKED", new Vector2(1032 - (font.MeasureString("LOCKED").X / 2), 550), new Color(255, 255, 255, 100));
                    }
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[5], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        // Left labels are right-aligned so that they end at x = 979. The full
                        // measured width is subtracted, so a 90-pixel text starts at 889.
                        spriteBatch.DrawString(font, "BICYCLE", new Vector2(979 - (font.MeasureString("BICYCLE").X), 600), new Color(255, 255, 255, 100));
                    }
                    else
                    {
                        spriteBatch.DrawString(font, "LOCKED", new Vector2(979 - (font.MeasureString("LOCKED").X), 600), new Color(255, 255, 255, 100));
                    }
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[4], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        spriteBatch.DrawString(font, "SPINNING", new Vector2(1032 - (font.MeasureString("SPINNING").X / 2), 652), new Color(255, 255, 255, 100));
                    }
                    else
                    {
                        spriteBatch.DrawString(font, "LOCKED", new Vector2(1032 - (font.MeasureString("LOCKED").X / 2), 652), new Color(255, 255, 255, 100));
                    }
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[1], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        // Right labels are left-aligned at a fixed x = 1075 with no measuring, so
                        // longer text grows to the right.
                        spriteBatch.DrawString(font, "SWAN", new Vector2(1075, 600), new Color(255, 255, 255, 100));
                    }
                    else
                    {
                        spriteBatch.DrawString(font, "LOCKED", new Vector2(1075, 600), new Color(255, 255, 255, 100));
                    }
                    #endregion
                }

                else
                {
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[2], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        spriteBatch.DrawString(font, "BOLT", new Vector2(1032 - (font.MeasureString("BOLT").X / 2), 550), new Color(255, 255, 255, 100));
                    }
                    else
                    {
                        spriteBatch.DrawString(font, "LOCKED", new Vector2(1032 - (font.MeasureString("LOCKED").X / 2), 550), new Color(255, 255, 255, 100));
                    }
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[3], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                    {
                        spriteBatch.DrawString(font, "CLAP", new Vector2(979 - (font.MeasureString("CLAP").X), 600), new Color(255, 255, 255, 100));
                    }
                    else
                    {
                        spriteBatch.DrawString(font, "LOCKED", new Vector2(979 - (font.MeasureString("LOCKED").X), 600), new Color(255, 255, 255, 100));
                    }
                    // Cry and Celebrate are drawn without an award check, mirroring their ungated
                    // input in Input.
                    spriteBatch.DrawString(font, "CRY", new Vector2(1032 - (font.MeasureString("CRY").X / 2), 652), new Color(255, 255, 255, 100));
                    spriteBatch.DrawString(font, "CELEBRATE", new Vector2(1075, 600), new Color(255, 255, 255, 100));
                }
            }
        }
    }
}
