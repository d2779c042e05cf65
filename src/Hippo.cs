/*
 * Puts an animated hippo into the world as a land object with three bounce zones. LoadContent
 * loads the skinned model and starts its first animation clip looping. Each Update rebuilds the
 * world matrix, recomputes the hitboxes and the no-spawn box from fixed corner pairs, and advances
 * the animation. Collisions tests the player's bounding sphere against the zones in a fixed order
 * and reacts to at most one of them per call. Draw passes the animation's skin matrices and the
 * camera to the mesh effects, so LoadContent must run before Update or Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;

namespace AC
{
    class Hippo : LandObjects
    {
        #region Declarations

        //Hitboxs
        private BoundingBox hitbox, assBox, headBox;
        /// <summary>
        /// Skin matrices taken from the animation player on each draw, one per skeleton bone.
        /// </summary>
        private Matrix[] bones;

        #endregion

        #region Overrides

        public override void LoadContent(ContentManager content)
        {
            Frequency = 170; 
            Radius = 6; 
            model = content.Load<Model>("Animals/Hippo");
            skinningData = model.Tag as SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);
            String baseName = "";
            // Takes whichever key the clip dictionary yields first, logs it and stops. If the
            // dictionary is empty, baseName stays empty and the lookup below uses that empty key.
            foreach (var pair in skinningData.AnimationClips)             
            {
                Console.WriteLine("Key = {0}, Value = {1}", pair.Key, pair.Value);
                baseName = pair.Key;
                break;
            }
            AnimationClip clip = skinningData.AnimationClips[baseName];
            animation.StartClip(clip, true);
            animSpeed = 1;
            // The base call comes after this class's own settings, so it sees the frequency,
            // radius, model and animation set above.
            base.LoadContent(content);
        }
        public override void Update(GameTime gameTime)
        {
            // Scales the frame time by animSpeed. At 1 the clip runs in real time; at 0.5 a 16 ms
            // frame advances it by 8 ms.
            long ticks = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);
            TimeSpan elapsedTime = new TimeSpan(ticks);         

            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);

            // These boxes are recomputed every frame, right after worldMatrix is rebuilt, from
            // fixed corner pairs.
            hitbox = recalculateBoundingBox(new Vector3(2.3299017f, 1.9699986f, 2.8591802f), new Vector3(-1.7730827f, 4.4290075f, -1.3932899f));
            assBox = recalculateBoundingBox(new Vector3(-1.9037681f, -0.06000047f, 4.0344825f), new Vector3(2.2134242f, 4.136871f, 2.9413855f));
            headBox = recalculateBoundingBox(new Vector3(2.0014765f, 1.7499988f, -1.3849888f), new Vector3(-1.0583751f, 3.9844732f, -4.618176f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(-2.9240515f, -0.53999984f, 7.2687235f), new Vector3(2.9190748f, 5.4427214f, -6.3124228f));

            //Update animation
            animation.Update(elapsedTime, true, worldMatrix);
            // When a clip ends, the Idle clip starts looping, so the model must contain a clip
            // named exactly "Idle".
            if (animation.hasAnimationEnded == true)
            {
                AnimationClip clip = skinningData.AnimationClips["Idle"];
                animation.StartClip(clip, true);
            }
            base.Update(gameTime);
        }
        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            base.Collisions(player, gameTime, power);
            // Once any zone has fired, CollideOnce makes later calls return here, so one contact
            // gives one bounce, one sound and one message.
            if (CollideOnce == true)
                return;

            //If player hits hitbox
            if (player.BoundingSphere.Intersects(hitbox))                             
            {
                player.BouncePlayer(gameTime, 1f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Hippo - Bounce x" + player.AnimalHitsInARow, "");
            }
            //If player hits Ass Hitbox
            else if (player.BoundingSphere.Intersects(assBox))                
            {                
                player.BounceBack(gameTime);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Hippo - Bounce x" + player.AnimalHitsInARow, ""); 
            }
            //If player hits Open Mouth Hitbox
            else if (player.BoundingSphere.Intersects(headBox))                
            {
                // The mouth gives a stronger bounce than the top hitbox: 1.1 against 1.
                player.BouncePlayer(gameTime, 1.1f);
                CollideOnce = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Hippo - Bounce x" + player.AnimalHitsInARow, "");
            }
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
            // No World parameter is set below. Placement reaches the vertices only through these
            // matrices, which the animation player built from worldMatrix in Update.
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
    
        #endregion
    }
}
