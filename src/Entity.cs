using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    /// <summary>
    /// Base of every object in the world: position, rotation and scale, visibility, and the
    /// LoadContent/Update/Draw calls the EntityManager makes. Rotation units are the subclass's
    /// own choice (the animals use degrees, the player radians).
    /// </summary>
    class Entity
    {
        protected Vector3 position;
        protected Vector3 rotation;
        protected float scale = 1;

        public Vector3 Position
        {
            get { return position; }
            set { position = value; }
        }

        public Vector3 Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public bool isVisible { get; set; }

        /// <summary>
        /// When true the EntityManager skips this entity's Update and its owner calls it.
        /// </summary>
        public bool ManualUpdate { get; set; }

        public Entity()
        {
            isVisible = true;
        }

        public virtual void LoadContent(ContentManager content)
        {
        }

        /// <summary>
        /// Runs UpdateInput, so an entity that takes input only overrides that.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            UpdateInput(gameTime);
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }

        protected virtual void UpdateInput(GameTime gameTime)
        {
        }
    }
}
