/*
 * Defines a skinned, animated tortoise among the land objects that bounces the player once on
 * contact. LoadContent loads the model, requires its skinning data and starts looping its first
 * clip. Update advances the animation with a world matrix built from Rotation, Scale and Position
 * and rebuilds the hit box and the no-spawn box. Collisions tests the player's sphere against that
 * hit box, and Draw passes the skin transforms and camera matrices to every effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using SkinnedModel;


namespace AC
{
    class Tortoise : LandObjects
    {
        /// <summary>
        /// Rebuilt in every Update and read by Collisions, so a hit test uses the box from the
        /// latest Update.
        /// </summary>
        BoundingBox hitbox;
        Matrix[] bones;

        public override void LoadContent(ContentManager content)
        {
            Frequency = 220;
            Radius = 3;

            Scale = 1.2f;

            // Load model and animtion
            model = content.Load<Model>("Animals/Tortoise");

            // Look up our custom skinning information.
            skinningData = model.Tag as SkinningData;


            // The animation player needs the skinning data, so a model without it fails here at
            // load time.
            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            // Create an animation player, and start decoding an animation clip.
            animation = new AnimationPlayer(skinningData);

            string animationName = "";
            // Find the *FIRST* animation
            foreach (var pair in skinningData.AnimationClips)
            {
                animationName = pair.Key;
                break;
            }


            AnimationClip clip = skinningData.AnimationClips[animationName];

            animation.StartClip(clip, true);
            animSpeed = 1.0F;

            base.LoadContent(content);
        }

        public override void Update(GameTime gameTime)
        {
            // animSpeed scales elapsed time: at 1.0 a 16 ms frame advances the clip by 16 ms, and
            // at 0.5 it would advance 8 ms.
            long timeElapsed = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);

            TimeSpan time = new TimeSpan(timeElapsed);

            // Height is pinned to 0.2 on every frame, whatever Y Position held.
            Position = new Vector3(Position.X, 0.2f, Position.Z);

            // Rotation holds degrees, converted to radians here; the matrix rotates first, then
            // scales, then moves to Position.
            worldMatrix = Matrix.CreateFromYawPitchRoll
                (MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) *
                Matrix.CreateScale(Scale) *
                Matrix.CreateTranslation(Position);

            // Both boxes are rebuilt on every frame from fixed corner pairs through
            // recalculateBoundingBox.
            hitbox = recalculateBoundingBox(new Vector3(-0.7363782F, 0.13999999F, 1.3719752F), new Vector3(0.8527732F, 1.5595374F, -1.3792393F));
            NoSpawnHere = recalculateBoundingBox(new Vector3(-1.7831423F, -4.7683716E-07F, 3.5293753F), new Vector3(2.0506818F, 4.9211636F, -3.425218F));

            animation.Update(time, true, worldMatrix);

            // Once the current clip ends, playback switches to a looping clip named "Idle", which
            // the model must contain.
            if (animation.hasAnimationEnded)
            {
                AnimationClip animationIdle = skinningData.AnimationClips["Idle"];
                animation.StartClip(animationIdle, true);
            }

            base.Update(gameTime);
        }

        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            // The base check runs first, and CollideOnce then limits this tortoise to a single
            // bounce.
            base.Collisions(player, gameTime, power);
            if (CollideOnce) return;
            
            // On the first hit only, the sound plays, the player bounces with factor 1.2,
            // CollideOnce is set so later frames return early, and a message shows
            // AnimalHitsInARow.
            if (player.BoundingSphere.Intersects(hitbox))
            {
                Cue cue = Main.SoundBank.GetCue("AnimalHit");
                cue.Play();
                
                player.BouncePlayer(gameTime, 1.2f);

                CollideOnce = true;
                Main.DisplayMessage.ShowMessage("Tortoise - Bounce x" + player.AnimalHitsInARow, "");
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVisible) return;

            Draw(gameTime, Main.Camera);

            base.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// No World parameter is set. The world matrix reaches the mesh only through the skin
        /// transforms, which come from the latest animation.Update call made with worldMatrix.
        /// </summary>
        public void Draw(GameTime gameTime, FirstPersonCamera camera)
        {
            bones = animation.GetSkinTransforms();

            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(camera.ProjectionMatrix);
                }

                // Draw the mesh
                mesh.Draw();
            }
        }
    }
}
