/*
 * Draws the race HUD: the current distance right-aligned near the top, a label for the turn, and
 * the friends' best gamer tag and distance. The distance is written into a reused StringBuilder by
 * an integer append that builds no intermediate string.
 */
using System.Text;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// The table mirrors the digits around index 9, so number % 10 + 9 picks the right digit
        /// even for negative numbers, whose remainders run from -9 to 0.
        /// </summary>
        static readonly char[] _digits = { '9', '8', '7', '6', '5', '4', '3', '2', '1', '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

        public static StringBuilder AppendWithoutGarbage(this StringBuilder stringBuilder, int number)
        {
            if (number < 0)
                stringBuilder.Append('-');

            // Now we want to insert backwards starting at the current 
            // length of the string, because it is faster (internally, 
            // StringBuilder only needs to move characters once).
            int strLength = stringBuilder.Length;

            // However, we must do a do-while in case the number passed in
            // is zero -- otherwise we'd just have an empty string
            do
            {
                // Insert the correct digit
                stringBuilder.Insert(strLength, _digits, number % 10 + 9, 1);
                // Each digit goes in at the same index and pushes earlier ones right: 305 inserts
                // 5, then 0 and 3 before it, giving 305. For -42 the remainders are -2 and -4, at
                // indexes 7 and 5, giving -42 after the sign.
                number /= 10;
            }
            while (number != 0);

            return stringBuilder;
        }
    }

    class GUI
    {
        SpriteFont font;
        
        StringBuilder strBuilder = new StringBuilder();
        
        public GUI()
        {

        }

        public void LoadContent(ContentManager content)
        {
            font = content.Load<SpriteFont>("Fonts/African");
        }

        public void Update(GameTime gameTime)
        {

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, float distance, int turnNumber)
        {
            // Values under 1, negatives included, show as 0; the int cast then truncates, so 12.9
            // shows as 12.
            if (distance < 1)
                distance = 0;

            // The same builder is cleared and refilled on each call.
            strBuilder.Remove(0, strBuilder.Length);
            strBuilder.AppendWithoutGarbage((int)distance);

            // Subtracting the measured width right-aligns the number at x 1160.
            spriteBatch.DrawString(font, strBuilder, new Vector2(1160 - font.MeasureString(strBuilder).X, 50), Color.Black);

            string turn = "1";

            switch (turnNumber)
            {
                case 1: turn = "1st Turn"; break;
                case 2: turn = "2nd Turn"; break;
                case 3: turn = "Last Turn"; break;
            }

            // Only turn numbers below 4 draw a label.
            if(turnNumber < 4)
                spriteBatch.DrawString(font, turn, new Vector2(90, 50), Color.Black);

            // Each width is multiplied by the same scale used to draw it, so the right edge lands
            // at 1160: a 200-pixel tag at 0.5 starts at 1060.
            spriteBatch.DrawString(font, Main.Leaderboard.FriendsBest.GamerTag, new Vector2(1160 - (font.MeasureString(Main.Leaderboard.FriendsBest.GamerTag).X * 0.5f), 90), Color.Black, 0f, new Vector2(), 0.5f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, Main.Leaderboard.FriendsBest.Distance.ToString(), new Vector2(1160 - (font.MeasureString(Main.Leaderboard.FriendsBest.Distance.ToString()).X * 0.65f), 110), Color.Black, 0f, new Vector2(), 0.65f, SpriteEffects.None, 0);
        }
    }
}
