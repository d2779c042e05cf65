using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;

namespace AC
{
    /// <summary>
    /// Porcupine obstacle, small and spiky. Zones are tested in the order quills, rear: the quills
    /// on top give a weak bounce, and the rear quills (met first, from behind) bounce the player
    /// back.
    /// </summary>
    class Porcupine : LandObjects
    {
        #region Declarations

        //Hitboxs
        private BoundingBox quillsHitbox, rearHitbox;
        private Matrix[] bones;

        #endregion

        #region Overrides

        public override void LoadContent(ContentManager content)
        {
            Radius = 3;
            Frequency = 190;
            model = content.Load<Model>("Animals/Porcupine_Mesh");
            skinningData = model.Tag as SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);
            String baseName = "";
            foreach (KeyValuePair<String, AnimationClip> pair in skinningData.AnimationClips)
            {
                baseName = pair.Key;
                break;
            }
            AnimationClip clip = skinningData.AnimationClips[baseName];
            animation.StartClip(clip, true);
            animSpeed = 1;
            base.LoadContent(content);
        }

        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            base.Collisions(player, gameTime, power);
            // Every zone sets CollideOnce, so one bounce per contact.
            if (CollideOnce == true)
                return;

            //If player hits Quills Hitbox
            if (player.BoundingSphere.Intersects(quillsHitbox))
            {
                // The quills sting: a weaker bounce than an animal's usual 1f.
                player.BouncePlayer(gameTime, 0.8f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Porcupine - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Rear Hitbox
            else if (player.BoundingSphere.Intersects(rearHitbox))
            {
                player.BounceBack(gameTime);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Porcupine - Bounce x" + player.AnimalHitsInARow, "");
            }
        }

        public override void Update(GameTime gameTime)
        {
            long ticks = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);
            TimeSpan elapsedTime = new TimeSpan(ticks);

            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);

            // Model-space corners; the porcupine faces -Z, so its rear is on the +Z side the
            // player comes from.
            quillsHitbox = recalculateBoundingBox(new Vector3(-0.6f, 0.5f, 0.9f), new Vector3(0.6f, 1.2f, -0.9f));
            rearHitbox = recalculateBoundingBox(new Vector3(-0.6f, 0f, 0.9f), new Vector3(0.6f, 1f, 1.4f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(-1.2f, -0.2f, 1.8f), new Vector3(1.2f, 1.6f, -1.5f));

            //Update animation
            animation.Update(elapsedTime, true, worldMatrix);
            // Requires an "Idle" clip on the model.
            if (animation.hasAnimationEnded == true)
            {
                AnimationClip clip = skinningData.AnimationClips["Idle"];
                animation.StartClip(clip, true);
            }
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
