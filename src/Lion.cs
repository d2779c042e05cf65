/*
 * Runs a lion obstacle the player can bounce off. LoadContent loads a skinned lion mesh and a cage
 * model and starts the first clip. Update rebuilds the world matrix and every hitbox each frame
 * and advances the animation. Collisions tests the player's bounding sphere against those boxes,
 * and Draw renders the mesh through Main.Camera. The cage and the trial hitboxes matter only while
 * Guide.IsTrialMode is true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using LGSE;
using LGSE.Helpers;
using SkinnedModel;

namespace AC
{
    class Lion : LandObjects
    {
        /// <summary>
        /// Rebuilt by Update every frame from fixed corner pairs; until Update first runs,
        /// Collisions sees default boxes.
        /// </summary>
        BoundingBox jumpHitbox, rearHitbox, 
            trialRearHitbox, trialJumpBox;

        Model cage;
        Matrix[] bones;
        /// <summary>
        /// Absolute transform of each cage bone, filled once in LoadContent and indexed by
        /// mesh.ParentBone.Index in DrawModel.
        /// </summary>
        Matrix[] transforms;

        
        public override void LoadContent(ContentManager content)
        {
            Radius = 4;
            Frequency = 240;
            // scale is 1.3 while base.LoadContent runs and is then replaced by 0.75, which is the
            // value left afterwards.
            scale = 1.3f;
            model = content.Load<Model>("Animals/Lion_mesh");
            cage = content.Load<Model>("Animals/Cage_Lion");
            transforms = new Matrix[cage.Bones.Count];
            // CopyAbsoluteBoneTransformsTo composes each bone with its parents and needs one slot
            // per cage bone.
            cage.CopyAbsoluteBoneTransformsTo(transforms);
            // The as-cast yields null when Tag is not SkinningData, which the check below turns
            // into an exception.
            skinningData = model.Tag as
            SkinnedModel.SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);

            // Takes the first key in the dictionary's enumeration order; with no clips, clipName
            // stays empty and the lookup below finds no such key.
            string clipName = "";
            foreach (var pair in skinningData.AnimationClips)
            {
                clipName = pair.Key;
                break;
            }

            AnimationClip clip = skinningData.AnimationClips[clipName];

            animation.StartClip(clip, true);

            animSpeed = 1f;
            base.LoadContent(content);
            // Angles are in degrees, converted with ToRadians in Update and DrawModel, so this is
            // a 90-degree yaw.
            rotation = new Vector3(0, 90, 0);
            scale = 0.75f;
        }
        

        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            // Once CollideOnce is set, the lion ignores the player until something clears it.
            base.Collisions(player, gameTime, power);
            if (CollideOnce == true)
            {
                return;
            }

            // These checks do not return, so in trial mode a trial hit and a full hit can both
            // respond in one call.
            if (Guide.IsTrialMode)
            {
                if (player.BoundingSphere.Intersects(trialRearHitbox))
                {
                    player.BounceBack(gameTime);
                    CollideOnce = true;
                }

                if (player.BoundingSphere.Intersects(trialJumpBox))
                {
                    player.BouncePlayer(gameTime, 1f);
                    CollideOnce = true;
                }
            }

            // The else-if lets the jump box win over the rear box; only these hits play the Lion
            // cue and show the hit count.
            if (player.BoundingSphere.Intersects(jumpHitbox))
            {
                player.BouncePlayer(gameTime, 1.1f);
                CollideOnce = true;

                Cue soundCue = Main.SoundBank.GetCue("Lion");
                soundCue.Play();

                Main.DisplayMessage.ShowMessage("Lion - Bounce x" + player.AnimalHitsInARow, "");
            }
            else if (player.BoundingSphere.Intersects(rearHitbox))
            {
                player.BounceBack(gameTime);
                CollideOnce = true;

                Cue soundCue = Main.SoundBank.GetCue("Lion");
                soundCue.Play();

                Main.DisplayMessage.ShowMessage("Lion - Bounce x" + player.AnimalHitsInARow, "");
            }
        }

        public override void Update(GameTime gameTime)
        {
            // At 60 frames a second a frame is about 166,667 ticks; animSpeed 0.5 would advance
            // the clip about 83,333.
            long ticks = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);

            TimeSpan span = new TimeSpan(ticks);
            // In XNA's row-vector order the model is scaled, rotated, then moved to Position.
            worldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(
                MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), 
                MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(Position);

            jumpHitbox = recalculateBoundingBox(
                new Vector3(-1.3406805f, 2.8499978f, -0.9256004f), 
                new Vector3(1.2010416f, 3.6155307f, 1.9069448f));

            rearHitbox = recalculateBoundingBox(
                new Vector3(-1.3455915f, 2.3841858E-07f, 2.8978748f), 
                new Vector3(-0.08897138f, 2.8289595f, -2.1263685f));

            // The no-spawn box spans a wider area than the jump and rear boxes.
            NoSpawnHere = recalculateBoundingBox(new Vector3(-3.7785013f, 0.0f, -5.122061f),
                new Vector3(3.3558114f, 3.5849214f, 3.0119553f));

            trialRearHitbox = recalculateBoundingBox(
                new Vector3(-3.6492085f, 0.0f, -3.6492085f),
                new Vector3(-3.1316798f, 5.342575f, 3.9178517f));

            trialJumpBox = recalculateBoundingBox(
                new Vector3(-3.5962641f, 5.2600255f, -3.7388906f), 
                new Vector3(3.6491394f, 5.6012897f, 3.7879004f));

            animation.Update(span, true, worldMatrix);

            // An ended clip switches to a looping clip named Idle, so the model must contain one.
            if (animation.hasAnimationEnded)
            {
                AnimationClip clip = skinningData.AnimationClips["Idle"];

                animation.StartClip(clip, true);
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Invisible lions skip both the mesh and the base drawing.
            if (isVisible == false)
            {
                return;
            }

            Draw(gameTime, Main.Camera);

            if (Guide.IsTrialMode)
            {
                DrawModel(cage);
            }

          
            base.Draw(gameTime, spriteBatch);
        }

        public void Draw(GameTime gameTime, FirstPersonCamera camera)
        {
            // Skin transforms come from the latest animation.Update; each effect must expose
            // Bones, View and Projection.
            bones = animation.GetSkinTransforms();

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

        /// <summary>
        /// The parameter hides the model field. Each effect is cast to BasicEffect, and the world
        /// matrix places the cage one unit along Z from Position.
        /// </summary>
        public void DrawModel(Model model)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.World = Matrix.CreateScale(Scale) * transforms[mesh.ParentBone.Index] * Matrix.CreateFromYawPitchRoll(
                        MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), 
                        MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(
                        Position + new Vector3(0, 0, 1));
                }

                mesh.Draw();
            }
        }
    }
}
