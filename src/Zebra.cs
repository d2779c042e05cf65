/*
 * Puts an animated zebra into the world as a land object with four bounce zones: jump, head, rear
 * and under. LoadContent loads the skinned model and loops its first clip. Each Update rebuilds
 * the world matrix with scale first, recomputes the zone boxes and the no-spawn box, and advances
 * the animation, falling back to a looping Idle clip. Collisions reacts to at most one zone per
 * contact, and the head zone plays its own sound. The Draw method that takes a camera renders the
 * skinned mesh; DrawModel is a separate path that expects BasicEffect meshes and a filled
 * bone-transform array.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;

namespace AC
{
    class Zebra: LandObjects
    {
        #region Declarations

        //Hitboxs
        private BoundingBox jumpHitbox, rearHitbox, headHitbox, underHitbox;
        /// <summary>
        /// Skin matrices refreshed from the animation player on each skinned draw.
        /// </summary>
        private Matrix[] bones;
        /// <summary>
        /// Absolute bone transforms read by DrawModel, which needs one entry per model bone.
        /// </summary>
        private Matrix[] transforms;
        
        #endregion

        #region Overrides

        public override void LoadContent(ContentManager content)
        {
            Radius = 6;
            Frequency = 65; 
            // Set before base.LoadContent, so the base call sees this 1.3 scale.
            scale = 1.3f; 
            model = content.Load<Model>("Animals/Zebra_Mesh");
            skinningData = model.Tag as SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);
            String baseName = "";
            // Only the first key the enumeration yields is used. An empty dictionary leaves
            // baseName empty for the lookup below.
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
            // Once any zone fires, CollideOnce makes later calls return here until it is cleared.
            if (CollideOnce == true)
                return;

            //If player hits Jump Hitbox
            if (player.BoundingSphere.Intersects(jumpHitbox))                
            {
                // The back gives the weakest top bounce, 0.9 against 1 for the head.
                player.BouncePlayer(gameTime, 0.9f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Zebra - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Head Hitbox
            else if (player.BoundingSphere.Intersects(headHitbox))
            {
                player.BouncePlayer(gameTime, 1f);
                CollideOnce = true;
                // The head hit plays the "Zebra" cue; the other zones play "AnimalHit".
                Cue soundCue = Main.SoundBank.GetCue("Zebra");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Zebra - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Rear Hitbox
            else if(player.BoundingSphere.Intersects(rearHitbox))
            {               
                player.BounceBack(gameTime);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Zebra - Bounce x" + player.AnimalHitsInARow, "");
            }
            else if (player.BoundingSphere.Intersects(underHitbox))            
            {
                // The under bounce uses 0.8 and shows no message.
                player.UnderBouncePlayer(gameTime, 0.8f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
            }
        }
        public override void Update(GameTime gameTime)
        {
            // The animation time is the frame time scaled by animSpeed; at 2, a 16 ms frame
            // advances the clip by 32 ms.
            long ticks = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);
            TimeSpan elapsedTime = new TimeSpan(ticks);            

            // Unlike the hippo and the ostrich, the scale here is applied before rotation.
            worldMatrix = Matrix.CreateScale(Scale) * Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(Position);

            jumpHitbox = recalculateBoundingBox(new Vector3(-0.55090046f, 2.3099983f, 1.3666208f), new Vector3(0.71806574f, 2.6486533f, -0.4790175f));
            rearHitbox = recalculateBoundingBox(new Vector3(-0.43757915f, 2.4699981f, 1.820986f), new Vector3(0.7376852f, 1.8095853f, 1.3816481f));
            headHitbox = recalculateBoundingBox(new Vector3(-0.49529657f, 2.4599981f, -0.49787354f), new Vector3(0.6561537f, 3.6211696f, -2.1458828f));
            underHitbox = recalculateBoundingBox(new Vector3(0.7300246f, 1.5099989f, 1.6149712f), new Vector3(-0.6947224f, 1.7661943f, -0.7491753f));
            // The no-spawn box corners are recomputed every frame along with the zones, after the
            // world matrix is rebuilt.
            NoSpawnHere = recalculateBoundingBox(new Vector3(-1.0209284f, 4.330004f, 4.5797563f), new Vector3(0.9812236f, -0.10672535f, -3.4145057f));   

            //Update animation
            animation.Update(elapsedTime, true, worldMatrix);
            // The model must contain a clip named "Idle", or this lookup fails when a clip ends.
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

        public void Draw(GameTime gameTime, FirstPersonCamera camera)
        {
            // No World parameter is set below; placement reaches the vertices only through these
            // skin matrices.
            bones = animation.GetSkinTransforms();

            // Render the skinned mesh.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // Each effect must expose parameters named Bones, View and Projection.
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                      
                }

                mesh.Draw();
            }            
        }      

        public void DrawModel(Model model)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                // Every mesh effect is cast to BasicEffect, so any other effect type throws
                // InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    // The world is built as scale, then bone, then rotation, then translation,
                    // which needs transforms to hold an entry at each mesh's parent bone index.
                    effect.World = Matrix.CreateScale(Scale) * transforms[mesh.ParentBone.Index] * Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(Position);
                }
                mesh.Draw();
            }
        }

        #endregion
    }
}
