using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;

namespace AC
{
    /// <summary>
    /// Monkey waiting on the ground. A hit makes it jump onto the player: the ground monkey hides
    /// and the player carries the MonkeyAttached one (double gravity, no poses) until GameplayScreen
    /// releases it on ground contact or a reset, which shows this one again.
    /// </summary>
    class Monkey : LandObjects
    {
        #region Declarations

        //Hitboxs
        private BoundingBox hitbox;
        private Matrix[] bones;

        #endregion

        #region Overrides

        public override void LoadContent(ContentManager content)
        {
            Radius = 3;
            Frequency = 350;
            model = content.Load<Model>("Animals/MonkeyMesh");
            skinningData = model.Tag as SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);
            // The mesh is shared with MonkeyAttached, whose "Grab" clip is for the player; on the
            // ground the monkey idles.
            animation.StartClip(skinningData.AnimationClips["Idle"], true);
            animSpeed = 1;
            base.LoadContent(content);
        }

        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            base.Collisions(player, gameTime, power);
            // While hidden the monkey is already on the player.
            if (CollideOnce == true || !isVisible)
                return;

            if (player.BoundingSphere.Intersects(hitbox))
            {
                player.isMonkeyEnabled = true;
                isVisible = false;
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
            }
        }

        public override void Update(GameTime gameTime)
        {
            long ticks = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);
            TimeSpan elapsedTime = new TimeSpan(ticks);

            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);

            // The hitbox reaches well above the monkey: it leaps up at a player flying low.
            hitbox = recalculateBoundingBox(new Vector3(-1f, 0f, 1f), new Vector3(1f, 3.5f, -1f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(-1.5f, -0.2f, 1.5f), new Vector3(1.5f, 3.5f, -1.5f));

            //Update animation
            animation.Update(elapsedTime, true, worldMatrix);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVisible)
                return;
            this.Draw(gameTime, Main.Camera);
            base.Draw(gameTime, spriteBatch);
        }

        #endregion
        #region Methods

        /// <summary>
        /// No World parameter is set: worldMatrix is already in the skin transforms.
        /// </summary>
        public void Draw(GameTime gameTime, FirstPersonCamera camera)
        {
            bones = animation.GetSkinTransforms();

            // Render the skinned mesh.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                }

                mesh.Draw();
            }
        }

        #endregion
    }
}
