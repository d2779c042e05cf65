/*
 * Puts an animated ostrich into the world as a land object with jump, rear and under zones.
 * LoadContent loads the skinned model, starts its first clip looping, then sets the final rotation
 * and scale after the base call. Each Update rebuilds the world matrix, recomputes the zone boxes
 * and the no-spawn box, and advances the animation, switching to a looping Idle clip whenever a
 * clip ends. Collisions reacts to at most one zone per contact, and Draw sends the skin matrices
 * and camera matrices to every mesh effect.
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
    class Ostrich : LandObjects
    {
        #region Declarations
        //Hitboxs
        private BoundingBox jumpHitbox, rearHitbox, underHitbox;
        /// <summary>
        /// Skin matrices refreshed from the animation player on every draw.
        /// </summary>
        private Matrix[] bones;

        #endregion
        #region Overrides
        public override void LoadContent(ContentManager content)
        {
            Radius = 4;
            Frequency = 100;
            // This 1.3 is the value base.LoadContent sees; the line after that call replaces it
            // with 0.75.
            scale = 1.3F;
            model = content.Load<Model>("Animals/Ostrich_mesh");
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
            // Rotation and the 0.75 scale are assigned after base.LoadContent, so they override
            // anything the base call set. The ostrich ends up turned -90 degrees about Y.
            rotation = new Vector3(0, -90, 0);
            scale = 0.75f;
        }

        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            base.Collisions(player, gameTime, power);
            // A zone that has already fired sets CollideOnce, which stops repeat reactions to the
            // same contact here.
            if (CollideOnce == true)
                return;

            //If player hits Jump Hitbox
            if (player.BoundingSphere.Intersects(jumpHitbox))
            {
                // Landing on the back gives the strongest bounce, 1.1.
                player.BouncePlayer(gameTime, 1.1f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Ostrich - Bounce x" + player.AnimalHitsInARow, ""); 
            }
            //If player hits Rear Hitbox
            else if (player.BoundingSphere.Intersects(rearHitbox))
            {
                player.BounceBack(gameTime); 
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Ostrich - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Under Hitbox
            else if (player.BoundingSphere.Intersects(underHitbox))
            {
                // Hitting from below calls the under bounce at 0.9 and, unlike the other two
                // zones, shows no message.
                player.UnderBouncePlayer(gameTime, 0.9f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // At an animSpeed of 1 the animation advances by the real frame time; larger values
            // speed it up in proportion.
            long ticks = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);
            TimeSpan elapsedTime = new TimeSpan(ticks);            

            // The world matrix applies rotation, then scale, then translation. Both the zone boxes
            // and the animation use it, so it is rebuilt before them.
            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);

            jumpHitbox = recalculateBoundingBox(new Vector3(0.9756179f, 3.689997f, 1.4186698f), new Vector3(-1.055129f, 3.7708595f, -1.7971072f));
            rearHitbox = recalculateBoundingBox(new Vector3(0.861341f, 2.2699983f, 1.3134148f), new Vector3(-0.97745156f, 3.6311076f, -1.8307848f));
            underHitbox = recalculateBoundingBox(new Vector3(0.622504f, 1.9699986f, 1.6768982f), new Vector3(-0.56758666f, 2.1035302f, -1.8864303f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(3.6388123f, 0.10999997f, 2.6291568f), new Vector3(-3.255292f, 4.903868f, -2.5486336f));

            //Update animation
            animation.Update(elapsedTime, true, worldMatrix);
            // Needs a clip named "Idle" in the model, or this lookup fails when a clip ends.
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
            // Placement comes only through these matrices, because no World parameter is set on
            // the effects below.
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
