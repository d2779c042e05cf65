// Stand-in for XNA 3.1 Game and GraphicsDeviceManager (Microsoft.Xna.Framework).
// Run opens a Windows Forms window the size of the back buffer, runs Initialize and then the fixed time step
// (1/60 s Updates, catching up at most MaxCatchUp steps, then one Draw and a present of the back buffer bitmap)
// until Exit or the window closes. The pad-One keyboard comes from that window.
// Leaves out GameWindow, IsActive, IsMouseVisible, TargetElapsedTime/IsFixedTimeStep (always fixed 1/60 s),
// BeginRun/EndRun, BeginDraw/EndDraw, full-screen, device events and the graphics device services.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    /// <summary>Base of the game: owns the components, services, content and the fixed-step loop.</summary>
    public class Game : IDisposable
    {
        private static readonly TimeSpan Step = TimeSpan.FromTicks(166667);
        private const int MaxCatchUp = 5;

        private readonly List<IGameComponent> notYetInitialized = new List<IGameComponent>();
        private bool initialized;
        private bool started;
        private bool exitRequested;
        private TimeSpan totalGameTime;
        private GameTime lastTime = new GameTime();
        internal GraphicsDeviceManager graphicsManager;

        public Game()
        {
            // On the console a title runs from its own folder; content paths are relative to it.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Components = new GameComponentCollection(ComponentAdded);
            Services = new GameServiceContainer();
            Content = new ContentManager(Services, string.Empty);
        }

        public GameComponentCollection Components { get; private set; }
        public GameServiceContainer Services { get; private set; }
        public ContentManager Content { get; set; }
        public GraphicsDevice GraphicsDevice { get { return graphicsManager == null ? null : graphicsManager.GraphicsDevice; } }

        /// <summary>Components added after Initialize has run are initialised at once, on the adding thread.</summary>
        private void ComponentAdded(IGameComponent component)
        {
            lock (notYetInitialized)
            {
                if (!initialized)
                {
                    notYetInitialized.Add(component);
                    return;
                }
            }
            component.Initialize();
        }

        /// <summary>Initialises every component added so far, then calls LoadContent.</summary>
        protected virtual void Initialize()
        {
            while (true)
            {
                IGameComponent next;
                lock (notYetInitialized)
                {
                    if (notYetInitialized.Count == 0)
                    {
                        initialized = true;
                        break;
                    }
                    next = notYetInitialized[0];
                    notYetInitialized.RemoveAt(0);
                }
                next.Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>Updates the components in the order they were added.</summary>
        protected virtual void Update(GameTime gameTime)
        {
            foreach (GameComponent component in Components.Snapshot().OfType<GameComponent>())
            {
                component.Update(gameTime);
            }
        }

        /// <summary>Draws the visible drawable components in DrawOrder.</summary>
        protected virtual void Draw(GameTime gameTime)
        {
            IEnumerable<DrawableGameComponent> drawable = Components.Snapshot().OfType<DrawableGameComponent>().OrderBy(c => c.DrawOrder);
            foreach (DrawableGameComponent component in drawable)
            {
                if (component.Visible)
                {
                    component.Draw(gameTime);
                }
            }
        }

        /// <summary>Asks the loop to stop after the current frame.</summary>
        public void Exit()
        {
            exitRequested = true;
        }

        public void Run()
        {
            using (GameForm form = new GameForm())
            {
                CreateDevice();
                form.Open(GraphicsDevice);
                EnsureStarted();
                Stopwatch clock = Stopwatch.StartNew();
                TimeSpan last = TimeSpan.Zero;
                TimeSpan pending = TimeSpan.Zero;
                while (!exitRequested && !form.IsClosed)
                {
                    Application.DoEvents();
                    TimeSpan now = clock.Elapsed;
                    pending += now - last;
                    last = now;
                    if (pending < Step)
                    {
                        Thread.Sleep(1);
                        continue;
                    }
                    int steps = 0;
                    while (pending >= Step && steps < MaxCatchUp && !exitRequested)
                    {
                        pending -= Step;
                        steps++;
                        Tick();
                    }
                    if (pending >= Step)
                    {
                        pending = TimeSpan.Zero;
                    }
                    if (exitRequested)
                    {
                        break;
                    }
                    Draw(lastTime);
                    form.Present();
                }
            }
        }

        /// <summary>
        /// Test hook: one fixed step (Update with 1/60 s, then Draw) without a window. The first call creates the
        /// graphics device and runs Initialize.
        /// </summary>
        public void RunOneFrame()
        {
            EnsureStarted();
            Tick();
            Draw(lastTime);
        }

        private void EnsureStarted()
        {
            if (started)
            {
                return;
            }
            started = true;
            CreateDevice();
            Initialize();
        }

        private void CreateDevice()
        {
            if (graphicsManager != null && graphicsManager.GraphicsDevice == null)
            {
                graphicsManager.ApplyChanges();
            }
        }

        private void Tick()
        {
            Guide.Pump();
            totalGameTime += Step;
            lastTime = new GameTime(TimeSpan.Zero, TimeSpan.Zero, totalGameTime, Step);
            Update(lastTime);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>Disposes the disposable components and unloads the content.</summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (IGameComponent component in Components.Snapshot())
                {
                    IDisposable disposable = component as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                Content.Unload();
            }
        }
    }

    /// <summary>The window of Game.Run: shows the back buffer and feeds the pad-One keyboard.</summary>
    internal sealed class GameForm : Form
    {
        private GraphicsDevice device;

        public bool IsClosed { get; private set; }

        public void Open(GraphicsDevice device)
        {
            this.device = device;
            Text = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.Manual;
            Location = Point.Empty;
            ClientSize = new Size(device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
            KeyPreview = true;
            Show();
        }

        /// <summary>Paints the back buffer now.</summary>
        public void Present()
        {
            Invalidate();
            Update();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (device != null)
            {
                e.Graphics.DrawImageUnscaled(device.BackBuffer, 0, 0);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            GamePad.KeyChanged(e.KeyCode, true);
            e.Handled = true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            GamePad.KeyChanged(e.KeyCode, false);
            e.Handled = true;
        }

        protected override void OnDeactivate(EventArgs e)
        {
            GamePad.ReleaseKeys();
            base.OnDeactivate(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            IsClosed = true;
            base.OnFormClosed(e);
        }
    }

    /// <summary>Back-buffer settings and the graphics device of a game.</summary>
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsManager = this;
            PreferredBackBufferWidth = 1280;
            PreferredBackBufferHeight = 720;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        /// <summary>Kept but not used: the bitmap renderer does not multisample.</summary>
        public bool PreferMultiSampling { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>Creates the device, or resizes its back buffer to the preferred size.</summary>
        public void ApplyChanges()
        {
            if (GraphicsDevice == null)
            {
                GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            }
            else
            {
                GraphicsDevice.Reset(PreferredBackBufferWidth, PreferredBackBufferHeight);
            }
        }
    }
}
