using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE;

namespace AC
{
    /// <summary>
    /// A pole standing at a distance along the flight (Z = -distance), with a label projected
    /// above it: Message, GamerTag and the distance, under an optional picture. Nothing is drawn
    /// while Position.Z is 0 or more, that is while the marker holds no distance.
    /// </summary>
    class DistanceMarker : Entity
    {
        Model model;
        Matrix[] transforms;
        SpriteFont font;
        protected Texture2D picture;

        public string Message { get; set; }
        public string GamerTag { get; set; }

        /// <summary>
        /// The pole stands 2 units behind the flight line, seen from the camera.
        /// </summary>
        public DistanceMarker()
        {
            position = new Vector3(-2, 0, 0);
        }

        public override void LoadContent(ContentManager content)
        {
            model = content.Load<Model>("Objects/Pole_Mesh");
            transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            font = content.Load<SpriteFont>("Fonts/TopScores");
            base.LoadContent(content);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVisible || position.Z >= 0)
                return;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.World = Matrix.CreateScale(Scale) * transforms[mesh.ParentBone.Index] * Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
            base.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Draws the label inside an open SpriteBatch, 200 pixels above the pole's foot on screen,
        /// with a one-pixel black shadow as TopScoreManager.Draw2D does.
        /// </summary>
        public void Draw2D(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVisible || position.Z >= 0)
                return;
            Vector3 pos = Utils.Project(position, Main.Graphics.GraphicsDevice.Viewport,
                Main.Camera.ProjectionMatrix, Main.Camera.ViewMatrix, Matrix.Identity);
            float y = pos.Y - 200;
            if (picture != null)
            {
                spriteBatch.Draw(picture, new Vector2(pos.X - picture.Width / 2, y - picture.Height), Color.White);
            }
            DrawLine(spriteBatch, Message, pos.X, y);
            DrawLine(spriteBatch, GamerTag, pos.X, y + font.LineSpacing);
            DrawLine(spriteBatch, ((int)-position.Z).ToString(), pos.X, y + font.LineSpacing * 2);
        }

        void DrawLine(SpriteBatch spriteBatch, string text, float centreX, float y)
        {
            if (text == null)
                return;
            float x = centreX - font.MeasureString(text).X / 2;
            spriteBatch.DrawString(font, text, new Vector2(x + 1, y + 1), Color.Black);
            spriteBatch.DrawString(font, text, new Vector2(x, y), Color.White);
        }
    }
}
