/*
 * MonkeyAttached draws a skinned, animated monkey model as an Entity. LoadContent needs skinning
 * data on the model and starts the "Grab" clip. Update scales elapsed time by animSpeed, adjusts
 * position and rotation, and feeds the resulting world matrix to the animation player, switching
 * to "Idle" when a clip ends. Draw uses the shared Main.Camera.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;
using LGSE.Helpers;

namespace AC
{
    class MonkeyAttached : Entity
    {

        Model model;
        AnimationPlayer animation;
        /// <summary>
        /// Multiplies elapsed ticks in Update. At 0.5, a 16.7 ms frame advances the animation by
        /// about 8.3 ms.
        /// </summary>
        float animSpeed;

        // Data for the skeynning pipeline.
        SkinningData skinningData;

        // Bone Matrix's
        Matrix[] bones;

        // World Matrix
        Matrix worldMatrix = Matrix.Identity;


        public override void LoadContent(ContentManager content)
        {
            model = content.Load<Model>(@"Animals/MonkeyMesh");

            // The model must carry SkinningData in its Tag, otherwise loading throws.
            skinningData = model.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);
            String clipName = "";
            // This picks whichever clip is enumerated last and starts it. An empty clip set leaves
            // clipName empty, and the lookup then throws.
            foreach (KeyValuePair<String, AnimationClip> pair in skinningData.AnimationClips)
            {
                clipName = pair.Key;
            }
            AnimationClip clip = skinningData.AnimationClips[clipName];
            animation.StartClip(clip, true);

            this.animSpeed = 1f;
            // "Grab" immediately replaces the clip started above.
            this.ChangeAnimation("Grab");
            base.LoadContent(content);
        }

        public void ChangeAnimation(String name)
        {
            // The clip is looked up by name, and the name must exist in the model's clips. It
            // loops once started.
            AnimationClip clip = this.skinningData.AnimationClips[name];
            animation.StartClip(clip, true);
        }


        public override void Update(GameTime gameTime)
        {
            long ticks = (long)(this.animSpeed * gameTime.ElapsedGameTime.Ticks);
            TimeSpan elapsedTime = new TimeSpan(ticks);
            // Each call raises position.Y by 2.5 and turns rotation.X by -90 degrees before the
            // world matrix is built from them.
            position.Y += 2.5f;
            rotation.X += MathHelper.ToRadians(-90);
            worldMatrix = Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
            // The world matrix goes to the animation player rather than into an effect parameter.
            animation.Update(elapsedTime, true, worldMatrix);
            if (this.animation.hasAnimationEnded)
            {
                AnimationClip clip = this.skinningData.AnimationClips["Idle"];
                animation.StartClip(clip, true);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Draw(gameTime, Main.Camera);
            base.Draw(gameTime, spriteBatch);
        }

        public void Draw(GameTime gameTime, FirstPersonCamera camera)
        {

            // Each mesh effect must expose Bones, View and Projection parameters.
            bones = animation.GetSkinTransforms();

            //Render the skinned mesh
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
    }
}
