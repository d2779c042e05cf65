/*
 * Main hosts the game, wiring the screen manager, bloom, awards, gamer services, message display
 * and the network session into the component list, then building camera, input, leaderboards,
 * audio and menu assets during startup. Slower loading is deferred: once BeginThreadedLoad is set,
 * Update starts a background thread that creates the storage device manager, builds the two
 * credits avatars and pushes the start screen. Selecting a storage device then reads saved award
 * progress and high scores and opens the main menu. Update and Draw both send the player back to
 * the start screen when the controlling gamer signs out. Most shared state sits in static members
 * that other screens read and write directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using LGSE;
using LGSE.Components;
using LGSE.Helpers;
using System.IO;
using System.Xml.Serialization;
using System.Threading;
using LGSE.ScreenManager;
using Microsoft.Xna.Framework.Storage;
using System.Diagnostics;

namespace AC
{
    /// <summary>
    /// The static properties are assigned from instance code, so creating a second Main would
    /// overwrite what the first one set.
    /// </summary>
    public class Main : Game
    {
        private SpriteBatch spriteBatch;

        public static GraphicsDeviceManager Graphics { get; set; }
        public static InputState Input { get; set; }
        public static FirstPersonCamera Camera {get; set;}
        /// <summary>
        /// Set to 1 in the constructor.
        /// </summary>
        public static int TurnNumber { get; set; }
        public static bool TurnEnded { get; set; }
        public static AwardsComponent Awards;       

        public static ScreenManager ScreenManager { get; set; }

        /// <summary>
        /// When true, Update unloads content and calls Exit, but the rest of that Update still runs
        /// for the frame.
        /// </summary>
        public static bool isExiting { get; set; }
        /// <summary>
        /// Starts true in the constructor and is cleared at the end of LoadThreaded, after both
        /// credits avatars exist. Update only touches the avatars once this is false.
        /// </summary>
        public static bool isLoading { get; set; }

        /// <summary>
        /// Filled in LoadContent from the game's service container, so it stays null if nothing
        /// registered an IMessageDisplay service.
        /// </summary>
        public static IMessageDisplay DisplayMessage;

        /// <summary>
        /// Bloom
        /// </summary>
        public static BloomComponent BloomComponent { get; set; }
        /// <summary>
        /// Created in LoadContent, and Update calls engine.Update every frame.
        /// </summary>
        AudioEngine engine;
        WaveBank waveBank;

        public static Leaderboard Leaderboard { get; set; }
        public static LeaderboardNetwork LeaderboardNetwork { get; set; }
        public static SoundBank SoundBank { get; set; }
        public static MenuState MenuState { get; set; }

        public static Menu menu;

        /// <summary>
        /// Created lazily by RenderAboutTexture at 1280x720, and the credits avatars are redrawn
        /// into it on every Draw.
        /// </summary>
        public static RenderTarget2D renderTarget;

        public static AudioCategory DefaultCategory { get; set; }
        public static Vector2 Rumble { get; set; }

        /// <summary>
        /// Both stay null until LoadThreaded runs. RenderAboutTexture checks them for null, but
        /// Update relies on isLoading instead.
        /// </summary>
        CreditsAvatar talsatra, pridaVo;

        public static Song Song;
        private SpriteFont debugFont;

        /// <summary>
        /// Built in Initialize, so calling StartLoad before Initialize hands a null delegate to the
        /// Thread constructor, which throws ArgumentNullException.
        /// </summary>
        private ThreadStart ThreadStarter;
        /// <summary>
        /// Polled in Update and reset to false right after StartLoad, so each time it is set to
        /// true exactly one loading thread starts.
        /// </summary>
        public static bool BeginThreadedLoad{get; set;}
        /// <summary>
        /// Guards the two loading blocks in the storage device handler so that neither block is
        /// entered again while it is running.
        /// </summary>
        private bool isLoadingFile;
        /// <summary>
        /// Becomes true once GameHelper.ControllingPlayer has a value, and is cleared again when
        /// that player's gamer is no longer signed in.
        /// </summary>
        private bool hasSignedIn;
        public static Live LIVE { get; set; }

        public Main()
        {
            // The graphics device manager is created in the constructor, before Initialize, so
            // that the device exists by the time components and content load.
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            Graphics.PreferMultiSampling = true;
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
            Graphics.ApplyChanges();

            #region Bloom
            BloomComponent = new BloomComponent(this);
            // The assignments that follow replace whatever this constructor set for the six
            // properties they name.
            BloomComponent.Settings = new LGSE.Component.BloomSettings("Standard", 0.97f, 2.0f, 0.40f, 1.2f, 1f, 1.1f);
            BloomComponent.Settings.BlurAmount = 2f;
            BloomComponent.Settings.BloomIntensity = 1.340540540540541f;
            BloomComponent.Settings.BloomSaturation = 0.6054054054054054f;
            BloomComponent.Settings.BloomThreshold = 0.3189189189189189f;
            BloomComponent.Settings.BaseIntensity = 1.1675675675675675f;
            BloomComponent.Settings.BaseSaturation = 0.6054054054054054f;
            // Bloom is registered but starts hidden, so it does not draw until something sets
            // Visible to true.
            BloomComponent.Visible = false;

            this.Components.Add(BloomComponent);
            #endregion
            #region ScreenManager
            ScreenManager = new ScreenManager(this);
            this.Components.Add(ScreenManager);
            // Turn counting starts at 1 and isLoading starts true, so the avatars are left alone
            // until the threaded load finishes.
            TurnNumber = 1;
            isExiting = false;
            isLoading = true;
            #endregion
            #region AwardsComponent
            Awards = new AwardsComponent(this);
            this.Components.Add(Awards);
            // Among these awards only Dung Beetle sets ProgressNeeded (10). The others keep the
            // Award default.
            Awards.Awards.Add(new Award {Name = "Hole in One",
                TextureAssetName = "Rewards/HoleInOne", 
                Description = "Land inside the elephants backside on turn 1"});
            Awards.Awards.Add(new Award()
            {
                Name = "Bad Romance",
                TextureAssetName = "Rewards/BadRomance",
                Description = "Clear 2500"
            });
            Awards.Awards.Add(new Award()
            {
                Name = "Vultures Back",
                TextureAssetName = "Rewards/VultureBack",
                Description = "Bounce off vultures back"
            });
            Awards.Awards.Add(new Award()
            {
                Name = "Dung Beetle",
                TextureAssetName = "Rewards/DungBeetle",
                Description = "Land in the dung 10 times",
                ProgressNeeded = 10
            });
            Awards.Awards.Add(new Award()
            {
                Name="Snake in the Grass",
                TextureAssetName = "Rewards/SnakeInGrass",
                Description = "Land on the Snake"
            });
            Awards.Awards.Add(new Award()
            {
                Name = "Fan Boy",
                TextureAssetName = "Rewards/FanBoy",
                Description = "visit Facebook.com/ExampleStudio\n\rfor more info"
            });
            // Gamer.SignedInGamers, which the leaderboard code and the sign-out checks index,
            // relies on gamer services running through this component.
            GamerServicesComponent gsc = new GamerServicesComponent(this);
            this.Components.Add(gsc);
            #endregion

            AnimalMessageDisplayComponent amdc = new AnimalMessageDisplayComponent(this);
            this.Components.Add(amdc);

            // The session object is updated on every frame from Update.
            LIVE = new Live(this,NetworkSessionType.PlayerMatch);
        }

        protected override void Initialize()
        {
            // The near and far clip planes bound what is drawn: only geometry between 0.01 and
            // 1000 units from the camera is visible.
            Camera = new FirstPersonCamera();
            Camera.NearClip = 0.01f;
            Camera.FarClip = 1000f;
            Camera.FixedCamera = false;
            Camera.Position = new Vector3(25f, 3f, -5f);
            Camera.LookAt = new Vector3(0f, 9f, -5f);

            Leaderboard = new Leaderboard();
            LeaderboardNetwork = new LeaderboardNetwork();
            // The network score list starts out empty rather than null.
            LeaderboardNetwork.NetworkScoreList = new List<TopXML>();

            Input = new InputState();

            menu = new Menu();

            // The delegate pins the new thread to the processor listed in the array and then runs
            // LoadThreaded. StartLoad wraps it in a Thread.
            ThreadStarter = new ThreadStart(() =>
            {
                Thread.CurrentThread.SetProcessorAffinity(new int[] { 4 });
                LoadThreaded();
            });

            // base.Initialize initializes the registered components and then calls LoadContent.
            // menu and the other objects above must therefore already exist before this line.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The song is only loaded here and is not started.
            Song = Content.Load<Song>("Music/IntoTheJungle");
            debugFont = Content.Load<SpriteFont>("Fonts/debugText");

            MediaPlayer.Volume = .2f;
            MediaPlayer.IsRepeating = false;

            // MenuState remains Loading until LoadThreaded switches it to Start.
            MenuState = MenuState.Loading;

            // The sound bank and wave bank are both tied to this engine, so the engine has to be
            // created first.
            engine = new AudioEngine("Content/sfx.xgs");
            SoundBank = new SoundBank(engine, @"Content/Sound Bank.xsb");
            waveBank = new WaveBank(engine, @"Content/Wave Bank.xwb");
            
            DefaultCategory = engine.GetCategory("Default");

            // If no service is registered, GetService returns null and the cast also yields null.
            DisplayMessage = (IMessageDisplay)Services.GetService(typeof(IMessageDisplay));
            // These loads throw their results away. They only fill the content manager's cache, so
            // later loads of the same asset names return the cached objects.
            ScreenManager.Game.Content.Load<SpriteFont>("Fonts/HelpFont");
            ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/Background");
            ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/SliderBar");
            ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/LadyBug");
            ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/WorldsBest");
            ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/FriendsBest");
            ScreenManager.Game.Content.Load<Texture2D>("Menu/TopScores/Buttons");

            menu.LoadContent(this);
        }

        /// <summary>
        /// Every call starts another thread, and nothing joins it. Update calls this once for each
        /// time BeginThreadedLoad is set.
        /// </summary>
        public void StartLoad()
        {
            Thread thread = new Thread(this.ThreadStarter);
            thread.Name = "Loading_Thread";
            thread.Start();        
        }

        /// <summary>
        /// Runs on the loading thread. It subscribes to the device selection event so that awards,
        /// scores and the main menu load after the player picks storage.
        /// </summary>
        private void LoadThreaded()
        {
            GameHelper.StorageDeviceManager = new StorageDeviceManager(this);
            this.Components.Add(GameHelper.StorageDeviceManager);
            GameHelper.StorageDeviceManager.DeviceSelected += new EventHandler(StorageDeviceManager_DeviceSelected);
        
            // LoadAvatar falls back to a random avatar when the text file is missing.
            talsatra = new CreditsAvatar(LoadAvatar(@"Content/TalsatraWales.txt").Description, AvatarAnimationPreset.EnterFullViewTakePicture);
            talsatra.Rotation = 200f;
            pridaVo = new CreditsAvatar(LoadAvatar(@"Content/PridaVo007.txt").Description, AvatarAnimationPreset.Collect);
            pridaVo.Rotation = 160f;

          
            // isLoading is cleared only after both avatars are assigned, because Update
            // dereferences them without null checks once it sees false.
            ScreenManager.AddScreen(new StartScreen(), null);
            isLoading = false;

            MenuState = MenuState.Start;
        }

        private void RenderAboutTexture(GameTime gameTime)
        {
            // The target is created once and reused. It copies the back buffer's multisample type
            // and quality.
            if (renderTarget == null)
            {
                renderTarget = new RenderTarget2D(GraphicsDevice, 1280, 720, 1, SurfaceFormat.Color, GraphicsDevice.PresentationParameters.MultiSampleType, GraphicsDevice.PresentationParameters.MultiSampleQuality);
            }
            GraphicsDevice.SetRenderTarget(0, renderTarget);
            // Clearing to transparent black leaves only the avatars visible in the texture.
            GraphicsDevice.Clear(new Color(0, 0, 0, 0));
            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);
            if (talsatra != null) 
                talsatra.Draw(gameTime);
            if (pridaVo != null)
                pridaVo.Draw(gameTime);

            // Rebinding the back buffer here must happen before Draw clears to white, otherwise
            // the clear and the menu would land in the render target.
            GraphicsDevice.SetRenderTarget(0, null);

        }

        /// <summary>
        /// Runs when the player picks a storage device. Each block checks isLoadingFile, and the
        /// first block resets it on both its success and failure paths, so the high score block
        /// runs straight after the awards block.
        /// </summary>
        void StorageDeviceManager_DeviceSelected(object sender, EventArgs e)
        {
            if (!isLoadingFile)
            {
                isLoadingFile = true;
                StorageContainer container = null;
                try
                {

                   #region AwardsComponent

                    // The awards file path is stored on the component even when no file exists
                    // yet.
                    container = GameHelper.StorageDeviceManager.Device.OpenContainer("AvatarCannon");
                    String fullFileName = Path.Combine(container.Path, "Awards.xml");
                    Awards.filename = fullFileName;
                    if (File.Exists(fullFileName))
                    {
                        System.Diagnostics.Trace.WriteLine("Awards Loaded");
                        Awards.LoadAwardProgress(Awards.filename);
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("Unable to find awards");
                    }
                    container.Dispose();
                    container = null;

                    #endregion
                }
                catch
                {
                    // Any failure while reading awards is swallowed after the container is
                    // disposed, and loading moves on to the high scores.
                    if (container != null)
                    {
                        container.Dispose();
                        container = null;
                    }
                }
                isLoadingFile = false;
            
            }
            if (!isLoadingFile)
            {
                isLoadingFile = true;
                LoadHiScores();
                isLoadingFile = false;
                // GameHelper.ControllingPlayer.Value throws InvalidOperationException if no
                // controlling player is set.
                ScreenManager.AddScreen(new MainMenu(), GameHelper.ControllingPlayer.Value);
                MenuState = MenuState.MainMenu;
            }
        }

        /// <summary>
        /// Builds Top100, TopFriends, PersonalBest and FriendsBest. It uses the saved Top100.xml
        /// when present, otherwise the bundled scores. Any failure closes the open file, disposes
        /// the container and prompts for another storage device.
        /// </summary>
        private void LoadHiScores()
        {
            System.Diagnostics.Trace.WriteLine("Main - LoadHiScores");
            #region TOP100
            String fullFileName;
            PreLoaded preLoaded = new PreLoaded();
            preLoaded.PreLoadedList = new List<TopPreLoaded>();
            StorageContainer container = null;
            FileStream fileStream = null;
            try
            {
                // The relative path points into the game's Content folder. If that file is
                // missing, a single default record with distance 1500 takes its place.
                fullFileName = @"Content/PreLoadedScores.xml";
                if (File.Exists(fullFileName))
                {
                    System.Diagnostics.Trace.WriteLine("Loading: " + fullFileName);
                    fileStream = File.Open(fullFileName, FileMode.Open, FileAccess.Read);
                    XmlSerializer serializer = new XmlSerializer(typeof(PreLoaded));
                    preLoaded = (PreLoaded)serializer.Deserialize(fileStream);
                    fileStream.Close();
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("Unable to find PreLoadedScores.XML, creating a single defualt record instead");
                    TopPreLoaded topPreLoaded = new TopPreLoaded();
                    topPreLoaded.Distance = 1500;
                    topPreLoaded.GamerTag = "ExampleStudio";
                    topPreLoaded.BodyType = AvatarBodyType.Male;
                    preLoaded.PreLoadedList.Add(topPreLoaded);
                }


                // From here on, both branches read from and dispose this container.
                container = GameHelper.StorageDeviceManager.Device.OpenContainer("AvatarCannon");
                fullFileName = Path.Combine(container.Path, "Top100.xml");
                if (File.Exists(fullFileName))
                {
                    System.Diagnostics.Trace.WriteLine("Loading: " + fullFileName);
                    fileStream = File.Open(fullFileName, FileMode.Open, FileAccess.Read);
                    XmlSerializer serializer = new XmlSerializer(typeof(Leaderboard));
                    Leaderboard = (Leaderboard)serializer.Deserialize(fileStream);

                    if (Leaderboard.Top100 != null)
                    {
                        try
                        {
                            // If the gamer already has an entry, it is raised to the saved
                            // personal best when that is higher: an entry of 1200 against a
                            // personal best of 1800 becomes 1800. Otherwise the personal best is
                            // appended.
                            if (Leaderboard.Top100.Where(x => x.GamerTag == Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag).Count() > 0)
                            {
                                if (Leaderboard.PersonalBest != null)
                                {
                                    if (Leaderboard.Top100.Where(x => x.GamerTag == Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag).First().Distance < Leaderboard.PersonalBest.Distance)
                                    {
                                        Leaderboard.Top100.Where(x => x.GamerTag == Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag).First().Distance = Leaderboard.PersonalBest.Distance;
                                    }
                                }
                            }
                            else
                            {
                                if (Leaderboard.PersonalBest != null)
                                    Leaderboard.Top100.Add(Leaderboard.PersonalBest);
                            }
                        }
                        catch
                        {
                            System.Diagnostics.Trace.WriteLine("Error: ");
                        }

                        // Sorting highest distance first puts the best scores at the start of the
                        // list, which the 100 entry trim further down relies on.
                        Leaderboard.Top100 = Leaderboard.Top100.OrderByDescending(x => x.Distance).ToList();
                    }
                    else
                    {
                        Leaderboard.Top100 = new List<TopXML>();
                    }

                    if (Leaderboard.TopFriends != null)
                    {
                        Leaderboard.TopFriends = Leaderboard.TopFriends.OrderByDescending(x => x.Distance).ToList();
                    }
                    else
                    {
                        Leaderboard.TopFriends = new List<TopXML>();
                    }

                    if (Leaderboard.PersonalBest == null)
                    {
                        // A gamer with no saved personal best gets a zero distance entry built
                        // from their gamertag and avatar.
                        Leaderboard.PersonalBest = new TopXML(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag, 0, Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar.Description);
                    }

                    if (Leaderboard.FriendsBest == null)
                    {
                        // FriendsBest is kept at least as high as PersonalBest. With friends at
                        // 900 and personal at 1300, FriendsBest becomes the same object as
                        // PersonalBest.
                        Leaderboard.FriendsBest = Leaderboard.PersonalBest;
                    }
                    if (Leaderboard.PersonalBest.Distance > Leaderboard.FriendsBest.Distance)
                    {
                        Leaderboard.FriendsBest = Leaderboard.PersonalBest;
                    }

                    fileStream.Close();

                    container.Dispose();
                }
                else
                {

                    System.Diagnostics.Trace.WriteLine("File does not exist: " + fullFileName);
                    System.Diagnostics.Trace.WriteLine("Use the PreLoaded scores for the Top 100 instead");
                    
                    // With no saved file, Top100 is built from the preloaded records, each given a
                    // random avatar for its body type, and TopFriends holds only the current gamer
                    // at zero.
                    Leaderboard = new Leaderboard();
                    Leaderboard.Top100 = new List<TopXML>();
                    Leaderboard.TopFriends = new List<TopXML>();

                    Leaderboard.FriendsBest = new TopXML(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag, 0, Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar.Description);

                    for (int i = 0; i < preLoaded.PreLoadedList.Count; i++)
                    {
                        Leaderboard.Top100.Add(new TopXML(preLoaded.PreLoadedList[i].GamerTag, 
                            preLoaded.PreLoadedList[i].Distance, 
                            AvatarDescription.CreateRandom(preLoaded.PreLoadedList[i].BodyType).Description));
                    }
                    Leaderboard.Top100 = Leaderboard.Top100.OrderByDescending(x => x.Distance).ToList();
                    Leaderboard.TopFriends.Add(new TopXML(Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag, 0,
                        Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Avatar.Description));
                        
                    container.Dispose();
                }
                // Because the list is sorted descending, 104 entries lose the four lowest through
                // RemoveRange(100, 4).
                if (Leaderboard.Top100.Count > 100)
                {
                    Leaderboard.Top100.RemoveRange(100, Leaderboard.Top100.Count - 100);
                }
                #endregion
                System.Diagnostics.Trace.WriteLine("Load successful");

            }
            catch (Exception e)
            {
                // On any failure the open stream and container are released, and the player is
                // asked to choose a storage device again.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (container != null)
                {
                    container.Dispose();
                    container = null;
                }
                System.Diagnostics.Trace.WriteLine("Error loading Leaderboard files" + e);
                GameHelper.StorageDeviceManager.PromptForDevice(); 
            }
                                      
        }

        protected override void Update(GameTime gameTime)
        {
            // The same sign-in tracking also runs in Draw.
            if (!hasSignedIn && GameHelper.ControllingPlayer != null)
            {
                hasSignedIn = true;
            }
            if (hasSignedIn)
            {
                // The indexer returns null when no gamer is signed in at that index. The game then
                // goes back to the start screen and forgets the controlling player.
                if (Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value] == null)
                {
                    ScreenManager.AddScreen(new StartScreen(), null);
                    MenuState = MenuState.Start;
                    hasSignedIn = false;
                    GameHelper.ControllingPlayer = null;
                }
            }
            LIVE.Update(gameTime);
            if (BeginThreadedLoad)
            {
                StartLoad();
                BeginThreadedLoad = false;
            }
            menu.Update(gameTime);

            Input.Update();
            Camera.UpdateCamera(gameTime, Graphics.GraphicsDevice);

            engine.Update();

            if (isExiting)
            {
                UnloadContent();
                Exit();
            }


            if (!isLoading)
            {
                // The positions are set again each frame before the avatars update.
                pridaVo.Position = new Vector3(-0.6f, 0f, 0f);
                talsatra.Position = new Vector3(0.3f, 0f, 0f);

                talsatra.Update(gameTime);
                pridaVo.Update(gameTime);
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            if (!hasSignedIn && GameHelper.ControllingPlayer != null)
            {
                hasSignedIn = true;
            }
            if (hasSignedIn)
            {
                if (Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value] == null)
                {
                    ScreenManager.AddScreen(new StartScreen(), null);
                    MenuState = MenuState.Start;
                    hasSignedIn = false;
                    GameHelper.ControllingPlayer = null;
                }
            }
            // The avatars are drawn off screen first, then the back buffer is cleared and the menu
            // drawn. base.Draw then draws the registered components over it.
            RenderAboutTexture(gameTime);
            GraphicsDevice.Clear(Color.White);

            spriteBatch.Begin();

            menu.Draw(gameTime, spriteBatch);

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Reads one decimal byte per line into a fixed 1021 byte buffer and builds an avatar from
        /// it. A missing file yields the random description created first.
        /// </summary>
        AvatarDescription LoadAvatar(string filename)
        {
            string text;
            AvatarDescription result = AvatarDescription.CreateRandom();
            byte[] avatar = new byte[1021];
            if (File.Exists(filename))
            {
                StreamReader reader = null;
                try
                {
                    int i = 0;
                    reader = new StreamReader(filename);

                    // Convert.ToByte throws for text that is not a number from 0 to 255. The
                    // finally block closes the reader before the exception leaves the method.
                    while ((text = reader.ReadLine()) != null)
                    {
                        avatar[i] = Convert.ToByte(text);
                        i++;
                    }
                    result = new AvatarDescription(avatar);
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
                return result;
            }
            else
            {
                return result;
            }
        }
    }
}
