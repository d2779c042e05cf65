/*
 * Implements a snake obstacle on top of LandObjects. LoadContent loads a skinned model and starts
 * its first animation clip. Each Update pins the snake to height 0.4, rebuilds worldMatrix from
 * rotation, scale and position, and then recomputes the hitbox and NoSpawnHere box from that
 * matrix. A hit bounces the player, plays the "Bounce" clip and a hiss, shows a message and
 * unlocks award 4. CollideOnce keeps this to one hit per pass. When a clip ends, the snake returns
 * to a looping "Idle".
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using LGSE.Helpers;

namespace AC
{
    class Snake : LandObjects
    {
        BoundingBox hitbox;
        Matrix[] bones;

        public override void LoadContent(ContentManager content)
        {
            // The radius of 3 sizes the PerimeterSphere built in LandObjects.Update. Leaving that
            // sphere re-arms the hit.
            Frequency = 390;

            Radius = 3;

            model = content.Load<Model>("Animals/Snake");
            skinningData = model.Tag as SkinningData;

            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);

            // Takes whichever clip the dictionary enumerates first. If there are no clips, name
            // stays empty and the lookup below fails.
            String name = "";
            foreach (KeyValuePair<string, AnimationClip> pair in skinningData.AnimationClips)
            {
                name = pair.Key;
                break;
            }

            AnimationClip clip = skinningData.AnimationClips[name];
            animation.StartClip(clip, true);
            animSpeed = 1;
            // These values are in degrees. Update converts them with MathHelper.ToRadians.
            rotation.Y = 220;
            scale = 0.2f;

            base.LoadContent(content);
        }

        public override void Collisions(Player player, GameTime gameTime, float power)
        {
             // The base call runs first so that CollideOnce can be cleared before it is tested.
             base.Collisions(player, gameTime, power);

            if (CollideOnce)
                return;

            if (player.BoundingSphere.Intersects(hitbox))
            {
                ChangeAnimation("Bounce");
                // CollideOnce is set right after the bounce. Every later frame spent inside the
                // hitbox then returns early until the flag is cleared.
                player.BouncePlayer(gameTime, 1.5f);
                CollideOnce = true;

                Cue cue = Main.SoundBank.GetCue("SnakeHiss");
                cue.Play();

                Main.DisplayMessage.ShowMessage("Snake - Bounce x" + player.AnimalHitsInARow, "");

                // Award 4 is the one DPad uses to unlock the Spinning animation on D-pad Down.
                if (!Main.Awards.IsAwardUnlocked(Main.Awards.Awards[4], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                {
                    Main.Awards.UnlockAward(Main.Awards.Awards[4], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag);
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Scales elapsed ticks by animSpeed. At 1, a frame of 166,667 ticks (about 16.7 ms)
            // advances the animation by the same amount.
            long time = (long)(animSpeed * gameTime.ElapsedGameTime.Ticks);

            TimeSpan ts = new TimeSpan(time);

            // The height is forced to 0.4 each frame, so any other Y value set elsewhere is
            // overwritten.
            Position = new Vector3(Position.X, 0.4f, Position.Z);

            // Set world matrix
            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y),
                                                MathHelper.ToRadians(Rotation.X),
                                                MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);

            // The corner points are in model space and depend on worldMatrix, so these boxes are
            // built once it has been rebuilt for this frame.
            hitbox = recalculateBoundingBox(new Vector3(-1.9206562f, 0, 3.0039482f), new Vector3(6.8763046f, 6.6336746f, -6.930485f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(12.447099f, -0.13000093f, 5.8921413f), new Vector3(-10.678846f, 9.235889f, -7.5818615f));

            // worldMatrix is passed in here. The draw code sets only Bones, View and Projection,
            // and no World parameter.
            animation.Update(ts, true, worldMatrix);

            // Once a non-looping clip such as Bounce finishes, the snake switches back to a
            // looping Idle.
            if (animation.hasAnimationEnded)
            {
                AnimationClip clip = skinningData.AnimationClips["Idle"];
                animation.StartClip(clip, true);
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Hidden snakes skip both the model draw and the base draw.
            if (!isVisible)
                return;

            Draw(gameTime, Main.Camera);
            base.Draw(gameTime, spriteBatch);
        }

        /// <summary>
        /// Pulls the current skin transforms and applies them to every effect of every mesh,
        /// together with the camera's view and projection, before drawing each mesh.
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

                mesh.Draw();
            }
        }

    }
}
