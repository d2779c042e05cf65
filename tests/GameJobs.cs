using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace AC.Tests
{
    /// <summary>The game's jobs, each driven from its input (the pad, the environment) to its result.</summary>
    public class GameJobs
    {
        [Fact]
        public void BootsToTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToTitle();
                Assert.Equal(MenuState.Start, Main.MenuState);
                Assert.False(Main.isLoading);
                // The last entry of GetScreens is the one checked as the current screen, here the
                // title.
                Assert.IsType<StartScreen>(Main.ScreenManager.GetScreens().Last());
            }
        }

        [Fact]
        public void StartWithAProfileLoadsTheBundledScoresAndOpensTheMainMenu()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                Assert.Equal(MenuState.MainMenu, Main.MenuState);
                Assert.NotNull(GameHelper.StorageDeviceManager.Device);
                Assert.Equal(Path.Combine(run.Container, "Awards.xml"), Main.Awards.filename);

                // Expected top table: every Distance in the bundled file, sorted from highest down
                // and cut to 100, so with fewer than 100 bundled scores all of them must appear,
                // in that order.
                List<int> bundled = XDocument.Load("Content/PreLoadedScores.xml").Descendants("Distance")
                    .Select(d => (int)d).OrderByDescending(d => d).Take(100).ToList();
                Assert.Equal(bundled, Main.Leaderboard.Top100.Select(t => t.Distance).ToList());
                // The friends table holds exactly one row, the signed-in gamer's own.
                Assert.Equal(GameRun.Gamertag, Main.Leaderboard.TopFriends.Single().GamerTag);
            }
        }

        [Fact]
        public void StartWithNobodySignedInAsksForASignInAndStaysOnTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                // Set before BootToTitle so the title is reached with no gamer signed in.
                Environment.SetEnvironmentVariable("XNA_SIGNED_OUT", "1");
                run.BootToTitle();
                // Start pressed with no profile must open the sign-in guide after a single step,
                // not the main menu.
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.Start));
                run.Step(1);
                Assert.True(Guide.IsVisible);
                // The pad is released before stepping on, so Start is not seen again, and the
                // guide must be closed after 60 steps without anyone signing in.
                GamePad.ClearState(PlayerIndex.One);
                run.Step(60);
                Assert.False(Guide.IsVisible);
                Assert.Null(GameHelper.ControllingPlayer);
                Assert.Equal(MenuState.Start, Main.MenuState);
                Assert.IsType<StartScreen>(Main.ScreenManager.GetScreens().Last());
                Assert.False(run.Has<MainMenu>());
            }
        }

        [Fact]
        public void AWholeGameOfThreeTurnsEndsOnTheTablesAndTheEndPanel()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                GameplayScreen game = run.StartGame();
                run.PlayThreeTurns();

                // The flight runs along negative Z, so the distance is the player's Z negated and
                // cut toward zero: Z = -812.7 gives 812.
                int distance = (int)(run.Player.Position.Z * -1);
                Assert.True(distance > 0);
                // last6Attempts is a private field of the gameplay screen read by name; after the
                // three turns it holds exactly one entry, equal to that distance.
                List<Last6> last = GameRun.Get<List<Last6>>(game, "last6Attempts");
                Assert.Equal(distance, last.Single().Distance);
                Assert.Equal(distance, Main.Leaderboard.Top100.Single(t => t.GamerTag == GameRun.Gamertag).Distance);
                // Comparing the table with its own descending sort checks that it stays ordered by
                // distance once the new score is in.
                Assert.Equal(Main.Leaderboard.Top100.OrderByDescending(t => t.Distance), Main.Leaderboard.Top100);

                // Top100.xml is read back from the container with the same XmlSerializer type, so
                // the score and personal best must have reached disk, not only memory.
                Leaderboard saved;
                using (FileStream file = File.OpenRead(Path.Combine(run.Container, "Top100.xml")))
                {
                    saved = (Leaderboard)new XmlSerializer(typeof(Leaderboard)).Deserialize(file);
                }
                Assert.Equal(distance, saved.Top100.Single(t => t.GamerTag == GameRun.Gamertag).Distance);
                Assert.Equal(distance, saved.PersonalBest.Distance);
            }
        }

        [Fact]
        public void PlayStartsWithMoreFriendScoresSavedThanItShows()
        {
            using (GameRun run = new GameRun())
            {
                // Six friend scores of 100 to 600 and an empty top table are written before boot,
                // so the game finds them in the container when it loads.
                Leaderboard saved = new Leaderboard();
                saved.Top100 = new List<TopXML>();
                saved.TopFriends = Enumerable.Range(1, 6).Select(i => new TopXML("Friend" + i, i * 100, null)).ToList();
                // The device only creates the container folder when it opens it during boot, so
                // the folder is made here first for the file to be written.
                Directory.CreateDirectory(run.Container);
                using (FileStream file = File.Create(Path.Combine(run.Container, "Top100.xml")))
                {
                    new XmlSerializer(typeof(Leaderboard)).Serialize(file, saved);
                }

                run.BootToMainMenu();
                run.StartGame();
                // All six friends are still listed after play starts, so none are dropped on
                // loading or starting.
                Assert.Equal(6, Main.Leaderboard.TopFriends.Count);
            }
        }

        [Fact]
        public void TrialPoleStopsTheFlightAndThePurchaseStaysUnpaid()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                run.StartGame();
                run.Press(Buttons.A);
                run.Press(Buttons.A);
                // The pole stands 1554 units out; the flight is moved close to it instead of flown there.
                run.Player.Position = new Vector3(0, 5, -1540);
                run.Player.Velocity = new Vector3(0, 0, -30);
                run.Until(() => run.Player.isTrialOver, 120, "pole hit");
                run.Step(30);
                // -1553 is one unit short of the pole at 1554, so the player is held in front of
                // it rather than passing it.
                Assert.Equal(-1553f, run.Player.Position.Z);

                // After X, the flag, the position and turn number 1 must all be unchanged: the
                // trial stays in force and the turn does not advance.
                run.Press(Buttons.X);
                run.Step(30);
                Assert.True(run.Player.isTrialOver);
                Assert.Equal(-1553f, run.Player.Position.Z);
                Assert.Equal(1, Main.TurnNumber);
            }
        }

        [Fact]
        public void PauseQuitConfirmReturnsToTheMainMenu()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                run.StartGame();
                run.Press(Buttons.Start);
                run.Until(() => run.Has<PauseMenuScreen>(), 5, "pause menu");
                run.Step(40);
                // Resume, Buy Game (trial), Quit Game.
                run.Choose(2);
                run.Until(() => run.Has<LGSE.Screens.MessageBoxScreen>(), 5, "confirm box");
                run.Step(20);
                run.Press(Buttons.A);
                // Quitting must clear gameplay and leave the main menu as the single screen on the
                // stack.
                run.Until(() => run.Has<MainMenu>() && !run.Has<GameplayScreen>(), 200, "main menu");
                Assert.Equal(MenuState.MainMenu, Main.MenuState);
                Assert.Single(Main.ScreenManager.GetScreens());
            }
        }

        [Fact]
        public void AwardsUnlockAndDungBeetleProgressAreSavedAndLoadedAgain()
        {
            // One new folder under the temp path is shared by both runs, so the second reads
            // exactly what the first saved; the finally block removes it even when an assert
            // fails.
            string storage = Path.Combine(Path.GetTempPath(), "ac-tests-" + Guid.NewGuid().ToString("N"));
            try
            {
                string tag;
                using (GameRun run = new GameRun(storage))
                {
                    run.BootToMainMenu();
                    tag = GameRun.Gamertag;
                    // Award 2 is unlocked outright; award 3 gets ten single progress steps and is
                    // checked still locked before each, so nine steps never unlock it.
                    Main.Awards.UnlockAward(Main.Awards.Awards[2], tag);
                    for (int i = 0; i < 10; i++)
                    {
                        Assert.False(Main.Awards.IsAwardUnlocked(Main.Awards.Awards[3], tag));
                        Main.Awards.AddAwardProgress(Main.Awards.Awards[3], tag, 1);
                    }
                    Main.Awards.SaveAwardProgress(Main.Awards.filename);
                }
                using (GameRun again = new GameRun(storage))
                {
                    // Before booting, the new run holds no unlock for award 3, so what follows
                    // must come from the saved file loaded at boot.
                    Assert.False(Main.Awards.IsAwardUnlocked(Main.Awards.Awards[3], tag));
                    again.BootToMainMenu();
                    Assert.True(Main.Awards.IsAwardUnlocked(Main.Awards.Awards[2], tag));
                    // After reload award 3 counts as unlocked with progress 10, while award 0,
                    // never touched, stays locked.
                    Assert.True(Main.Awards.Awards[3].isUnlocked);
                    Assert.Equal(10, Main.Awards.Awards[3].Records[tag].Progress);
                    Assert.False(Main.Awards.Awards[0].isUnlocked);
                }
            }
            finally
            {
                Directory.Delete(storage, true);
            }
        }

        [Fact]
        public void TopScoresYSwitchesBetweenTheWorldAndFriendsLists()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                run.Choose(1);
                TopScoresScreen scores = run.Top<TopScoresScreen>();
                Assert.Equal(MenuState.TopScores, Main.MenuState);
                run.Step(40);
                // count is a private field of the screen read by name; on opening it matches the
                // world table.
                Assert.Equal(Main.Leaderboard.Top100.Count, GameRun.Get<int>(scores, "count"));

                run.Press(Buttons.Y);
                run.Step(30);
                Assert.False(GameRun.Get<bool>(scores, "showWorldLeaderboard"));
                Assert.Equal(Main.Leaderboard.TopFriends.Count, GameRun.Get<int>(scores, "count"));

                run.Press(Buttons.Y);
                // Checked with no steps after the second Y, so the switch back must already have
                // happened within Press.
                Assert.True(GameRun.Get<bool>(scores, "showWorldLeaderboard"));

                // Holding the stick down scrolls until the last 13 rows fill the window.
                GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, new Vector2(0, -1), 0, 0));
                run.Step(180);
                GamePad.ClearState(PlayerIndex.One);
                // The exact float match means scrolling stops precisely on that row: with 100 rows
                // fPos ends at 87.
                Assert.Equal(Main.Leaderboard.Top100.Count - 13, GameRun.Get<float>(scores, "fPos"));
            }
        }

        [Fact]
        public void RewardsOpensAndStays()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                run.Choose(2);
                run.Step(120);
                Assert.IsType<RewardsScreen>(Main.ScreenManager.GetScreens().Last());
                // After 120 steps Rewards must still be on top and not closing.
                Assert.False(run.Top<RewardsScreen>().IsExiting);
                Assert.Equal(MenuState.Rewards, Main.MenuState);
            }
        }

        [Fact]
        public void OptionsSwitchMusicSoundAndRumble()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                // Music must be playing on the main menu before any option is changed.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                run.Choose(3);
                Assert.True(run.Has<OptionsScreen>());
                run.Step(40);

                // The first option is music: A turns it off and pauses the player; the next two
                // choices turn off sound effects, muting the Default category to 0, and then
                // rumble.
                run.Press(Buttons.A);
                Assert.False(Settings.isMusicEnabled);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                run.Choose(1);
                Assert.False(Settings.isSfxEnabled);
                Assert.Equal(0f, CategoryVolume("Default"));
                run.Choose(1);
                Assert.False(Settings.isRumbleEnabled);

                // Going up from rumble reaches sound effects and then music, restoring volume 1
                // and playback; rumble is left off.
                run.Press(Buttons.DPadUp);
                run.Press(Buttons.A);
                Assert.True(Settings.isSfxEnabled);
                Assert.Equal(1f, CategoryVolume("Default"));
                run.Press(Buttons.DPadUp);
                run.Press(Buttons.A);
                Assert.True(Settings.isMusicEnabled);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        /// <summary>The volume the game set on the XACT category (kept inside the stand-in's engine).</summary>
        static float CategoryVolume(string name)
        {
            // Reads the category's private engine object and then its Volumes map by name; a
            // category the game never set throws KeyNotFoundException.
            return GameRun.Get<Dictionary<string, float>>(GameRun.Get<object>(Main.DefaultCategory, "engine"), "Volumes")[name];
        }

        [Fact]
        public void AboutUnlocksFanBoyAndOpensCoolStuff()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                Assert.False(Main.Awards.Awards[5].isUnlocked);
                run.Choose(4);
                Assert.True(run.Has<AboutScreen>());
                Assert.Equal(MenuState.Credits, Main.MenuState);
                // The award is unlocked as soon as About opens, before any step runs.
                Assert.True(Main.Awards.IsAwardUnlocked(Main.Awards.Awards[5], GameRun.Gamertag));
                run.Step(40);
                run.Press(Buttons.A);
                Assert.IsType<MoreStuffScreen>(Main.ScreenManager.GetScreens().Last());
                run.Step(40);
            }
        }

        [Fact]
        public void ExitEndsTheGameLoop()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                run.Choose(5);
                Assert.True(Main.isExiting);
                // Exit is checked both on Main and on the game's private exitRequested flag.
                Assert.True(GameRun.Get<bool>(run.Game, "exitRequested"));
            }
        }

        [Fact]
        public void AScoreSentByAnotherGamerOfTheSessionReachesTheTablesAtTheEndOfAGame()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                // The game must hold a session once on the main menu; Find keeps PlayerMatch
                // sessions with room for one more gamer, and found[0] is taken as the game's.
                Assert.NotNull(Main.LIVE.NetworkSession);
                NetworkSession joined;
                using (AvailableNetworkSessionCollection found = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, null))
                {
                    // Join builds its local gamers from Gamer.SignedInGamers at that moment, so
                    // the gamertag variable is set only around the call and cleared before the
                    // game runs on.
                    Environment.SetEnvironmentVariable("XNA_GAMERTAG", "FarAwayFrank");
                    joined = NetworkSession.Join(found[0]);
                    Environment.SetEnvironmentVariable("XNA_GAMERTAG", null);
                }
                using (joined)
                {
                    // The packet holds a leading 1, the gamertag, the distance 5000 and a random
                    // avatar description; the asserts below show the tag and distance arriving.
                    PacketWriter writer = new PacketWriter();
                    writer.Write(1);
                    writer.Write("FarAwayFrank");
                    writer.Write(5000);
                    writer.Write(AvatarDescription.CreateRandom().Description);
                    // SendData puts the packet straight into the inbox of every other member, so
                    // it is already waiting for the game's gamer before StartGame runs.
                    joined.LocalGamers[0].SendData(writer, SendDataOptions.Reliable);

                    run.StartGame();
                    // At start the score is held only in the network list, not in the top table.
                    Assert.Equal("FarAwayFrank", Main.LeaderboardNetwork.NetworkScoreList.Single().GamerTag);
                    Assert.DoesNotContain(Main.Leaderboard.Top100, t => t.GamerTag == "FarAwayFrank");
                    run.PlayThreeTurns();

                    // After three turns the sent score leads the top table with 5000, and the
                    // network list is empty again.
                    TopXML first = Main.Leaderboard.Top100[0];
                    Assert.Equal("FarAwayFrank", first.GamerTag);
                    Assert.Equal(5000, first.Distance);
                    Assert.Empty(Main.LeaderboardNetwork.NetworkScoreList);
                }
            }
        }

        [Fact]
        public void SigningOutMidGameReturnsToTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                run.BootToMainMenu();
                run.StartGame();
                run.Press(Buttons.A);
                run.Press(Buttons.A);
                // Signing out is switched on mid-flight; within 30 steps the game must drop the
                // controlling player and return to the title.
                Environment.SetEnvironmentVariable("XNA_SIGNED_OUT", "1");
                run.Step(30);
                Assert.Equal(MenuState.Start, Main.MenuState);
                Assert.Null(GameHelper.ControllingPlayer);
                Assert.IsType<StartScreen>(Main.ScreenManager.GetScreens().Last());
            }
        }
    }
}
