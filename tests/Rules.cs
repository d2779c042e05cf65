/*
 * Checks the game's rules at their edges on a headless game. Most tests build a GameRun, set the
 * state they need straight into the game's objects or drive pad One, and then assert on public
 * fields, or on private fields read through GameRun.Get. WithTable and WithPlayer each start a run
 * and set up one part of the game; the caller owns the returned run and must dispose it so the
 * statics, the pad and the storage folder are put back. The tests share static game state, so they
 * depend on the assembly's setting that turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using LGSE;
using LGSE.Components;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace AC.Tests
{
    /// <summary>The rules the jobs rest on, each tested at its edges.</summary>
    public class Rules
    {
        /// <summary>
        /// One frame at 60 frames a second: 166667 ticks is about 16.67 ms, so a speed of 1500
        /// moves 25 units per frame.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667), TimeSpan.Zero, TimeSpan.FromTicks(166667));

        /// <summary>
        /// Each row gives the gamer's distance in the saved table (-1 for no entry), their saved
        /// personal best, and the distance the merged table should keep for them, which is the
        /// higher of the two.
        /// </summary>
        [Theory]
        [InlineData(100, 3000, 3000)]
        [InlineData(3000, 100, 3000)]
        [InlineData(-1, 2500, 2500)]
        public void LoadHiScoresMergesThePersonalBestSortsAndKeepsTheBest100(int inTable, int personalBest, int expected)
        {
            using (GameRun run = new GameRun())
            {
                Leaderboard saved = new Leaderboard();
                // 104 other gamers at 10, 20, ... 1040, which is more than the table keeps, so
                // loading has to trim it.
                saved.Top100 = Enumerable.Range(1, 104).Select(i => new TopXML("Gamer" + i, i * 10, null)).ToList();
                if (inTable >= 0)
                {
                    saved.Top100.Add(new TopXML(GameRun.Gamertag, inTable, null));
                }
                saved.PersonalBest = new TopXML(GameRun.Gamertag, personalBest, null);
                // The file is written before boot so the table is already on disk when the game
                // loads it.
                Directory.CreateDirectory(run.Container);
                using (FileStream file = File.Create(Path.Combine(run.Container, "Top100.xml")))
                {
                    new XmlSerializer(typeof(Leaderboard)).Serialize(file, saved);
                }

                run.BootToMainMenu();

                List<TopXML> top = Main.Leaderboard.Top100;
                Assert.Equal(100, top.Count);
                Assert.Equal(top.OrderByDescending(t => t.Distance).Select(t => t.Distance), top.Select(t => t.Distance));
                Assert.Equal(expected, top.Single(t => t.GamerTag == GameRun.Gamertag).Distance);
                // With the gamer's single entry, 104 + 1 = 105 entries are loaded, so the five
                // lowest (10 to 50) are dropped and 60 is the last one kept.
                Assert.Equal(60, top.Last().Distance);
            }
        }

        /// <summary>A started game (one frame: content and camera loaded) with a table of count scores, 100 apart from 100.</summary>
        static GameRun WithTable(int count, out TopScoreManager manager)
        {
            // The started run also leaves Main.Leaderboard set to the new table; the manager is
            // built only after the table is in place.
            GameRun run = new GameRun();
            // One frame loads the content and the camera that the score manager uses.
            run.Step(1);
            GameHelper.ControllingPlayer = PlayerIndex.One;
            Main.Leaderboard = new Leaderboard();
            // Gamer1 to Gamer{count} at 100, 200, ... count × 100, already in descending order
            // when read from the end.
            Main.Leaderboard.Top100 = Enumerable.Range(1, count).Select(i => new TopXML("Gamer" + i, i * 100, null)).ToList();
            Main.Leaderboard.TopFriends = new List<TopXML>();
            manager = new TopScoreManager(run.Game);
            return run;
        }

        /// <summary>
        /// With 20 scores from 100 to 2000: a new gamer is added at any distance while the table
        /// has room (21 entries), while Gamer3, already at 300, rises to 2500 but keeps 300 when
        /// given 200 (still 20 entries).
        /// </summary>
        [Theory]
        [InlineData("NewGamer", 1050, 21, 1050)]
        [InlineData("NewGamer", 5, 21, 5)]
        [InlineData("Gamer3", 2500, 20, 2500)]
        [InlineData("Gamer3", 200, 20, 300)]
        public void AddScoreAddsANewGamerAndOnlyRaisesAnExistingOne(string gamertag, int distance, int count, int kept)
        {
            TopScoreManager manager;
            using (WithTable(20, out manager))
            {
                manager.AddScore(gamertag, distance, AvatarDescription.CreateRandom().Description, false);

                List<TopXML> top = Main.Leaderboard.Top100;
                Assert.Equal(count, top.Count);
                Assert.Equal(kept, top.Single(t => t.GamerTag == gamertag).Distance);
                Assert.Equal(top.OrderByDescending(t => t.Distance).Select(t => t.Distance), top.Select(t => t.Distance));
            }
        }

        /// <summary>
        /// The table is full at 100 to 10000, so the new 150 pushes out the 100 and becomes the
        /// lowest entry.
        /// </summary>
        [Fact]
        public void AddScoreDropsTheLowestOfAFullTable()
        {
            TopScoreManager manager;
            using (WithTable(100, out manager))
            {
                manager.AddScore("NewGamer", 150, AvatarDescription.CreateRandom().Description, false);

                Assert.Equal(100, Main.Leaderboard.Top100.Count);
                Assert.Equal(150, Main.Leaderboard.Top100.Last().Distance);
                Assert.DoesNotContain(Main.Leaderboard.Top100, t => t.Distance == 100);
            }
        }

        /// <summary>
        /// A lower later score (600) must not replace the gamer's earlier 700 in the friends list,
        /// the friends' best, or the top 100.
        /// </summary>
        [Fact]
        public void AddScoreKeepsTheOwnBestAmongFriends()
        {
            TopScoreManager manager;
            using (WithTable(20, out manager))
            {
                byte[] avatar = AvatarDescription.CreateRandom().Description;
                manager.AddScore(GameRun.Gamertag, 700, avatar, false);
                manager.AddScore(GameRun.Gamertag, 600, avatar, false);

                Assert.Equal(700, Main.Leaderboard.TopFriends.Single().Distance);
                Assert.Equal(700, Main.Leaderboard.FriendsBest.Distance);
                Assert.Equal(700, Main.Leaderboard.Top100.Single(t => t.GamerTag == GameRun.Gamertag).Distance);
            }
        }

        /// <summary>
        /// With 25 scores, rank r holds distance (26 − r) × 100: rank 1 is 2500 and rank 22 is 400;
        /// 11 to 13 take "th" while 21 and 22 take "st" and "nd".
        /// </summary>
        [Theory]
        [InlineData(1, "1st")]
        [InlineData(2, "2nd")]
        [InlineData(3, "3rd")]
        [InlineData(11, "11th")]
        [InlineData(12, "12th")]
        [InlineData(13, "13th")]
        [InlineData(21, "21st")]
        [InlineData(22, "22nd")]
        public void RankLabels(int rank, string label)
        {
            TopScoreManager manager;
            using (WithTable(25, out manager))
            {
                AvatarTopScore[] avatars = GameRun.Get<AvatarTopScore[]>(manager, "avatarTopScore");
                Assert.Equal(label, avatars.Single(a => a.Distance == (26 - rank) * 100).PositionDescription);
            }
        }

        /// <summary>A player of a started game, in flight (not aiming).</summary>
        static GameRun WithPlayer(out Player player)
        {
            // The player is built apart from any game screen, so its updates run without the
            // gameplay screen around it.
            GameRun run = new GameRun();
            run.Step(1);
            player = new Player(run.Game);
            player.LoadContent(run.Game.Content);
            // Not aiming puts the player in flight, the state in which bounces and ground contact
            // apply.
            player.isAiming = false;
            return run;
        }

        /// <summary>
        /// Each row gives the speed, the sign of the vertical velocity and the pitch in degrees
        /// before an animal bounce, then the speed and pitch expected after it: a slow downward
        /// flight rises to 250 at 25°, an upward one to 1500 at 40°, and 3000 is kept as it is.
        /// </summary>
        [Theory]
        [InlineData(100, -1, 0, 250, 25)]
        [InlineData(100, 1, 0, 1500, 40)]
        [InlineData(1000, 1, -60, 1500, 60)]
        [InlineData(3000, -1, 30, 3000, 25)]
        public void AnAnimalBounceKeepsItsFloors(float speed, float velocityY, float pitch, float expectedSpeed, float expectedPitch)
        {
            Player player;
            using (WithPlayer(out player))
            {
                player.JumpSpeed = speed;
                player.Velocity = new Vector3(0, velocityY, -10);
                player.Rotation = new Vector3(MathHelper.ToRadians(pitch), 0, 0);

                player.BouncePlayer(Frame, 1f);

                // The speed may land up to 2% under or 1% over the expected value.
                Assert.InRange(player.JumpSpeed, expectedSpeed * 0.98f, expectedSpeed * 1.01f);
                Assert.Equal(expectedPitch, MathHelper.ToDegrees(player.Rotation.X), 3);
                // The new velocity must point along the new pitch, heading toward −Z: at 1500 and
                // 40°, 25 units per frame gives Y ≈ 16.07 and Z ≈ −19.15.
                float along = (float)Frame.ElapsedGameTime.TotalSeconds * player.JumpSpeed;
                Assert.Equal(Math.Sin(player.Rotation.X) * along, player.Velocity.Y, 3);
                Assert.Equal(-Math.Cos(player.Rotation.X) * along, player.Velocity.Z, 3);
            }
        }

        [Fact]
        public void BounceBackAndUnderBounceTurnTheFlight()
        {
            Player player;
            using (WithPlayer(out player))
            {
                // Z velocity −30 becomes +10, so a bounce back turns the flight around and counts
                // as one animal hit.
                player.Velocity = new Vector3(0, -3, -30);
                player.BounceBack(Frame);
                Assert.Equal(10f, player.Velocity.Z, 3);
                Assert.Equal(1f, player.AnimalHitsInARow);

                player.JumpSpeed = 1000;
                player.Rotation = new Vector3(MathHelper.ToRadians(60), 0, 0);
                // An under-bounce turns a 60° climb into a 25° dive.
                player.UnderBouncePlayer(Frame, 1f);
                Assert.Equal(-25f, MathHelper.ToDegrees(player.Rotation.X), 3);
                Assert.True(player.Velocity.Y < 0);

                // With no velocity at all, the bounce must change neither the velocity nor the
                // speed.
                player.Velocity = new Vector3(0, 0, 0);
                player.JumpSpeed = 1000;
                player.BouncePlayer(Frame, 1f);
                Assert.Equal(new Vector3(0, 0, 0), player.Velocity);
                Assert.Equal(1000f, player.JumpSpeed);
            }
        }

        [Fact]
        public void TheGroundBouncesAFastFlightAndEndsTheTurnAfterARest()
        {
            Player player;
            using (WithPlayer(out player))
            {
                player.JumpSpeed = 1000;
                // The player starts just above the ground height of −1 and moves down, so one
                // update reaches the ground.
                player.Position = new Vector3(0, -0.95f, -50);
                player.Velocity = new Vector3(0, -5, -10);
                player.Rotation = new Vector3(MathHelper.ToRadians(-30), 0, 0);
                player.Update(Frame);
                Assert.True(player.CollideWithGround);
                Assert.Equal(-1f, player.Position.Y);
                // The ground keeps 80% of the speed (1000 to 800) and sends the flight back up.
                Assert.Equal(800f, player.JumpSpeed, 2);
                Assert.True(player.Velocity.Y > 0);

                // A slow roll along the ground: within 100 frames it comes to rest on Z, but the
                // turn ends only after some further frames of rest, which this test puts within
                // the next 10.
                player.Velocity = new Vector3(0, -1, -0.1f);
                player.Position = new Vector3(0, -1, -50);
                for (int i = 0; i < 100; i++)
                {
                    player.Update(Frame);
                }
                Assert.Equal(0f, player.Velocity.Z);
                Assert.False(Main.TurnEnded);
                for (int i = 0; i < 10; i++)
                {
                    player.Update(Frame);
                }
                Assert.True(Main.TurnEnded);
            }
        }

        [Fact]
        public void AnAnimalHitZoneBouncesOncePerPass()
        {
            Player player;
            using (GameRun run = WithPlayer(out player))
            {
                SpriteBatch batch = new SpriteBatch(run.Game.GraphicsDevice);
                player.Position = new Vector3(0, 0, -100);
                // The test reads BoundingSphere only after an UpdatePosition and Draw pair, both
                // before and after the lift.
                player.UpdatePosition(Frame);
                player.Draw(Frame, batch);
                // The tortoise's body box spans heights 0.37 to 2.07; the player's sphere is lifted into it.
                player.Position += new Vector3(0, 1.2f - player.BoundingSphere.Center.Y, 0);
                player.UpdatePosition(Frame);
                player.Draw(Frame, batch);

                Tortoise tortoise = new Tortoise();
                tortoise.LoadContent(run.Game.Content);
                // The tortoise is placed under the sphere's center, and its two updates come
                // before any collision check.
                tortoise.Position = new Vector3(player.BoundingSphere.Center.X, 0, player.BoundingSphere.Center.Z);
                tortoise.Update(Frame);
                tortoise.Update(Frame);

                player.JumpSpeed = 1000;
                player.Velocity = new Vector3(0, -2, -10);
                // The first touch in a pass counts one hit and sends the player upward.
                tortoise.Collisions(player, Frame, 1f);
                Assert.True(tortoise.CollideOnce);
                Assert.Equal(1f, player.AnimalHitsInARow);
                Assert.True(player.Velocity.Y > 0);

                // A second check during the same pass must not count again.
                tortoise.Collisions(player, Frame, 1f);
                Assert.Equal(1f, player.AnimalHitsInARow);

                // A ground touch lets the same zone count a second hit.
                player.CollideWithGround = true;
                tortoise.Collisions(player, Frame, 1f);
                Assert.Equal(2f, player.AnimalHitsInARow);
                player.CollideWithGround = false;

                // Once the tortoise is moved away, the pass ends and the player's velocity is left
                // untouched.
                tortoise.Position = new Vector3(0, 0, -200);
                tortoise.Update(Frame);
                tortoise.Update(Frame);
                Vector3 velocity = player.Velocity;
                tortoise.Collisions(player, Frame, 1f);
                Assert.False(tortoise.CollideOnce);
                Assert.Equal(velocity, player.Velocity);
            }
        }

        /// <summary>
        /// Each row names a private field of the gameplay screen, the box inside it and a depth;
        /// the laugh cue must be played exactly once even though the neck stays in the zone for 300
        /// frames.
        /// </summary>
        [Theory]
        [InlineData("poo", "hitbox", -300f)]
        [InlineData("elephant", "assBox", -450f)]
        public void TheHyenaLaughsOnceWhenItPopsUp(string part, string box, float z)
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                GameplayScreen game = run.StartGame();
                // The first press starts aiming and the second one fires.
                run.Press(Buttons.A);
                run.Press(Buttons.A);
                // The flight is moved to the spot instead of flown there; the neck then meets the zone.
                run.Player.Position = new Vector3(0, 5, z);
                run.Step(2);
                BoundingBox target = GameRun.Get<BoundingBox>(GameRun.Get<object>(game, part), box);
                // Shifts the player by the gap between the box center and the neck sphere's
                // center, so the neck lands in the middle of the box.
                run.Player.Position += (target.Min + target.Max) / 2 - run.Player.NeckSphere.Center;
                run.Step(300);

                // The audio engine's private Plays dictionary counts the plays of each cue by
                // name.
                Dictionary<string, int> plays = GameRun.Get<Dictionary<string, int>>(GameRun.Get<AudioEngine>(run.Game, "engine"), "Plays");
                Assert.Equal(1, plays["HyenasLaugh"]);
            }
        }

        [Fact]
        public void TheLevelDrawsItsTreesLayerOverTheBlueTrees()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                Level level = GameRun.Get<Level>(run.StartGame(), "level");
                Texture2D trees = GameRun.Get<Texture2D>(level, "trees");
                // Painting the trees texture solid red makes its layer easy to pick out in the
                // frame.
                trees.SetData(Enumerable.Repeat(Color.Red, trees.Width * trees.Height).ToArray());
                run.Step(1);

                // The back buffer is read through a private property as a bitmap of the frame just
                // drawn.
                System.Drawing.Bitmap screen = (System.Drawing.Bitmap)typeof(GraphicsDevice).GetProperty("BackBuffer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(run.Game.GraphicsDevice, null);
                // A red pixel at (640, 300) shows that the trees layer was drawn last at that
                // point.
                Assert.Equal(System.Drawing.Color.Red.ToArgb(), screen.GetPixel(640, 300).ToArgb());
            }
        }

        /// <summary>
        /// Each row gives the start position, the fade length in seconds, the direction, the frame
        /// count, and the position and return value expected at the end: 30 frames of a one-second
        /// fade move 0 to 0.5 and still report running.
        /// </summary>
        [Theory]
        [InlineData(0f, 1.0, 1, 30, 0.5f, true)]
        [InlineData(0.9f, 0.5, 1, 6, 1f, false)]
        [InlineData(0.1f, 0.5, -1, 6, 0f, false)]
        [InlineData(0.3f, 0.0, 1, 1, 1f, false)]
        public void FadeTimerStopsExactlyAtItsEnds(float start, double seconds, int direction, int frames, float end, bool running)
        {
            FadeTimer timer = new FadeTimer();
            timer.TransitionPosition = start;
            // The last frame's return value is the one that is checked.
            bool result = true;
            for (int i = 0; i < frames; i++)
            {
                // At 0.5 s a frame moves 1/30, so 6 frames move 0.2: 0.9 stops at 1 and 0.1 stops
                // at 0, and each then reports that it is done; a zero length jumps to the end on
                // the first frame.
                result = timer.UpdateTransition(Frame, TimeSpan.FromSeconds(seconds), direction);
            }
            Assert.Equal(end, timer.TransitionPosition, 4);
            Assert.Equal(running, result);
        }

        [Fact]
        public void InputStateSeesAPressOnlyOnItsFirstFrame()
        {
            InputState input = new InputState();
            PlayerIndex pad;
            try
            {
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
                input.Update();
                // A button counts as new only on the first update that sees it held.
                Assert.True(input.IsNewButtonPress(Buttons.A, PlayerIndex.One));
                input.Update();
                Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One));

                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0));
                GamePad.SetState(PlayerIndex.Two, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A));
                input.Update();
                Assert.False(input.IsNewButtonPress(Buttons.A, PlayerIndex.One));
                // A null player accepts a press from any pad and reports which pad sent it through
                // the out value.
                Assert.True(input.IsNewButtonPress(Buttons.A, null, out pad));
                Assert.Equal(PlayerIndex.Two, pad);
            }
            finally
            {
                // Pad Two is cleared here too, since GameRun puts back only pad One.
                GamePad.ClearState(PlayerIndex.One);
                GamePad.ClearState(PlayerIndex.Two);
            }
        }

        [Theory]
        [InlineData(10, 1, 9, false)]
        [InlineData(10, 1, 10, true)]
        public void AwardProgressUnlocksAtTheNeededAmount(int needed, int amount, int times, bool unlocked)
        {
            // The awards component gets a plain Game.
            AwardsComponent awards = new AwardsComponent(new Game());
            Award award = new Award();
            award.Name = "Dung Beetle";
            award.ProgressNeeded = needed;
            awards.Awards.Add(award);
            for (int i = 0; i < times; i++)
            {
                awards.AddAwardProgress(award, "Player1", amount);
            }
            // Nine single steps toward 10 leave the award locked and the tenth unlocks it;
            // progress is kept for each player name, so "Player2" has none.
            Assert.Equal(unlocked, awards.IsAwardUnlocked(award, "Player1"));
            Assert.False(awards.IsAwardUnlocked(award, "Player2"));
        }
    }
}
