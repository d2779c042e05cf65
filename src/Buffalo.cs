/*
 * Buffalo is a land obstacle that plays a skinned animation, keeps three hitboxes around its body
 * and bounces the player who touches one. LoadContent loads the model and starts its first clip.
 * Update pins the height, rebuilds worldMatrix, recomputes the hitboxes and advances the
 * animation. Collisions tests the player's sphere against the hitboxes stored by the latest
 * Update, and Draw renders the mesh with the current bone transforms only while isVisible is true.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;
using SkinnedModel;
using System;

namespace AC
{
    class Buffalo : LandObjects
    {
        BoundingBox underHitbox;
        BoundingBox rearHitbox;
        BoundingBox jumpHitbox;

        public override void LoadContent(ContentManager content)
        {
            // Radius, Frequency and scale are set before base.LoadContent runs, and scale is reset
            // to 0.9 afterwards, so only the base call sees a scale of 1.
            Radius = 4;
            Frequency = 80f;
            scale = 1f;

            model = content.Load<Model>("Animals/Buffelo_mesh");

            // Look up our custom skinning information.
            skinningData = model.Tag as SkinningData;
            if (skinningData == null)
                throw new System.InvalidOperationException("This model does not contain a SkinningData tag.");

            // Create an animation player, and start decoding an animation clip.
            animation = new AnimationPlayer(skinningData);

            // Find the first starting animation clip
            string clipName = "";

            // Takes whichever clip the collection enumerates first and breaks at once; Update
            // switches to the clip keyed Idle once hasAnimationEnded reports true.
            foreach (KeyValuePair<string, AnimationClip> pair in skinningData.AnimationClips)
            {
                clipName = pair.Key;
                break;
            }
            AnimationClip clip = skinningData.AnimationClips[clipName];
            animation.StartClip(clip, true);

            animSpeed = 1f;

            base.LoadContent(content);

            // Rotation is in degrees: Update converts each component with MathHelper.ToRadians, so
            // -90 on Y is a quarter turn about the vertical axis.
            rotation = new Vector3(0, -90, 0);
            scale = 0.9f;
        }

        public override void Collisions(Player player, GameTime gameTime, float power) 
        {
            // The base response runs on every call; while CollideOnce stays true, none of the
            // three responses below runs.
            base.Collisions(player, gameTime, power);

            if (CollideOnce)
                return;

            // The hitboxes are tested in a fixed order (under, then jump, then rear), so a sphere
            // overlapping several gets only the first response; the under response is the only one
            // that shows no message.
            if (player.BoundingSphere.Intersects(underHitbox))
            {
                player.UnderBouncePlayer(gameTime, 0.9f);
                CollideOnce = true;
                Cue sound = Main.SoundBank.GetCue("AnimalHit");
                sound.Play();
            }
            else if (player.BoundingSphere.Intersects(jumpHitbox))
            {
                player.BouncePlayer(gameTime, 1f);
                CollideOnce = true;
                Cue sound = Main.SoundBank.GetCue("AnimalHit");
                sound.Play();
                // AnimalHitsInARow is read after BouncePlayer, so the message shows the count as
                // it stands after this bounce.
                Main.DisplayMessage.ShowMessage("Buffalo - Bounce x" + player.AnimalHitsInARow, "");
            }
            else if (player.BoundingSphere.Intersects(rearHitbox))
            {
                player.BounceBack(gameTime);
                CollideOnce = true;
                Main.DisplayMessage.ShowMessage("Buffalo - Bounce x" + player.AnimalHitsInARow, "");
                Cue sound = Main.SoundBank.GetCue("AnimalHit");
                sound.Play();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Height is forced to 0.3 on every frame, whatever set Position, and before
            // worldMatrix is built from it.
            Position = new Vector3(Position.X, 0.3f, Position.Z);
            //animation
            long ticksDelta = (long)(animSpeed * (gameTime.ElapsedGameTime.Ticks));

            // animSpeed scales the elapsed ticks: a 1/60 s frame is about 166,667 ticks, unchanged
            // at animSpeed 1 and halved at 0.5.
            System.TimeSpan timeDelta = new System.TimeSpan(ticksDelta);

            // XNA multiplies row vectors, so the model is rotated first (yaw, pitch and roll
            // converted from degrees), then scaled, then moved to Position.
            worldMatrix = Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z))
                    * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);

            // All four boxes are rebuilt on every Update from fixed corner pairs, after the new
            // position and worldMatrix are set, and Collisions reads the three hitboxes as they
            // stood at the last Update.
            underHitbox = recalculateBoundingBox(new Vector3(0.83546257f, 1.7599987f, 2.3727727f), new Vector3(-1.3240356f, 2.4991918f, -1.691886f));
            rearHitbox = recalculateBoundingBox(new Vector3(1.3519614f, 1.7599987f, 2.7559586f), new Vector3(0.68416595f, 2.6891613f, -1.6918011f));
            jumpHitbox = recalculateBoundingBox(new Vector3(1.0650926f, 2.8499978f, 3.2417269f), new Vector3(-0.9332229f, 4.1131005f, -2.0308237f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(3.8437293f, 0, 3.6637077f), new Vector3(-3.567871f, 4.0556283f, -2.8518753f));

            // worldMatrix is passed as the skin's root transform, so the world placement reaches
            // Draw through the bone matrices rather than through a World effect parameter.
            animation.Update(timeDelta, true, worldMatrix);

            // The model must contain a clip keyed Idle for this restart.
            if (animation.hasAnimationEnded)
            {
                // Now play loop clip
                AnimationClip clip = skinningData.AnimationClips["Idle"];
                animation.StartClip(clip, true);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // When hidden, neither the mesh nor base.Draw is drawn.
            if(!isVisible)
                return;

            Draw(gameTime, Main.Camera);
            base.Draw(gameTime, spriteBatch);
        }

        Matrix[] bones;

        public void Draw(GameTime gameTime, FirstPersonCamera camera)
        {
            // Look up the bone transform matrices.
            bones = animation.GetSkinTransforms();

            // Render the skinned mesh.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Every effect of each mesh gets the same bone array and camera matrices
                    // before that mesh draws.
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                }

                mesh.Draw();
            }
        }

    }
}
