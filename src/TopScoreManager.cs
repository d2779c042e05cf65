/*
 * Places leaderboard scores in the world as avatars standing at their distances, and labels them
 * on screen. The constructor copies Main.Leaderboard.Top100 into 101 slots and up to five
 * TopFriends entries into a second array, then Sort orders the slots and gives each a rank label.
 * AddScore merges a new or improved score into the slots and the shared leaderboard lists,
 * optionally broadcasting it, and AddNetworkScores feeds received scores through it. Update, Draw
 * and Draw2D touch only avatars near the player's Z, and Unload releases both arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using LGSE;
using LGSE.Helpers;

namespace AC
{
    class TopScoreManager
    {

        SpriteFont font;
        /// <summary>
        /// Holds 101 slots: room for each Top100 entry plus the spare slot 0, which AddScore
        /// overwrites with a newcomer before Sort moves it into place.
        /// </summary>
        AvatarTopScore[] avatarTopScore = new AvatarTopScore[101];
        /// <summary>
        /// Fixed at five slots, so the constructor shows only the five best friend scores of
        /// TopFriends.
        /// </summary>
        AvatarTopScore[] avatarFriendsTopScores = new AvatarTopScore[5];

        public TopScoreManager(Game game)
        {
            // Load font
            font = game.Content.Load<SpriteFont>("Fonts/TopScores");

            // One set of eight animation presets is built here, and every one of the 106
            // AvatarTopScore objects is constructed with this same array.
            AvatarAnimation[] avatarAnimation = new AvatarAnimation[8];
            avatarAnimation[0] = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            avatarAnimation[1] = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            avatarAnimation[2] = new AvatarAnimation(AvatarAnimationPreset.Stand2);
            avatarAnimation[3] = new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh);
            avatarAnimation[4] = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
            avatarAnimation[5] = new AvatarAnimation(AvatarAnimationPreset.FemaleConfused);
            avatarAnimation[6] = new AvatarAnimation(AvatarAnimationPreset.Wave);
            avatarAnimation[7] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);

            // Initialize Top
            for (int i = 0; i < avatarTopScore.Length; i++)
            {
                avatarTopScore[i] = new AvatarTopScore(avatarAnimation);
            }

            //Initialize Top For Friends
            for (int i = 0; i < avatarFriendsTopScores.Length; i++)
            {
                avatarFriendsTopScores[i] = new AvatarTopScore(avatarAnimation);
            }

            // x is the next slot to fill, so entries land in Top100 order; the Sort call at the
            // end rearranges them by distance.
            int x = 0;
            // Copy score from online to avatarTopScore.

            foreach (TopXML item in Main.Leaderboard.Top100)
            {
                // Avatars stand at Z = -distance, so a score of 120 places its avatar at (-1, 0,
                // -120).
                avatarTopScore[x].Position = new Vector3(-1, 0, item.Distance * -1);
                avatarTopScore[x].Distance = item.Distance;
                avatarTopScore[x].GamerTag = item.GamerTag;
                if (item.AvatarDescription != null)
                {
                    avatarTopScore[x].AvatarDescription = new AvatarDescription(item.AvatarDescription);
                }
                x++;
            }

            x = 0;

            foreach (TopXML item in Main.Leaderboard.TopFriends)
            {
                // TopFriends is sorted best-first, so the five best fill the slots.
                if (x >= avatarFriendsTopScores.Length) break;
                avatarFriendsTopScores[x].Position = new Vector3(-1, 0, item.Distance * -1);
                avatarFriendsTopScores[x].Distance = item.Distance;
                avatarFriendsTopScores[x].GamerTag = item.GamerTag;
                if (item.AvatarDescription != null)
                {
                    avatarFriendsTopScores[x].AvatarDescription = new AvatarDescription(item.AvatarDescription);
                }

                // The friend gets isVisible false when any Top100 entry has the same distance; the
                // match is by distance alone, not by gamer tag.
                foreach (TopXML item2 in Main.Leaderboard.Top100)
                {
                    if (item2.Distance == item.Distance)
                    {
                        avatarFriendsTopScores[x].isVisible = false;
                    }
                }

                x++;
            }

            // Sorting here puts the lowest distance in slot 0 and assigns every rank label before
            // the first AddScore or Draw2D call.
            Sort();
        }

        /// <summary>
        /// Unloads every avatar in both arrays and then nulls them. Update checks for null and
        /// returns, and the null checks here turn a second Unload into a no-op.
        /// </summary>
        public void Unload()
        {
            if (avatarTopScore != null)
            {
                foreach(AvatarTopScore item in avatarTopScore)
                {
                    item.Unload();
                }
            }
            if (avatarFriendsTopScores != null)
            {
                foreach (AvatarTopScore item in avatarFriendsTopScores)
                {
                    item.Unload();
                }
            }

            avatarTopScore = null;
            avatarFriendsTopScores = null;
        }

        /// <summary>
        /// Received scores go through AddScore with sendLive false, so they are not broadcast
        /// again. Clearing the list afterwards means each score is merged only once.
        /// </summary>
        public void AddNetworkScores()
        {
            // receive from network
            if (Main.LeaderboardNetwork.NetworkScoreList.Count > 0)
            {
                foreach (TopXML item in Main.LeaderboardNetwork.NetworkScoreList)
                {
                    AddScore(item.GamerTag, item.Distance, item.AvatarDescription, false);
                }

                Main.LeaderboardNetwork.NetworkScoreList.Clear();
            }
        }

        /// <summary>
        /// An existing gamer tag is only ever raised: a lower or equal distance leaves the slots
        /// and Top100 unchanged and sends nothing. When sendLive is set and a session exists, each
        /// non-guest local gamer sends a reliable packet with the int 1, the gamer tag, the
        /// distance and the avatar bytes.
        /// </summary>
        public void AddScore(string gamerTag, int distance, byte[] avatarDescription, bool sendLive)
        {
            // Online top 100
            AvatarTopScore avatarTop = null;

            // Looks the tag up among the display slots; when several slots match, the first is
            // used.
            if (avatarTopScore.Where(x => x.GamerTag == gamerTag).Count() > 0)
                avatarTop = avatarTopScore.Where(x => x.GamerTag == gamerTag).First();

            if (avatarTop != null)
            {
                if (distance > avatarTop.Distance)
                {
                    avatarTop.Distance = distance;

                    // The Top100 entry is updated only if one with this tag exists, and the
                    // broadcast happens only inside that case.
                    if (Main.Leaderboard.Top100.Where(x => x.GamerTag == gamerTag).Count() > 0)
                    {
                        TopXML top100XML = Main.Leaderboard.Top100.Where(x => x.GamerTag == gamerTag).First();
                        top100XML.Distance = distance;

                        if (sendLive)
                        {
                            if (Main.LIVE.NetworkSession != null)
                            {
                                foreach (LocalNetworkGamer gamer in Main.LIVE.NetworkSession.LocalGamers)
                                {
                                    if (!gamer.IsGuest)
                                    {
                                        Main.LIVE.PacketWriter.Write((int)1);
                                        Main.LIVE.PacketWriter.Write(gamerTag);
                                        Main.LIVE.PacketWriter.Write(distance);
                                        Main.LIVE.PacketWriter.Write(avatarDescription);
                                        gamer.SendData(Main.LIVE.PacketWriter, SendDataOptions.Reliable);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // After Sort, slot 0 holds the smallest distance, so a newcomer takes its place.
                // For example, with slots at 0, 40 and 90, a new 60 replaces the 0, and Sort then
                // orders 40, 60, 90.
                avatarTopScore[0].AvatarDescription = new AvatarDescription(avatarDescription);
                avatarTopScore[0].Distance = distance;
                avatarTopScore[0].GamerTag = gamerTag;
                avatarTopScore[0].Position = new Vector3(-1, 0, distance * -1);

                // In either branch the new entry is appended to Top100 and broadcast; the trim
                // below decides whether it stays.
                if (Main.Leaderboard.Top100.Where(x => x.Distance < distance).Count() > 0)
                {
                    Main.Leaderboard.Top100.Add(new TopXML(gamerTag, distance, avatarTopScore[0].AvatarDescription.Description));

                    if (sendLive)
                    {
                        if (Main.LIVE.NetworkSession != null)
                        {
                            foreach (LocalNetworkGamer gamer in Main.LIVE.NetworkSession.LocalGamers)
                            {
                                if (!gamer.IsGuest)
                                {
                                    Main.LIVE.PacketWriter.Write((int)1);
                                    Main.LIVE.PacketWriter.Write(gamerTag);
                                    Main.LIVE.PacketWriter.Write(distance);
                                    Main.LIVE.PacketWriter.Write(avatarDescription);
                                    gamer.SendData(Main.LIVE.PacketWriter, SendDataOptions.Reliable);
                                }
                            }
                        }
                    }
                }
                else
                {
                    Main.Leaderboard.Top100.Add(new TopXML(gamerTag, distance, avatarTopScore[0].AvatarDescription.Description));

                    if (sendLive)
                    {
                        if (Main.LIVE.NetworkSession != null)
                        {
                            foreach (LocalNetworkGamer gamer in Main.LIVE.NetworkSession.LocalGamers)
                            {
                                if (!gamer.IsGuest)
                                {
                                    Main.LIVE.PacketWriter.Write((int)1);
                                    Main.LIVE.PacketWriter.Write(gamerTag);
                                    Main.LIVE.PacketWriter.Write(distance);
                                    Main.LIVE.PacketWriter.Write(avatarDescription);
                                    gamer.SendData(Main.LIVE.PacketWriter, SendDataOptions.Reliable);
                                }
                            }
                        }
                    }
                }
            }

            // Sort reassigns slot positions and rank labels. Top100 is then ordered best-first and
            // cut to 100 entries, so with 101 entries RemoveRange(100, 1) drops the lowest.
            Sort();

            Main.Leaderboard.Top100 = Main.Leaderboard.Top100.OrderByDescending(x => x.Distance).ToList();
            if (Main.Leaderboard.Top100.Count > 100)
            {
                Main.Leaderboard.Top100.RemoveRange(100, Main.Leaderboard.Top100.Count - 100);
            }

            // Online top for friends.
            if (Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag == gamerTag)
            {
                if (Main.Leaderboard.TopFriends.Where(x => x.GamerTag == gamerTag).Count() > 0)
                {
                    TopXML topfriendXML = Main.Leaderboard.TopFriends.Where(x => x.GamerTag == gamerTag).First();
                    if (topfriendXML.Distance < distance)
                        topfriendXML.Distance = distance;
                }
                else
                {
                    Main.Leaderboard.TopFriends.Add(new TopXML(gamerTag, distance, avatarDescription));
                }
            }

            // For a friend of the controlling player, an existing TopFriends entry takes the new
            // distance without comparing it to the stored one, and the loop stops at the first
            // matching friend.
            if (GameHelper.ValidProfileSignedInForLive(GameHelper.ControllingPlayer.Value))
            {
                foreach (FriendGamer friend in Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].GetFriends())
                {
                    if (friend.Gamertag == gamerTag)
                    {
                        if (Main.Leaderboard.TopFriends.Where(x => x.GamerTag == gamerTag).Count() > 0)
                        {
                            TopXML topfriendXML = Main.Leaderboard.TopFriends.Where(x => x.GamerTag == gamerTag).First();
                            topfriendXML.Distance = distance;
                        }
                        else
                        {
                            Main.Leaderboard.TopFriends.Add(new TopXML(gamerTag, distance, avatarDescription));
                        }
                        break;
                    }
                }
            }

            // Reordering best-first puts the best friend score at index 0, which FriendsBest reads
            // next.
            Main.Leaderboard.TopFriends = Main.Leaderboard.TopFriends.OrderByDescending(x => x.Distance).ToList();

            // When TopFriends is empty the index throws, the exception is swallowed, and
            // FriendsBest keeps its previous value.
            try
            {
                Main.Leaderboard.FriendsBest = Main.Leaderboard.TopFriends[0];
            }
            catch { }
        }

        /// <summary>
        /// An avatar animates only when its distance is positive and its Z (= -distance) lies
        /// strictly between player Z - 30 and player Z + 15. With the player at Z = -100 the window
        /// is -130 to -85, so distances from 86 to 129 animate and 80 does not.
        /// </summary>
        public void Update(GameTime gameTime, Player player)
        {
            // After Unload both arrays are null, so Update stops here.
            if (avatarTopScore == null) return;

            for (int i = 0; i < avatarTopScore.Length; i++)
            {
                if (avatarTopScore[i].Distance > 0 && player.Position.Z + 15 > (-avatarTopScore[i].Distance) && player.Position.Z - 30 < (-avatarTopScore[i].Distance))
                {
                    avatarTopScore[i].Update(gameTime);
                }
            }

            if (avatarFriendsTopScores == null) return;

            for (int i = 0; i < avatarFriendsTopScores.Length; i++)
            {
                if (avatarFriendsTopScores[i].Distance > 0 && player.Position.Z + 15 > (-avatarFriendsTopScores[i].Distance) && player.Position.Z - 30 < (-avatarFriendsTopScores[i].Distance))
                {
                    avatarFriendsTopScores[i].Update(gameTime);
                }
            }
        }

        /// <summary>
        /// Uses the same distance window as Update and also skips any slot whose gamer tag is the
        /// controlling player's, so the local player's own score is not drawn as an avatar.
        /// </summary>
        public void Draw(GameTime gameTime, Player player)
        {
            for (int i = 0; i < avatarTopScore.Length; i++)
            {
                if (avatarTopScore[i].GamerTag != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag &&
                    avatarTopScore[i].Distance > 0 &&
                    player.Position.Z + 15 > (-avatarTopScore[i].Distance) && 
                    player.Position.Z - 30 < (-avatarTopScore[i].Distance)
                    )
                {
                    avatarTopScore[i].Draw(gameTime);
                }
            }

            for (int i = 0; i < avatarFriendsTopScores.Length; i++)
            {
                if (avatarFriendsTopScores[i].GamerTag != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag && 
                    avatarFriendsTopScores[i].Distance > 0 &&
                    player.Position.Z + 15 > (-avatarFriendsTopScores[i].Distance) &&
                    player.Position.Z - 30 < (-avatarFriendsTopScores[i].Distance)
                    )
                {
                    avatarFriendsTopScores[i].Draw(gameTime);
                }
            }
        }

        public void Draw2D(GameTime gameTime, SpriteBatch spriteBatch, Player player)
        {
            for (int i = 0; i < avatarTopScore.Length; i++)
            {
                if (avatarTopScore[i].GamerTag != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag && 
                    avatarTopScore[i].Distance > 0 &&
                    player.Position.Z + 15 > (-avatarTopScore[i].Distance) &&
                    player.Position.Z - 30 < (-avatarTopScore[i].Distance)
                    )
                { 
                    // The label anchor is the world point (-1, 0, -distance), projected to screen
                    // pixels with an identity world matrix and the camera's view and projection.
                    Vector3 pos = Utils.Project(new Vector3(-1, 0, avatarTopScore[i].Distance * -1), 
                        Main.Graphics.GraphicsDevice.Viewport,
                        Main.Camera.ProjectionMatrix, Main.Camera.ViewMatrix, Matrix.Identity
                        );
                    // Each text is drawn twice, first in black one pixel right and down, then in
                    // white on top, which gives a drop shadow. X is centred by subtracting half
                    // the measured width, and Y sits 200 pixels above the projected point.
                    spriteBatch.DrawString(font, avatarTopScore[i].GamerTag,
                        new Vector2(pos.X - font.MeasureString(avatarTopScore[i].GamerTag).X / 2 + 1,
                                    pos.Y - 200 + 1
                                    ), Color.Black);
                    spriteBatch.DrawString(font, avatarTopScore[i].GamerTag,
                        new Vector2(pos.X - font.MeasureString(avatarTopScore[i].GamerTag).X / 2,
                                    pos.Y - 200
                                    ), Color.White);

                    // The rank label set by Sort goes one font line below the gamer tag, with the
                    // same shadow.
                    spriteBatch.DrawString(font, avatarTopScore[i].PositionDescription,
                        new Vector2(pos.X - font.MeasureString(avatarTopScore[i].PositionDescription).X / 2 + 1,
                                    pos.Y - 200 + font.LineSpacing + 1
                                    ), Color.Black);
                    spriteBatch.DrawString(font, avatarTopScore[i].PositionDescription,
                        new Vector2(pos.X - font.MeasureString(avatarTopScore[i].PositionDescription).X / 2,
                                    pos.Y - 200 + font.LineSpacing
                                    ), Color.White);
                }
            }

            for (int i = 0; i < avatarFriendsTopScores.Length; i++)
            {
                // Friend labels also require the isVisible flag set in the constructor, and they
                // show only the gamer tag, in red.
                if (avatarFriendsTopScores[i].isVisible &&
                    avatarFriendsTopScores[i].GamerTag != Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag && 
                    avatarFriendsTopScores[i].Distance > 0 &&
                    player.Position.Z + 15 > (-avatarFriendsTopScores[i].Distance) &&
                    player.Position.Z - 30 < (-avatarFriendsTopScores[i].Distance)
                    )
                {
                    Vector3 pos = Utils.Project(new Vector3(-1, 0, avatarFriendsTopScores[i].Distance * -1),
                        Main.Graphics.GraphicsDevice.Viewport,
                        Main.Camera.ProjectionMatrix, Main.Camera.ViewMatrix, Matrix.Identity
                        );
                    spriteBatch.DrawString(font, avatarFriendsTopScores[i].GamerTag,
                        new Vector2(pos.X - font.MeasureString(avatarFriendsTopScores[i].GamerTag).X / 2 + 1,
                                    pos.Y - 200 + 1
                                    ), Color.Black);
                    spriteBatch.DrawString(font, avatarFriendsTopScores[i].GamerTag,
                        new Vector2(pos.X - font.MeasureString(avatarFriendsTopScores[i].GamerTag).X / 2,
                                    pos.Y - 200
                                    ), Color.Red);
                }
            }
        }

        /// <summary>
        /// Sorts ascending, so index i holds rank 101 - i: index 100 is 1st and index 0 is the
        /// spare slot, ranked 101st.
        /// </summary>
        private void Sort()
        {
            // Sort into ascending order.
            avatarTopScore = avatarTopScore.OrderBy(x => x.Distance).ToArray(); 

            // Only slots with Z < 0, which means a positive distance, are repositioned and
            // labelled; other slots keep whatever PositionDescription they had.
            for (int i = 0; i < avatarTopScore.Length; i++)
            {
                if (avatarTopScore[i].Position.Z < 0)
                {
                    // Resetting X to -1 clears any shift left by an earlier Sort before the
                    // neighbour check below runs.
                    avatarTopScore[i].Position = new Vector3(-1, 0, avatarTopScore[i].Distance * -1);

                    if (i > 0)
                    {
                        // When two neighbouring avatars stand less than one unit apart, the lower
                        // one is moved to X = -2 so the two do not overlap.
                        if (avatarTopScore[i].Position.Z - avatarTopScore[i - 1].Position.Z > -1)
                        {
                            // Because the order is ascending, the difference is zero or negative.
                            // Equal distances of 50 and 50 give 0 and shift the lower-index
                            // avatar, while 50 and 51 give -1 and do not.
                            avatarTopScore[i - 1].Position = new Vector3(-2, 0, avatarTopScore[i - 1].Position.Z);
                        }
                    }

                    // Calculate suffix.
                    string suffix = "th";
                    // The suffix depends on the last digit of the rank, with 11, 12 and 13 taking
                    // "th". For example, 22 gives "nd", 12 gives "th", and 23 gives "rd".
                    int number = 101 - i;
                    string numString = number.ToString();
                    // numString keeps the full rank for the label while number is cut to its last
                    // digit. For example, i = 0 gives 101, whose last digit 1 yields "101st", and
                    // i = 100 yields "1st".
                    if (number > 9)
                        number = Convert.ToInt16(numString.Remove(0, numString.Length - 1));
                    switch (number)
                    {
                        case 1:
                            if (101 - i == 11)
                                suffix = "th";
                            else
                                suffix = "st";
                            break;
                        case 2:
                            if (101 - i == 12)
                                suffix = "th";
                            else
                                suffix = "nd";
                            break;
                        case 3:
                            suffix = (101 - i == 13) ? "th" : "rd";
                            break;
                        case 4: 
                        case 5:
                        case 6:
                        case 7:
                        case 8:
                        case 9:
                        case 0:
                            suffix = "th";
                            break;
                    }

                    avatarTopScore[i].PositionDescription = numString + suffix;
                }
            }
        }

    
    }
}
