// Stand-in for XNA 3.1 IGameComponent, GameComponent, DrawableGameComponent, GameComponentCollection and
// GameServiceContainer (Microsoft.Xna.Framework). Leaves out IUpdateable/IDrawable, GameComponent's Enabled and
// UpdateOrder (every component updates, in the order added), the changed/added events, the Disposed events and
// RemoveService; the collection is a thread-safe list with only Add and Remove (no Count, indexer or
// enumeration: nothing uses them).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    /// <summary>Anything that can be put in Game.Components.</summary>
    public interface IGameComponent
    {
        void Initialize();
    }

    /// <summary>Updatable part of a game, updated by Game.Update in the order the components were added.</summary>
    public class GameComponent : IGameComponent, IDisposable
    {
        public GameComponent(Game game)
        {
            Game = game;
        }

        public Game Game { get; private set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>Component that also draws, in DrawOrder while Visible; its Initialize loads its content.</summary>
    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public bool Visible { get; set; }
        public int DrawOrder { get; set; }
        public GraphicsDevice GraphicsDevice { get { return Game.GraphicsDevice; } }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>The game's components; safe to add to from a loading thread.</summary>
    public sealed class GameComponentCollection
    {
        private readonly List<IGameComponent> items = new List<IGameComponent>();
        private readonly Action<IGameComponent> added;

        internal GameComponentCollection(Action<IGameComponent> added)
        {
            this.added = added;
        }

        public void Add(IGameComponent item)
        {
            lock (items)
            {
                items.Add(item);
            }
            added(item);
        }

        public bool Remove(IGameComponent item)
        {
            lock (items)
            {
                return items.Remove(item);
            }
        }

        /// <summary>A copy of the list, so components may be added while Game walks it.</summary>
        internal List<IGameComponent> Snapshot()
        {
            lock (items)
            {
                return new List<IGameComponent>(items);
            }
        }
    }

    /// <summary>Services by type (Game.Services).</summary>
    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            lock (services)
            {
                services.Add(type, provider);
            }
        }

        public object GetService(Type type)
        {
            lock (services)
            {
                object provider;
                services.TryGetValue(type, out provider);
                return provider;
            }
        }
    }
}
