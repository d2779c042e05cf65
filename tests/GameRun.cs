using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LGSE.Helpers;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AC.Tests
{
    /// <summary>
    /// One headless run of the game: a fresh storage folder, a new AC.Main stepped frame by frame,
    /// pad One driven by the test. Dispose puts back the environment, the pad and the statics.
    /// </summary>
    internal sealed class GameRun : IDisposable
    {
        static readonly string[] EnvNames = { "XNA_STORAGE", "XNA_GAMERTAG", "XNA_SIGNED_OUT" };
        readonly string[] savedEnv = EnvNames.Select(Environment.GetEnvironmentVariable).ToArray();

        public readonly Main Game;
        public readonly string Storage;
        readonly bool keepStorage;

        public GameRun()
            : this(null)
        {
        }

        /// <summary>Starts the game on the given storage folder (a new temp folder when null).</summary>
        public GameRun(string storage)
        {
            Storage = storage ?? Path.Combine(Path.GetTempPath(), "ac-tests-" + Guid.NewGuid().ToString("N"));
            keepStorage = storage != null;
            Directory.CreateDirectory(Storage);
            Environment.SetEnvironmentVariable("XNA_STORAGE", Storage);
            Environment.SetEnvironmentVariable("XNA_GAMERTAG", null);
            Environment.SetEnvironmentVariable("XNA_SIGNED_OUT", null);
            ResetStatics();
            Game = new Main();
        }

        /// <summary>The save folder the game opens ("AvatarCannon" under the storage root).</summary>
        public string Container
        {
            get { return Path.Combine(Storage, "AvatarCannon"); }
        }

        public static string Gamertag
        {
            get { return Gamer.SignedInGamers[PlayerIndex.One].Gamertag; }
        }

        public T Top<T>() where T : GameScreen
        {
            return Main.ScreenManager.GetScreens().OfType<T>().LastOrDefault();
        }

        public bool Has<T>() where T : GameScreen
        {
            return Top<T>() != null;
        }

        /// <summary>Steps whole frames (Update, then Draw) with the stand-in's test hook.</summary>
        public void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>Steps until the condition holds; fails the test after maxFrames.</summary>
        public void Until(Func<bool> condition, int maxFrames, string what)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return;
                }
                Step(1);
            }
            Assert.True(condition(), "not reached within " + maxFrames + " frames: " + what);
        }

        /// <summary>Holds the buttons on pad One for one frame, then releases them for one frame.</summary>
        public void Press(params Buttons[] buttons)
        {
            GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons));
            Step(1);
            GamePad.ClearState(PlayerIndex.One);
            Step(1);
        }

        /// <summary>Runs the intro until the title screen is up and the loading thread is done.</summary>
        public void BootToTitle()
        {
            Until(() => !Main.isLoading && Main.MenuState == MenuState.Start && Has<StartScreen>(), 600, "title");
            // The title menu comes on over half a second before it takes input.
            Step(40);
        }

        /// <summary>Presses Start on the title and waits for the main menu.</summary>
        public void BootToMainMenu()
        {
            BootToTitle();
            Press(Buttons.Start);
            Until(() => Main.MenuState == MenuState.MainMenu && Has<MainMenu>(), 60, "main menu");
            Step(40);
        }

        /// <summary>Moves the main menu selection down n times and presses A.</summary>
        public void Choose(int downs)
        {
            for (int i = 0; i < downs; i++)
            {
                Press(Buttons.DPadDown);
            }
            Press(Buttons.A);
        }

        /// <summary>Chooses Play on the main menu and waits for the game screen to take input.</summary>
        public GameplayScreen StartGame()
        {
            Press(Buttons.A);
            Until(() => Has<GameplayScreen>() && Top<GameplayScreen>().IsActive, 200, "game screen");
            return Top<GameplayScreen>();
        }

        public Player Player
        {
            get { return Get<Player>(Top<GameplayScreen>(), "player"); }
        }

        public EndOfTurnScreen EndPanel
        {
            get { return Get<EndOfTurnScreen>(Top<GameplayScreen>(), "endOfTurn"); }
        }

        /// <summary>Plays the three turns (A aims, A fires, then the flight runs out) up to the end panel.</summary>
        public void PlayThreeTurns()
        {
            // The full game: in the trial the pole can stop the third turn (the trial has its own test).
            Guide.SimulateTrialMode = false;
            for (int turn = 1; turn <= 3; turn++)
            {
                Assert.Equal(turn, Main.TurnNumber);
                Press(Buttons.A);
                Step(20);
                Press(Buttons.A);
                Assert.False(Player.isAiming);
                int next = turn + 1;
                Until(() => Main.TurnNumber == next, 6000, "end of turn " + turn);
            }
            Until(() => EndPanel.isEnabled, 400, "end panel");
        }

        /// <summary>Reads a private field (the game keeps its parts there).</summary>
        public static T Get<T>(object target, string field)
        {
            Type type = target.GetType();
            while (type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        static void ResetStatics()
        {
            GamePad.ClearState(PlayerIndex.One);
            Guide.SimulateTrialMode = true;
            GameHelper.ControllingPlayer = null;
            Settings.isMusicEnabled = true;
            Settings.isSfxEnabled = true;
            Settings.isRumbleEnabled = true;
            Main.BeginThreadedLoad = false;
            Main.TurnEnded = false;
            // The bounces draw on the game's Random, and a chain of them can fly on for minutes:
            // a fixed seed gives every run the same flights.
            typeof(GameHelper).GetField("Random").SetValue(null, new Random(1));
        }

        public void Dispose()
        {
            // A Guide left open would complete into the next test's game on its first frame.
            if (Guide.IsVisible)
            {
                Game.RunOneFrame();
            }
            if (Main.LIVE != null && Main.LIVE.NetworkSession != null)
            {
                Main.LIVE.NetworkSession.Dispose();
            }
            for (int i = 0; i < EnvNames.Length; i++)
            {
                Environment.SetEnvironmentVariable(EnvNames[i], savedEnv[i]);
            }
            ResetStatics();
            if (!keepStorage)
            {
                Directory.Delete(Storage, true);
            }
        }
    }
}
