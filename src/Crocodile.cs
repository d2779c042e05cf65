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
    /// Crocodile obstacle, low and long. Zones are tested in the order back, jaws, tail: the back
    /// bounces, the snapping jaws at the front throw the player higher, and the tail (met first,
    /// from behind) bounces the player back.
    /// </summary>
    class Crocodile : LandObjects
    {
        #region Declarations

        //Hitboxs
        private BoundingBox backHitbox, jawsHitbox, tailHitbox;
        private Matrix[] bones;

        #endregion

        #region Overrides

        public override void LoadContent(ContentManager content)
        {
            Radius = 5;
            Frequency = 140;
            model = content.Load<Model>("Animals/Crocodile_Mesh");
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
                Main.DisplayMessage.ShowMessage("Crocodile - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Jaws Hitbox
            else if (player.BoundingSphere.Intersects(jawsHitbox))
            {
                player.BouncePlayer(gameTime, 1.2f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Crocodile - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Tail Hitbox
            else if (player.BoundingSphere.Intersects(tailHitbox))
            {
                player.BounceBack(gameTime);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Crocodile - Bounce x" + player.AnimalHitsInARow, "");
            }
        }

        public override void Update(GameTime gameTime)
        {
            long ticks = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);
            TimeSpan elapsedTime = new TimeSpan(ticks);

            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);

            // Model-space corners; the croc faces -Z, so its tail is on the +Z side the player
            // comes from.
            backHitbox = recalculateBoundingBox(new Vector3(-0.8f, 0.6f, 2.5f), new Vector3(0.8f, 1.2f, -2f));
            jawsHitbox = recalculateBoundingBox(new Vector3(-0.6f, 0.2f, -2f), new Vector3(0.6f, 1.4f, -4.5f));
            tailHitbox = recalculateBoundingBox(new Vector3(-0.4f, 0f, 2.5f), new Vector3(0.4f, 0.8f, 5f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(-1.5f, -0.2f, 5.5f), new Vector3(1.5f, 1.8f, -5f));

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
