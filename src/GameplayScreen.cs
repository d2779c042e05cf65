/*
 * Runs the playing screen of a cannon-launch distance game. The player is fired from a cannon and
 * flaps to stay in the air, and animals along the track affect the flight. Distance is how far the
 * player travels along negative Z. The constructor creates the entities and calls LoadContent,
 * which registers and places them. Each frame the screen manager calls Update, which handles
 * rumble, then input through the Aiming → ChoosingPower → Flying states, then turn counting,
 * record markers, collisions and moving land objects ahead of the player. Draw renders the 3D
 * scene and 2D overlays, then applies bloom, then draws the HUD on top.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using LGSE;
using LGSE.ScreenManager;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using System.Diagnostics;
using Microsoft.Xna.Framework.Media;
#endregion

namespace AC
{
    /// <summary>
    /// This screen implements the Gameplay screen of the game.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        #region Fields
        
        Cannon cannon = new Cannon();
        Level level = new Level();
        Player player;
        GUI gui = new GUI();
        PowerMeter powerBar;
        TopScoreManager manageTopScores;
        /// <summary>
        /// Holds every entity registered in LoadContent, so one Update and one Draw call covers
        /// them all. The turn-start spawn check and AutoPlaceObjects also scan it to find
        /// LandObjects subclasses.
        /// </summary>
        EntityManager entityManager = new EntityManager();
        EndOfTurnScreen endOfTurn = new EndOfTurnScreen();
        DPad DPad = new DPad();

        FlapOMeter flapMeter = new FlapOMeter();

        FadeTimer cameraZoomoutFade = new FadeTimer();
        /// <summary>
        /// Times the Flap animation. Each A press while flying resets it to 0, and after 0.7 s of
        /// reaching 1 the player's animation goes back to Fly.
        /// </summary>
        FadeTimer flapTimer = new FadeTimer();

        Texture2D shadowEdge;

        Poo poo;
        Elephant elephant;
        Crocodile croc;
        Giraffe giraffe;
        Hippo hippo;
        Porcupine porcupine;
        Rhino rhino;
        Snake snake;
        Tortoise tortoise;
        Zebra zebra;
        Ostrich ostrich;
        Lion lion;
        Buffalo buffalo;
        Vulture vulture;
        Monkey monkey;
        /// <summary>
        /// Placed at Z -1554 in trial mode, where reaching it ends the trial. Otherwise it sits at
        /// Z 50, behind the start.
        /// </summary>
        TrialPoll trialPole;
        ScreenSplat pooSplat;
        SpriteFont font;
        PersonalBest personalBest;
        SessionBest sessionBest;
        /// <summary>
        /// Markers for the furthest Z reached at the end of the first turn and at the end of the
        /// second turn. ResetTurn updates them.
        /// </summary>
        TurnBest firstTurnBest, secondTurnBest;

        Texture2D purchaseScreen;
        Cue ambientSfx;
        private Smoke smoke;
        /// <summary>
        /// Three meerkats kept together as a group, one unit apart along Z, and moved forward every
        /// 162 units by AutoplaceAnimals.
        /// </summary>
        Meerkat[] meerkat = new Meerkat[3];
        /// <summary>
        /// True means the record sound for this game has already played. LoadContent sets both to
        /// true and only ResetGame clears them, so the sounds can play only in games started
        /// through ResetGame.
        /// </summary>
        bool beatHiScore, beatSessionHiScore;

        Pulse pressA;

        /// <summary>
        /// Starts as Aiming, the enum's first value. A presses advance it, and ResetGame and
        /// ResetTurn return it to Aiming.
        /// </summary>
        GameState gameState;

        /// <summary>
        /// When true, the next Update unloads the screen's content and does nothing else that
        /// frame.
        /// </summary>
        bool unload;
        /// <summary>
        /// Set when the final turn ends. While it is set, the end-of-turn timer runs, the record
        /// markers are updated and turn counting is blocked.
        /// </summary>
        bool displayEndOfTurnMessage;

        /// <summary>
        /// Counts 4 seconds from the end of the last turn. When it reaches 1, the summary screen is
        /// enabled and the attempt is saved.
        /// </summary>
        FadeTimer endOfTurnTimer = new FadeTimer();

        /// <summary>
        /// Recent attempts, kept sorted newest first and capped at six by AddLastAttempt. The
        /// end-of-turn summary draws this list.
        /// </summary>
        List<Last6> last6Attempts = new List<Last6>();

        /// <summary>
        /// The order follows the A-press cycle. Reset and EndGame both restart the game when A is
        /// pressed.
        /// </summary>
        private enum GameState {Aiming, ChoosingPower, Flying, Reset, EndGame};

        #endregion
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public GameplayScreen()
        {
            // Smoke is a game component, so it is added to Game.Components here and removed again
            // in UnloadContent. It is drawn by hand through CustomDraw inside Draw.
            smoke = new Smoke(Main.ScreenManager.Game, Main.ScreenManager.Game.Content);
            Main.ScreenManager.Game.Components.Add(smoke);

            player = new Player(Main.ScreenManager.Game);
            powerBar = new PowerMeter();
            poo = new Poo(Main.ScreenManager.Game);
            elephant = new Elephant();
            croc = new Crocodile();
            giraffe = new Giraffe();
            hippo = new Hippo();
            porcupine = new Porcupine();
            rhino = new Rhino();
            snake = new Snake();
            tortoise = new Tortoise();
            zebra = new Zebra();
            ostrich = new Ostrich();
            lion = new Lion();
            buffalo = new Buffalo();
            pooSplat = new ScreenSplat();

            vulture = new Vulture();
            monkey = new Monkey();
            trialPole = new TrialPoll();

            personalBest = new PersonalBest();
            sessionBest = new SessionBest();
            
            firstTurnBest = new TurnBest();
            secondTurnBest = new TurnBest();
            firstTurnBest.Message = "1st Turn Record";
            secondTurnBest.Message = "2nd Turn Record";

            for (int i = 0; i < meerkat.Length; i++)
            {
                meerkat[i] = new Meerkat();
            }

            // Must run after every entity above is constructed, because LoadContent registers them
            // with the entity manager and sets their positions.
            LoadContent(Main.ScreenManager.Game);

            // Unsubscribed in UnloadContent, so the storage manager keeps no reference to a closed
            // screen.
            GameHelper.StorageDeviceManager.DeviceDisconnected += new EventHandler<StorageDeviceEventArgs>(StorageDeviceManager_DeviceDisconnected);
        }

        private void StorageDeviceManager_DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public void LoadContent(Microsoft.Xna.Framework.Game game)
        {
            // Both are set before registration. Update calls cannon.Update and player.Update
            // itself, after computing the player's world matrix from the cannon angle.
            cannon.ManualUpdate = true;
            player.ManualUpdate = true;
            level.LoadContent(game);
            powerBar.LoadContent(game.Content);

            cannon.SetGame(game);

            entityManager.Add(cannon);
            entityManager.Add(meerkat[0]);
            entityManager.Add(meerkat[1]);
            entityManager.Add(meerkat[2]);

            entityManager.Add(vulture);
            entityManager.Add(zebra);
            entityManager.Add(giraffe);
            entityManager.Add(elephant);
            entityManager.Add(hippo);
            entityManager.Add(tortoise);
            entityManager.Add(croc);
            entityManager.Add(poo);
            entityManager.Add(rhino);
            entityManager.Add(porcupine);
            entityManager.Add(snake);
            entityManager.Add(ostrich);
            entityManager.Add(lion);
            entityManager.Add(buffalo);

            entityManager.Add(sessionBest);
            entityManager.Add(personalBest);
            entityManager.Add(firstTurnBest);
            entityManager.Add(secondTurnBest);

            entityManager.Add(monkey);

            entityManager.Add(trialPole); 
            entityManager.Add(player);
            // Runs once, after every Add, so each registered entity loads its content from the
            // shared ContentManager.
            entityManager.LoadContent(game.Content);
           
            

            // Positions are set after loading, so they override anything an entity's LoadContent
            // may have assigned.
            player.Position = new Vector3(0, 0, 0);
            cannon.Position = new Vector3(0, 0, 0);

            vulture.Position = new Vector3(0, 0, 10);

            // The meerkats sit at Z -35, -36 and -34. This is the same one-unit spacing that
            // AutoplaceAnimals keeps when it moves the group.
            meerkat[0].Position = new Vector3(-5, 0, -35);
            meerkat[0].Scale = 1;

            meerkat[1].Position = new Vector3(-5, 0, -36);
            meerkat[1].Scale = 0.5f;

            meerkat[2].Position = new Vector3(-5, 0, -34);
            meerkat[2].Scale = 0.75f;

            pooSplat.OnLoad(game.Content);

            gui.LoadContent(game.Content);

            manageTopScores = new TopScoreManager(game);
            flapMeter.LoadContent(game.Content);

            font = game.Content.Load<SpriteFont>(@"Fonts/debugText");
            // The ambient loop starts as soon as the screen loads.
            ambientSfx = Main.SoundBank.GetCue("AfternoonAmbience");
            ambientSfx.Play();
            shadowEdge = game.Content.Load<Texture2D>(@"Menu/Shadow_Edge");

            DPad.LoadContent(game);
            endOfTurn.LoadContent(game);

            purchaseScreen = game.Content.Load<Texture2D>(@"GUI/Buy");

            // Both flags start as true, so the record sounds stay silent until ResetGame clears
            // them.
            beatHiScore = true;
            beatSessionHiScore = true;

            // The stored distance is positive, and the marker goes at its negative Z. For example,
            // a best of 1200 puts the marker at Z -1200. A distance of zero or less leaves the
            // marker where it was.
            if (Main.Leaderboard.PersonalBest != null)
            {
                if (Main.Leaderboard.PersonalBest.Distance > 0)
                {
                    personalBest.Position = new Vector3(personalBest.Position.X, personalBest.Position.Y,
                        Main.Leaderboard.PersonalBest.Distance * -1);
                    personalBest.GamerTag = Main.Leaderboard.PersonalBest.GamerTag;
                    // Any exception from reading the signed-in profile is swallowed, leaving the
                    // marker with no picture.
                    try
                    {
                        personalBest.ProfilePic = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].GetProfile().GamerPicture;
                    }
                    catch { }
                }

            }

            // This prompt is drawn only while aiming or choosing power.
            pressA = new Pulse(game, "PressA", TimeSpan.FromSeconds(2), 0.9f, 1);

            // Forces a collection after loading content.
            System.GC.Collect();
        }
        private void reselectPromptCallback(IAsyncResult ar)
        {
        }
        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Runs the full reset first, which also writes award progress, before the cannon,
            // score manager, player and poo release their resources.
            ResetGame();
            cannon.Unload();
            manageTopScores.Unload();
            player.Unload();
            poo.Unload();
            Main.ScreenManager.Game.Components.Remove(smoke);
            GameHelper.StorageDeviceManager.DeviceDisconnected -= StorageDeviceManager_DeviceDisconnected;
            base.UnloadContent();
        }

        private void ResetGame()
        {
            // Restores the start-of-game state: full flap power of 25, hidden meters, player and
            // cannon at the origin, turn 1, and the Aiming state.
            flapMeter.Power = 25;
            flapMeter.isVisible = false;
            powerBar.isVisible = false;
            player.Rotation = new Vector3(0, 0, 0);
            cannon.Reset(new Vector3(0, 0, 0));
            player.Reset(new Vector3(0, 0, 0));
            gameState = GameState.Aiming;
            Main.TurnEnded = false;
            Main.TurnNumber = 1;
            player.AnimationType = AnimationType.Fly;
            player.CannedAnimation = false;
            player.CurrentAngle = 0;
            player.AttachedTo = null;
            elephant.Reset();
            player.AnimalHitsInARow = 0;
            displayEndOfTurnMessage = false;
            player.isTurnOver = false;
            endOfTurnTimer.TransitionPosition = 0;
            // Clearing these flags lets the record sounds in UpdateInput play once each in the new
            // game.
            beatHiScore = false;
            beatSessionHiScore = false;
            poo.Reset();

            // If the player was riding the monkey, it is released and shown again.
            if (player.isMonkeyEnabled)
            {
                player.isMonkeyEnabled = false;
                monkey.isVisible = true;
            }
            vulture.Reset();
            
            // Award progress is saved while a container is open. On any exception, the container
            // is disposed if it was opened, and the error is traced rather than thrown.
            StorageContainer container = null;
            try
            {
                container = GameHelper.StorageDeviceManager.Device.OpenContainer("AvatarCannon");
                Main.Awards.SaveAwardProgress(Main.Awards.filename);
                container.Dispose();
                container = null;
            }
            catch (Exception e)
            {
                if (container != null)
                    container.Dispose();

                Trace.Write("Error saving rewards: " + e.Message);
            }

            // Restarts the background song if music is enabled and nothing is playing.
            if (Settings.isMusicEnabled == true && MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Main.Song);
            }

        }

        /// <summary>
        /// Starts the next turn from where the last one landed. Y is reset to 0 but X and Z are
        /// kept, so distance adds up across turns.
        /// </summary>
        private void ResetTurn()
        {
            player.Position = new Vector3(player.Position.X, 0, player.Position.Z);
            cannon.Reset(player.Position);
            player.Reset(player.Position);
            elephant.Reset();
            player.AttachedTo = null;
            vulture.ResetTurn();
            poo.Reset();
            player.AnimalHitsInARow = 0;

            if (player.isMonkeyEnabled)
            {
                player.isMonkeyEnabled = false;
                monkey.isVisible = true;
            }

            // Update has already incremented TurnNumber before calling this, so 2 means the first
            // turn just ended. A smaller Z is further along. For example, if the player ended at Z
            // -400 and the marker is at -350, the marker moves to -400.
            if (Main.TurnNumber == 2 && player.Position.Z < firstTurnBest.Position.Z)
            {
                firstTurnBest.GamerTag = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag;
                firstTurnBest.Position = new Vector3(firstTurnBest.Position.X, firstTurnBest.Position.Y, player.Position.Z);
            }

            // A TurnNumber of 3 means the second turn just ended. Its marker is updated the same
            // way as the first-turn marker.
            if (Main.TurnNumber == 3 && player.Position.Z < secondTurnBest.Position.Z)
            {
                secondTurnBest.GamerTag = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag;
                secondTurnBest.Position = new Vector3(secondTurnBest.Position.X, secondTurnBest.Position.Y, player.Position.Z);
            }

            gameState = GameState.Aiming;
            player.AnimationType = AnimationType.Fly;
            player.CannedAnimation = false;
            player.CurrentAngle = 0;
        }

        #endregion
        #region Setup Gameplay


        public void UpdateInput(GameTime gameTime)
        {
            // The pole's position is set again every frame from the current trial state.
            if (Guide.IsTrialMode)
            {
                trialPole.Position = new Vector3(0, 0, -1554);
            }
            else
            {
                trialPole.Position = new Vector3(0, 0, 50);
            }

            // The game pauses on the pause button, or when the controlling pad is disconnected
            // this frame but was connected before.
            bool connectedPadLost = Main.Input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer.Value].IsConnected == false && Main.Input.GamePadWasConnected[(int)GameHelper.ControllingPlayer.Value];
            if (Main.Input.IsPauseGame(GameHelper.ControllingPlayer.Value) || connectedPadLost)
            {
                Main.ScreenManager.AddScreen(new PauseMenuScreen(), GameHelper.ControllingPlayer.Value);
            }

            // The D-pad is ignored once the trial has ended or while the player is riding the
            // monkey.
            if (player.isTrialOver == false && player.isMonkeyEnabled == false)
                DPad.Input(player);

            // Y restarts the game. On turn 1 it does so only once the shot has started, since
            // restarting while still aiming would change nothing. On later turns it always
            // restarts.
            if (endOfTurn.isEnabled == false)
            {
                if (Main.Input.IsNewButtonPress(Buttons.Y, GameHelper.ControllingPlayer.Value))
                {
                    if (Main.TurnNumber == 1)
                    {
                        if (gameState != GameState.Aiming)
                        {
                            ResetGame();
                        }
                    }
                    else
                    {
                        ResetGame();
                    }
                }
            }

            // After the trial ends, X starts the purchase and B starts a new game. Both clear the
            // trial-over flag first.
            if (player.isTrialOver)
            {
                //buy
                if (Main.Input.IsNewButtonPress(Buttons.X, GameHelper.ControllingPlayer.Value))
                {
                    player.isTrialOver = false;
                    GameHelper.Purchase();
                }
                //reset

                if (Main.Input.IsNewButtonPress(Buttons.B, GameHelper.ControllingPlayer.Value))
                {
                    player.isTrialOver = false;
                    ResetGame();
                }
            }

            // A advances the state machine. This works only while the end-of-turn summary is
            // hidden.
            if (endOfTurn.isEnabled == false)
            {
                if (Main.Input.IsNewButtonPress(Buttons.A, GameHelper.ControllingPlayer.Value) == true)
                {
                    switch (gameState)
                    {
                        // Aiming locks the cannon angle and shows the power bar.
                        case GameState.Aiming:
                            cannon.isEnabled = false;
                            powerBar.isVisible = true;
                            gameState = GameState.ChoosingPower;
                            break;

                        // Fires the player with the power shown on the bar and starts the flight.
                        // The flap meter appears here.
                        case GameState.ChoosingPower:
                            powerBar.isVisible = false;
                            player.ShootPlayer(gameTime, powerBar.Power);
                            gameState = GameState.Flying;
                            flapMeter.isVisible = true;
                            // The smoke offsets form a ring at the cannon mouth, in cannon-local
                            // space. worldMatrix places each point in the world. directionMatrix has no
                            // Z translation because it only rotates the velocity direction.
                            Matrix worldMatrix = Matrix.CreateTranslation(0, -1.3f, -0.2f) * cannon.RotationMatrix() * Matrix.CreateTranslation(new Vector3(0, 0, cannon.Position.Z));
                            Matrix directionMatrix = Matrix.CreateTranslation(0, -1.3f, -0.2f) * cannon.RotationMatrix();
                            // The thirteen calls below emit particles around the cannon mouth. All
                            // of them share the same velocity, (0,0,-2) rotated by the cannon.
                            smoke.AddParticle(Vector3.Transform(new Vector3(0, 2.44f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(-0.32f, 2.32f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(-0.64f, 2 + 0.08f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(-0.76f, 1 + 0.72f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(-0.68f, 1 + 0.32f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(-0.4f, 1 + 0, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(-0.12f, 0.88f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(0.2f, 0.88f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(0.56f, 1 + 0.12f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(0.72f, 1 + 0.36f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(0.72f, 1 + 0.76f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(0.56f, 2 + 0.04f + 0.08f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            smoke.AddParticle(Vector3.Transform(new Vector3(0.32f, 2.36f, -2.68f), worldMatrix), Vector3.Transform(new Vector3(0, 0, -2), directionMatrix));
                            break;

                        // Flap presses count only while the player is above Y -1. A flap happens
                        // only if the trial is not over and the flap meter has power left.
                        case GameState.Flying:
                            if (player.Position.Y > -1)
                            {
                                if (player.isTrialOver == false)
                                {
                                    flapMeter.isAPressed = true;
                                    if (flapMeter.Power > 0)
                                    {
                                        player.AnimationType = AnimationType.Flap;
                                        player.Fly(gameTime, 0.2f, 90f);
                                    }
                                }
                                // Restarts the 0.7 s Flap animation window on every counted press,
                                // including presses with no power left.
                                flapTimer.TransitionPosition = 0;
                            }
                            break;

                        case GameState.Reset:
                            ResetGame();
                            break;

                        case GameState.EndGame:
                            ResetGame();
                            break;
                    }
                }
            }
            else
            {
                // While the summary is showing, an A press on any pad with a signed-in gamer takes
                // control, if needed, and starts a fresh game at the origin.
                PlayerIndex pi;
                if (Main.Input.IsNewButtonPress(Buttons.A, null, out pi))
                {
                    SignedInGamer gamer = Gamer.SignedInGamers[pi];
                    if (gamer != null)
                    {
                        // Control moves to the pad that pressed A, and the player entity is told
                        // to switch profile.
                        if (GameHelper.ControllingPlayer != pi)
                        {
                            GameHelper.ControllingPlayer = pi;
                            player.ChangePlayer();
                        }

                        Main.TurnNumber = 1;
                        player.Position = new Vector3(0, 0, 0);
                        cannon.Position = new Vector3(0, 0, 0);

                        vulture.Position = new Vector3(0, 0, 10);

                        ResetGame();
                        displayEndOfTurnMessage = false;
                        endOfTurnTimer.TransitionPosition = 0;


                        ResetGame();
                        endOfTurn.isEnabled = false;
                    }
                }
            }

            // Returns the player to the Fly animation 0.7 s after the last counted flap.
            if (player.AnimationType == AnimationType.Flap)
            {
                flapTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.7f), 1);
                if (flapTimer.TransitionPosition == 1)
                {
                    player.AnimationType = AnimationType.Fly;
                }
            }

            // The personal-record sound plays at most once per game, and only past 1000 units (Z
            // below -1000). It also sets the session flag, so only one record sound plays.
            if (player.Position.Z < personalBest.Position.Z)
            {
                if (beatHiScore == false && player.Position.Z < -1000)
                {
                    beatHiScore = true;
                    beatSessionHiScore = true;
                    Cue breakRecord = Main.SoundBank.GetCue("Break_Record");
                    breakRecord.Play();
                }
                
            }

            // The session-record sound plays once per game, past 1000 units, and only if the
            // personal-record sound has not already played.
            if (player.Position.Z < sessionBest.Position.Z)
            {
                if (beatSessionHiScore == false &&  player.Position.Z < -1000)
                {
                    beatSessionHiScore = true;
                    Cue breakSession = Main.SoundBank.GetCue("SessionBest");
                    breakSession.Play();
                }
            }

        }

        #endregion
        #region Update and Draw

        public void Update(GameTime gameTime)
        {
            // After unloading, this frame does nothing else.
            if (unload)
            {
                UnloadContent();
                return;
            }

            // Rumble fades by 3 units per second and is clamped to 0–1. At 60 fps each frame
            // removes about 0.05, so full rumble stops in about a third of a second.
            if (Settings.isRumbleEnabled == true)
            {
                float rumbleAmountLeft = Main.Rumble.X;
                float rumbleAmountRight = Main.Rumble.Y;

                rumbleAmountLeft -= 3 * (float)gameTime.ElapsedGameTime.TotalSeconds;
                rumbleAmountRight -= 3 * (float)gameTime.ElapsedGameTime.TotalSeconds;

                Main.Rumble = new Vector2(MathHelper.Clamp(rumbleAmountLeft, 0, 1), MathHelper.Clamp(rumbleAmountRight, 0, 1));

                {
                    // Vibration is sent only when a valid profile is signed in.
                    if (GameHelper.ValidGamerProfileSignIn())
                    {
                        GamePad.SetVibration(GameHelper.ControllingPlayer.Value, Main.Rumble.X, Main.Rumble.Y);
                    }
                }
            }
            else
            {
                Main.Rumble = new Vector2(0, 0);
            }

            // Rumble keeps fading above even when the screen is inactive or the Guide is open.
            // Everything else waits until it is active and the Guide is closed.
            if (IsActive == false)
                return;

            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible == true)
            {
                return;
            }

            UpdateInput(gameTime);

            pressA.Update(gameTime);

            manageTopScores.Update(gameTime, player);

            // The smoke component gets this frame's camera before any particles are drawn.
            smoke.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);

            // During the 4-second end sequence, the session and personal markers move to the final
            // Z if the player beat them.
            if (displayEndOfTurnMessage)
            {
                endOfTurnTimer.UpdateTransition(gameTime, TimeSpan.FromSeconds(4), 1);

                if (player.Position.Z < sessionBest.Position.Z)
                {
                    sessionBest.GamerTag = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag;
                    sessionBest.Position = new Vector3(sessionBest.Position.X, sessionBest.Position.Y, player.Position.Z);
                }

                if (player.Position.Z < personalBest.Position.Z)
                {
                    personalBest.GamerTag = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag;
                    personalBest.Position = new Vector3(personalBest.Position.X, personalBest.Position.Y, player.Position.Z);
                    personalBest.ProfilePic = player.ProfilePic;

                    // The stored distance is the negative of Z, truncated by the int cast. For
                    // example, Z -1234.7 is stored as 1234.
                    Main.Leaderboard.PersonalBest = new TopXML(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag,
                        (int)(player.Position.Z * -1),
                        Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar.Description);
                }

                // When both records are at the same Z, the session marker is hidden so the two
                // don't overlap.
                if (sessionBest.Position.Z == personalBest.Position.Z)
                {
                    sessionBest.isVisible = false;
                }
                else
                {
                    sessionBest.isVisible = true;
                }

                // Once the timer completes, the attempt is recorded and the leaderboard saved on
                // the first such frame. Enabling the summary blocks any repeat.
                if (endOfTurnTimer.TransitionPosition == 1)
                {
                    if (endOfTurn.isEnabled == false)
                    {
                        Last6 lastAttempt = new Last6(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag,
                            (int)(player.Position.Z * -1));
                        AddLastAttempt(lastAttempt);
                        SaveScores();
                    }
                    endOfTurn.isEnabled = true;
                    player.isTurnOver = false;
                }
            }

            // Consumes the TurnEnded flag, which is set elsewhere. After the increment, values 2
            // and 3 start the next turn and 4 ends the game, so each game has three turns.
            if (player.isTrialOver == false && Main.TurnEnded && displayEndOfTurnMessage == false)
            {
                Main.TurnEnded = false;
                Main.TurnNumber++;
                if (Main.TurnNumber >= 4)
                {
                    if (displayEndOfTurnMessage == false)
                    {
                        // The final distance goes to the top-score manager, then network scores
                        // are added.
                        manageTopScores.AddScore(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag,
                             (int)(player.Position.Z * -1), player.AvatarDescription.Description, true);
                    }

                    player.AnimationType = AnimationType.Clap;
                    player.isTurnOver = true;
                    displayEndOfTurnMessage = true;

                    manageTopScores.AddNetworkScores();
                }
                else
                {
                    // Before the next turn, the player is pushed forward one unit at a time until
                    // the start sphere clears every land object's no-spawn zone. Only types whose
                    // direct base type is LandObjects are checked.
                    foreach (Entity item in entityManager.Entities)
                    {
                        if (item.GetType().BaseType == typeof(LandObjects))
                        {
                            while (player.StartBoundingSphere.Intersects((item as LandObjects).NoSpawnHere))
                            {
                                player.Position += new Vector3(0, 0, -1);
                                player.UpdatePosition(gameTime);
                            }
                        }
                    }

                    ResetTurn();
                }
            }

            // The camera views from the side at X 25, kept 5 units ahead of the player along Z,
            // and looks 9 units above the cannon.
            Main.Camera.Position = new Vector3(25, 3 , -5 + player.Position.Z);
            Main.Camera.LookAt = new Vector3(cannon.Position.X, cannon.Position.Y + 9, player.Position.Z - 5);
            
            entityManager.Update(gameTime);
            personalBest.Update(gameTime);
            sessionBest.Update(gameTime);
            pooSplat.Update(gameTime);

            // Collisions are tested only after launch. Most animals are checked only while the
            // player moves along Z, but the elephant and the poo are checked even when it doesn't.
            if (player.isReady == true)
            {
                if (player.isAiming == false)
                {
                    if (player.Velocity.Z != 0)
                    {
                        croc.Collisions(player, gameTime, powerBar.Power);
                        giraffe.Collisions(player, gameTime, powerBar.Power);
                        hippo.Collisions(player, gameTime, powerBar.Power);
                        porcupine.Collisions(player, gameTime, powerBar.Power);
                        rhino.Collisions(player, gameTime, powerBar.Power);
                        snake.Collisions(player, gameTime, powerBar.Power);
                        tortoise.Collisions(player, gameTime, powerBar.Power);
                        zebra.Collisions(player, gameTime, powerBar.Power);
                        ostrich.Collisions(player, gameTime, powerBar.Power);
                        lion.Collisions(player, gameTime, powerBar.Power);
                        buffalo.Collisions(player, gameTime, powerBar.Power);
                        vulture.isColliding(gameTime, player, powerBar);
                        monkey.Collisions(player, gameTime, powerBar.Power);
                    }
                    elephant.Collisions(player, gameTime, powerBar.Power);

                    // Hitting the poo turns on the screen splat overlay.
                    if (poo.Collision(player, gameTime, powerBar.Power))
                    {
                        pooSplat.isEnabled = true;
                    }
                }
            }

            // The cannon stays locked whenever the player is not aiming.
            cannon.Update(gameTime);
            if (player.isAiming == false)
            {
                cannon.isEnabled = false;
            }

            foreach (Meerkat item in meerkat)
            {
                item.FacingDirection(player.Position);
            }

            // Seats the player in the barrel. It is rotated by the cannon angle and offset by
            // (0,0.5,-0.16), turned by the cannon's rotation.
            player.WorldMatrix =
                Matrix.CreateRotationX(MathHelper.ToRadians(cannon.Angle)) *
                Matrix.CreateTranslation(Vector3.Transform(new Vector3(0, 0.5f, -0.16f),cannon.RotationMatrix()));

            player.CurrentAngle = MathHelper.ToRadians(cannon.Angle);

            player.Update(gameTime);
            {

                // Three animal hits in a row give bonus flaps and reset the streak. The two checks
                // together leave flap power at exactly 25.
                if (player.AnimalHitsInARow == 3)
                {
                    Cue extraFlaps = Main.SoundBank.GetCue("ExtraFlaps");
                    extraFlaps.Play();

                    player.AnimalHitsInARow = 0;
                    if (flapMeter.Power < 25)
                    {
                        flapMeter.Power = 25;
                    }
                    Main.DisplayMessage.ShowMessage("BONUS FLAPS!", new object[] { Color.Red, "" });

                    if (flapMeter.Power > 25)
                    {
                        flapMeter.Power = 25;
                    }
                }
                
                // A ground touch re-arms CollideOnce on every land object so each can be hit
                // again, and releases the monkey.
                if (player.CollideWithGround)
                {
                    player.CollideWithGround = false;
                    foreach (Entity item in entityManager.Entities)
                    {
                        if (item.GetType().BaseType == typeof(LandObjects))
                        {
                            (item as LandObjects).CollideOnce = false;
                        }
                    }
                    if (player.isMonkeyEnabled)
                    {
                        player.isMonkeyEnabled = false;
                        monkey.isVisible = true;
                    }
                }

                // In trial mode the flight stops at the pole. For example, with the pole at -1554,
                // once Z drops below -1550 the player is snapped to Z -1553 and the trial ends.
                if (Guide.IsTrialMode && player.Position.Z < trialPole.Position.Z + 4)
                {
                    player.Position = new Vector3(player.Position.X, player.Position.Y, trialPole.Position.Z + 1);
                    player.AnimationType = AnimationType.PoleHit;
                    player.Rotation = new Vector3(90, 0, 0);
                    player.isTrialOver = true;
                }

                // Passing 2175 units unlocks the award at index 1, once per gamertag.
                if (player.Position.Z < -2175)
                {
                    if (Main.Awards.IsAwardUnlocked(Main.Awards.Awards[1], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag) == false)
                    {
                        Main.Awards.UnlockAward(Main.Awards.Awards[1], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag);
                    }
                }
                

                level.Update(gameTime, player);
                gui.Update(gameTime);
                flapMeter.Update(gameTime);
                powerBar.Update(gameTime);
                endOfTurn.Update(gameTime);

                // Runs after the player has moved this frame, so land objects are placed relative
                // to the player's new position.
                AutoplaceAnimals();
                DPad.Update(gameTime);
            }
        }

        private void SaveScores()
        {
            StorageContainer container = null;
            Stream stream = null;
            try
            {
                // With under 2,000,000 bytes free, a warning is shown and nothing is saved. If the
                // Guide is already visible the warning can't be shown, so the save is attempted
                // anyway.
                if (GameHelper.StorageDeviceManager.Device.FreeSpace < 2000000 && !Guide.IsVisible)
                {
                    Guide.BeginShowMessageBox("Warning",
                        "You need to free up some space, the Storage Device requires at least 2 MB free space in order to save.",
                        new string[] { "Ok" }, 0, MessageBoxIcon.Alert, reselectPromptCallback, null);
                }
                else
                {

                    // File.Create truncates any existing file, so each save replaces Top100.xml
                    // with the whole leaderboard.
                    container = GameHelper.StorageDeviceManager.Device.OpenContainer("AvatarCannon");
                    // Get the path of the save game
                    string filename = Path.Combine(container.Path, "Top100.xml");

                    // Open the file, creating it if necessary
                    stream = File.Create(filename);

                    // Convert the object to XML data and put it in the stream
                    XmlSerializer serializer = new XmlSerializer(typeof(Leaderboard));
                    serializer.Serialize(stream, Main.Leaderboard);

                    // Close the file
                    stream.Close();

                    // The container is disposed only after the stream is closed, so the write is
                    // finished before the container is released.
                    container.Dispose();
                    Trace.WriteLine("Scores saved");
                }
            }
            catch (Exception e)
            {
                // The stream and the container are closed on failure so neither is left open.
                if (stream != null)
                    stream.Close();
                if (container != null)
                    container.Dispose();

                Trace.WriteLine("Error saving Leaderboard: " + e.ToString());
            }
        }

        /// <summary>
        /// Screen manager entry point. The game logic runs first, then the base screen's transition
        /// handling.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {

            Update(gameTime);
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime)
        {
            Draw(gameTime, Main.ScreenManager.SpriteBatch, Main.BloomComponent);

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draw order: the level background, then 3D entities, then a 2D pass with markers, smoke,
        /// the front layer and the prompt. Bloom comes next, and the HUD is drawn in a second pass
        /// after bloom so it stays out of the bloomed image.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, BloomComponent bloomComponent)
        {
            level.Draw(gameTime, spriteBatch);

            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);
            manageTopScores.Draw(gameTime, player);
            entityManager.Draw(gameTime, spriteBatch);

            spriteBatch.Begin();
            manageTopScores.Draw2D(gameTime, spriteBatch, player);
            personalBest.Draw2D(gameTime, spriteBatch);
            sessionBest.Draw2D(gameTime, spriteBatch);
            trialPole.Draw2D(gameTime, spriteBatch);
            firstTurnBest.Draw2D(gameTime, spriteBatch);
            secondTurnBest.Draw2D(gameTime, spriteBatch);
            smoke.CustomDraw(gameTime);
            level.DrawFrontLayer(gameTime, spriteBatch);

            if (gameState == GameState.Aiming || gameState == GameState.ChoosingPower)
            {
                pressA.Draw(gameTime, spriteBatch, new Vector2(220, 611));
            }
            spriteBatch.End();

            bloomComponent.Draw(gameTime);

            spriteBatch.Begin();
            // The summary is passed the current distance and the recent attempts every frame.
            endOfTurn.Draw(gameTime, Main.ScreenManager.SpriteBatch, (int)player.Position.Z * -1, last6Attempts);

            // Lays the shadow-edge texture over the screen at alpha 100.
            spriteBatch.Draw(shadowEdge, new Vector2(), new Color(255, 255, 255, 100));

            // The HUD is hidden while the end-of-turn summary is shown.
            if (endOfTurn.isEnabled == false)
            {
                DPad.Draw(gameTime, spriteBatch, player);

                gui.Draw(gameTime, spriteBatch, player.Position.Z * -1, Main.TurnNumber);
                powerBar.Draw(gameTime, spriteBatch);
                if (player.isAiming == false)
                {
                    flapMeter.Draw(gameTime, spriteBatch);
                }
                pooSplat.Draw(gameTime, spriteBatch);
            }

            // After the trial ends and the player has fallen below Y -1, the purchase screen is
            // drawn centred on the 1280×720 screen.
            if (player.isTrialOver == true && player.Position.Y <= -1)
            {
                spriteBatch.Draw(purchaseScreen, new Vector2(1280 / 2, 720 / 2),
                    new Rectangle(0, 0, purchaseScreen.Width, purchaseScreen.Height),
                    Color.White, 0f, new Vector2(purchaseScreen.Width / 2, purchaseScreen.Height / 2), 1f, SpriteEffects.None, 0f);
            }
            spriteBatch.End();
        }

        private void AutoplaceAnimals()
        {
            AutoPlaceObjects(giraffe);
            AutoPlaceObjects(snake);
            AutoPlaceObjects(rhino);
            AutoPlaceObjects(poo);
            AutoPlaceObjects(porcupine);
            AutoPlaceObjects(lion);
            AutoPlaceObjects(tortoise);
            AutoPlaceObjects(croc);
            AutoPlaceObjects(hippo);
            AutoPlaceObjects(elephant);
            AutoPlaceObjects(ostrich);
            AutoPlaceObjects(buffalo);
            AutoPlaceObjects(zebra);
            AutoPlaceObjects(monkey);

            // The meerkat group jumps to the multiple of 162 nearest the player. At Z -500,
            // 500/162 ≈ 3.09 rounds to 3, giving Z -486. At Z -570, 3.52 rounds to 4, giving Z
            // -648 ahead. Math.Round turns 0.5 to 0, so the group stays at its start until the
            // player passes 81 units.
            float frequency = player.Position.Z * -1 / 162;
            int newFrequency = (int)Math.Round(frequency);
            float zPositionCur = (newFrequency * 162) * -1;
            if (newFrequency > 0)
            {
                meerkat[0].Position = new Vector3(meerkat[0].Position.X, meerkat[0].Position.Y, zPositionCur);
                meerkat[1].Position = meerkat[0].Position + new Vector3(0, 0, -1);
                meerkat[2].Position = meerkat[0].Position + new Vector3(0, 0, 1);
            }
        }

        private void AutoPlaceObjects(LandObjects item)
        {
            // Moves the item to the nearest multiple of its Frequency along the track, with X and
            // Y reset to 0. For example, with Frequency 300 at Z -460, 1.53 rounds to 2, giving Z
            // -600.
            float frequency = player.Position.Z * -1 / item.Frequency;
            int newFrequency = (int)Math.Round(frequency);
            float zPositionCur = (newFrequency * item.Frequency) * -1;
            if (newFrequency > 0)
            {
                item.Position = new Vector3(0, 0, zPositionCur);
            }

            // The bounding sphere is refreshed before the overlap test so that test uses the new
            // position.
            item.UpdateBoundingSphere();
            foreach (Entity entityItem in entityManager.Entities)
            {
                // If the item's perimeter overlaps any other direct LandObjects subclass, it is
                // parked at Z 50, behind the start, for this frame.
                if (entityItem.GetType().BaseType == typeof(LandObjects) && entityItem != item)
                {
                    if (item.PerimeterSphere.Intersects((entityItem as LandObjects).PerimeterSphere))
                    {
                        item.Position = new Vector3(0, 0, 50);
                        break;
                    }
                }
            }
        }

        private void AddLastAttempt(Last6 lastAttempt)
        {
            last6Attempts.Add(lastAttempt);
            // Sorting newest first means that removing index 6 drops the oldest of seven. Since
            // each call adds one entry, one removal keeps the list at six.
            last6Attempts = last6Attempts.OrderByDescending(x => x.date).ToList();
            if (last6Attempts.Count > 6)
            {
                last6Attempts.RemoveAt(6);
            }
        }


        #endregion
    }
}
