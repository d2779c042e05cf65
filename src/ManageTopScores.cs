/*
 * Holds leaderboard data. PreLoaded and TopPreLoaded are marked Serializable and hold score
 * records of gamertag, integer distance and avatar body type. TopScore is one entry with a float
 * distance, rank, ordinal text and avatar data. ManageTopScores keeps a fixed array of 101
 * TopScore slots. Sort orders the slots by distance, gives the largest distance rank 1, offsets
 * some avatars sideways and writes ordinal rank strings such as "1st". The gamertag lookups scan
 * the same array.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.IO.IsolatedStorage;
using LGSE.Helpers;

namespace AC
{
    [Serializable]
    public class PreLoaded
    {
        public List<TopPreLoaded> PreLoadedList { get; set; }
    }

    [Serializable]
    public class TopPreLoaded
    {
        public string GamerTag;
        public int Distance;
        public AvatarBodyType BodyType;
    }

    /// <summary>
    /// One leaderboard row. Sort derives Position and PositionString from the row's place after
    /// sorting by Distance.
    /// </summary>
    class TopScore
    {
        public string GamerTag { get; set; }
        public float Distance { get; set; }
        public int Position { get; set; }
        public string PositionString { get; set; }
        public AvatarDescription AvatarDescription { get; set; }
        public AvatarTopScore AvatarTopScore { get; set; }
    }

    /// <summary>
    /// Class to manage finding and sorting scores
    /// </summary>
    class ManageTopScores
    {
        SpriteFont font;

        /// <summary>
        /// Fixed at 101 slots, so Sort produces ranks 101 down to 1.
        /// </summary>
        private TopScore[] topScores = new TopScore[101];

        /// <summary>
        /// Constructor
        /// </summary>
        public ManageTopScores(Game game)
        {
            font = game.Content.Load<SpriteFont>(@"Fonts/TopScores");

            AvatarAnimation[] anims = new AvatarAnimation[8];
            anims[0] = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            anims[1] = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            anims[2] = new AvatarAnimation(AvatarAnimationPreset.Stand2);
            anims[3] = new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh);
            anims[4] = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
            anims[5] = new AvatarAnimation(AvatarAnimationPreset.FemaleConfused);
            anims[6] = new AvatarAnimation(AvatarAnimationPreset.Wave);
            anims[7] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
        }

        public void AddScore(AvatarDescription desc, string gamerTag, float distance, bool individual)
        {
        }

        public void UpdateAll()
        {

        }

        /// <summary>
        /// Scans every slot and compares gamertags with string ==, which is an ordinal,
        /// case-sensitive match.
        /// </summary>
        private bool DoesPlayerExist(string gamerTag)
        {
            for (int i = 0; i < topScores.Length; i++)
            {
                if (topScores[i].GamerTag == gamerTag)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first slot whose gamertag matches, or null if no slot matches.
        /// </summary>
        private TopScore GetPlayer(string gamerTag)
        {
            for (int i = 0; i < topScores.Length; i++)
            {
                if (topScores[i].GamerTag == gamerTag)
                    return topScores[i];
            }
            return null;
        }

        private void Sort()
        {
            // OrderBy sorts ascending, so index 0 holds the smallest distance.
            topScores = topScores.OrderBy(x => x.Distance).ToArray();
            for (int i = 0; i < topScores.Length; i++)
            {
                // The rank is the reverse of the index. Index 0 gets 101 and index 100 gets 1, so
                // the longest distance ranks first.
                topScores[i].Position = 101 - i;

                // Update player position
                topScores[i].AvatarTopScore.Position = new Vector3(-1, 0, topScores[i].AvatarTopScore.Position.Z);
                // Each entry was reset to x = −1 above. If this entry's Z is more than 1 below the
                // previous entry's Z, the previous entry is moved to x = −2. For example, a
                // previous Z of 5 and a current Z of 3.5 give a gap of −1.5, so the previous entry
                // shifts.
                if (i > 0)
                {
                    float gap = topScores[i].AvatarTopScore.Position.Z - topScores[i - 1].AvatarTopScore.Position.Z;
                    if (gap < -1f)
                        topScores[i - 1].AvatarTopScore.Position = new Vector3(-2, 0, topScores[i - 1].AvatarTopScore.Position.Z);
                }

                // Find last character
                string lastChar = "th";
                int lastDigit;
                // Only the last digit is kept. For example, 23 gives 3 and so "rd", while 101 gives
                // 1 and so "st".
                if (topScores[i].Position > 9)
                    lastDigit = Convert.ToInt16(topScores[i].Position.ToString().Remove(0, topScores[i].Position.ToString().Length - 1));
                else
                    lastDigit = topScores[i].Position;

                // Positions run only from 1 to 101, so 11, 12 and 13 are the only teen ranks that
                // need "th" instead of "st", "nd" or "rd".
                switch (lastDigit)
                {
                    case 0: lastChar = "th"; break;
                    case 1:
                        if (topScores[i].Position == 11)
                            lastChar = "th";
                        else
                            lastChar = "st";
                        break;
                    case 2:
                        if (topScores[i].Position == 12)
                            lastChar = "th";
                        else
                            lastChar = "nd";
                        break;
                    case 3:
                        if (topScores[i].Position == 13)
                            lastChar = "th";
                        else
                            lastChar = "rd";
                        break;
                    case 4: lastChar = "th"; break;
                    case 5: lastChar = "th"; break;
                    case 6: lastChar = "th"; break;
                    case 7: lastChar = "th"; break;
                    case 8: lastChar = "th"; break;
                    case 9: lastChar = "th"; break;
                }

                // For example, Position 22 has last digit 2 and is not 12, so it gives "22nd".
                topScores[i].PositionString = topScores[i].Position + lastChar;
            }
        }

        public void Update(GameTime gameTime, Player player)
        {
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Player player)
        {
        }

        public void Draw2D(GameTime gameTime, SpriteBatch spriteBatch, Player player)
        {
        }
    }
}
