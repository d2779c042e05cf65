/*
 * Holds entities in insertion order and forwards content loading, updating and drawing to each
 * one. Update skips entities whose ManualUpdate is true, while Draw still draws them.
 */
using System.Collections.Generic;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    class EntityManager
    {
        /// <summary>
        /// Adding an entity while one of the loops below runs would make the foreach throw, because
        /// List forbids changes during enumeration.
        /// </summary>
        List<Entity> entities = new List<Entity>();

        public List<Entity> Entities
        {
            get { return entities; }
        }

        public void Add(Entity entity)
        {
            entities.Add(entity);
        }

        public void LoadContent(ContentManager content)
        {
            foreach (var e in entities)
                e.LoadContent(content);
        }

        public void Update(GameTime gameTime)
        {
            foreach (var e in entities)
                if (!e.ManualUpdate)
                    e.Update(gameTime);

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (var e in entities)
                e.Draw(gameTime, spriteBatch);
        }

        
    }
}
