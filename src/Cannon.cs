using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace AC
{
    /// <summary>
    /// The launcher. While enabled (the Aiming state) the barrel's elevation sweeps up and down on
    /// its own, like the power marker, and the A press that disables it fixes the launch angle.
    /// Its model lives in its own ContentManager, released by Unload.
    /// </summary>
    class Cannon : Entity
    {
        Model model;
        Matrix[] transforms;
        ContentManager content;
        bool movingUp = true;

        /// <summary>
        /// True while aiming. Only Reset sets it again, once A has locked the angle.
        /// </summary>
        public bool isEnabled { get; set; }

        /// <summary>
        /// Barrel elevation in degrees: 0 fires along -Z, 90 straight up.
        /// </summary>
        public float Angle { get; set; }

        public Cannon()
        {
            isEnabled = true;
            Angle = 10;
        }

        public void SetGame(Game game)
        {
            content = new ContentManager(game.Services, game.Content.RootDirectory);
        }

        public override void LoadContent(ContentManager contentManager)
        {
            model = content.Load<Model>("Objects/Cannon_Mesh");
            transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            base.LoadContent(contentManager);
        }

        public void Unload()
        {
            content.Unload();
        }

        /// <summary>
        /// Moves the cannon to the new start and aims again; the angle carries on from where it
        /// was.
        /// </summary>
        public void Reset(Vector3 position)
        {
            Position = position;
            isEnabled = true;
        }

        /// <summary>
        /// The barrel's elevation about its pivot, without the cannon's position.
        /// </summary>
        public Matrix RotationMatrix()
        {
            return Matrix.CreateRotationX(MathHelper.ToRadians(Angle));
        }

        public override void Update(GameTime gameTime)
        {
            if (isEnabled)
            {
                // Sweeps 50 degrees a second between 10 and 80 degrees.
                float step = (float)gameTime.ElapsedGameTime.TotalSeconds * 50;
                Angle += movingUp ? step : -step;
                if (Angle > 80)
                {
                    Angle = 80;
                    movingUp = false;
                }
                if (Angle < 10)
                {
                    Angle = 10;
                    movingUp = true;
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVisible)
                return;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.World = Matrix.CreateScale(Scale) * transforms[mesh.ParentBone.Index] * RotationMatrix() * Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
            base.Draw(gameTime, spriteBatch);
        }
    }
}
