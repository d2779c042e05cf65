/*
 * Meerkat is an animated entity that loads a skinned model, restarts an idle clip whenever the
 * current one ends, and turns to face a given point. Its worldMatrix stays at identity until
 * FacingDirection rebuilds it from position, rotation and scale. Update feeds that matrix to the
 * animation player, and Draw renders the mesh with the resulting bones. A meerkat whose position
 * changes therefore appears in its new place only after the next FacingDirection call followed by
 * an Update.
 */
using System;
using System.Collections.Generic;
using LGSE.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;

namespace AC
{
    class Meerkat : Entity
    {
        Model model;

        // Information about our model.
        AnimationPlayer animation;
        float animSpeed;
        SkinningData skinningData;

        public override void LoadContent(ContentManager content)
        {
            model = content.Load<Model>("Animals/MeerKat");

            // Look up our custom skinning information.
            skinningData = model.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            // Create an animation player, and start decoding an animation clip.
            animation = new AnimationPlayer(skinningData);

            // Find the first starting animation clip
            string clipName = "";

            // The first clip the collection enumerates is started, looping; a clip keyed Idle
            // replaces it in Update once it ends.
            foreach (KeyValuePair<string, AnimationClip> pair in skinningData.AnimationClips)
            {
                clipName = pair.Key;
                break;
            }
            AnimationClip clip = skinningData.AnimationClips[clipName];
            animation.StartClip(clip, true);

            // animSpeed multiplies the elapsed ticks in Update; 1 plays at real time.
            animSpeed = 1f;

            base.LoadContent(content);
        }
        
        /// <summary>
        /// Update never rebuilds this matrix; only FacingDirection does.
        /// </summary>
        Matrix worldMatrix = Matrix.Identity;

        public override void Update(GameTime gameTime)
        {
            long ticksDelta = (long)(animSpeed * (gameTime.ElapsedGameTime.Ticks));

            TimeSpan timeDelta = new TimeSpan(ticksDelta);

            // worldMatrix is the root transform, so the model is placed in the world through its
            // bone matrices.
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

        public void FacingDirection(Vector3 pos)
        {
            // Only X and Z are used, so the angle lies in the ground plane and height is ignored;
            // the result is treated as degrees, as the ToRadians calls below show.
            rotation.Y = GameHelper.AngleBetweenTwoPoints(new Vector2(position.X, position.Z), new Vector2(pos.X, pos.Z));

            // The sign is flipped before the value is used as yaw.
            rotation.Y = rotation.Y * -1;
            // Rotation is applied first, then scale, then translation to Position, since XNA uses
            // row vectors.
            worldMatrix = Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(Rotation.Y),
                MathHelper.ToRadians(Rotation.X),
                MathHelper.ToRadians(Rotation.Z))
                    * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // When hidden, neither the mesh nor base.Draw is drawn.
            if (!isVisible)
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
                    // No World parameter is set here; placement comes from the bone transforms.
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                }

                mesh.Draw();
            }
        }
    }
}
