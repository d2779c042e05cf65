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
    /// Rhino obstacle. Zones are tested in the order back, horn, rear, under: the back bounces,
    /// the horn tosses the player highest, the rear (met first, from behind) bounces the player
    /// back, and the belly gives an under-bounce.
    /// </summary>
    class Rhino : LandObjects
    {
        #region Declarations

        //Hitboxs
        private BoundingBox backHitbox, hornHitbox, rearHitbox, underHitbox;
        private Matrix[] bones;

        #endregion

        #region Overrides

        public override void LoadContent(ContentManager content)
        {
            Radius = 6;
            Frequency = 270;
            model = content.Load<Model>("Animals/Rhino_Mesh");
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

            //If player hits Back Hitbox
            if (player.BoundingSphere.Intersects(backHitbox))
            {
                player.BouncePlayer(gameTime, 1f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Rhino - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Horn Hitbox
            else if (player.BoundingSphere.Intersects(hornHitbox))
            {
                player.BouncePlayer(gameTime, 1.3f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Rhino - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Rear Hitbox
            else if (player.BoundingSphere.Intersects(rearHitbox))
            {
                player.BounceBack(gameTime);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Rhino - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Under Hitbox
            else if (player.BoundingSphere.Intersects(underHitbox))
            {
                // No bounce message for the under zone, as with the Zebra and Ostrich.
                player.UnderBouncePlayer(gameTime, 0.8f);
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

            // Model-space corners; the rhino faces -Z, so its rear is on the +Z side the player
            // comes from and the horn is at the far end.
            backHitbox = recalculateBoundingBox(new Vector3(-1.2f, 2f, 2.2f), new Vector3(1.2f, 2.7f, -1.5f));
            hornHitbox = recalculateBoundingBox(new Vector3(-0.4f, 1.2f, -1.5f), new Vector3(0.4f, 2.6f, -3.5f));
            rearHitbox = recalculateBoundingBox(new Vector3(-1f, 0.5f, 2.2f), new Vector3(1f, 2.2f, 2.8f));
            underHitbox = recalculateBoundingBox(new Vector3(-1f, 0.8f, 2f), new Vector3(1f, 1.2f, -1.5f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(-2f, -0.3f, 4f), new Vector3(2f, 3.2f, -4f));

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
