/*
 * Drives a giraffe obstacle whose hit areas combine fixed boxes with spheres that follow its
 * animated bones. LoadContent loads the skinned model and a list of local collision spheres. Draw
 * renders the mesh, then moves those spheres into world space using the current bone transforms.
 * Collisions re-arms CollideOnce when the player is clear of the large box or on the ground, then
 * handles the first hit in priority order: neck against stop spheres, body against all spheres,
 * jump box, down box. Because the spheres are refreshed in Draw, Collisions sees their positions
 * from the latest Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Kensei.Dev;


namespace AC
{
    class Giraffe : LandObjects
    {
        /// <summary>
        /// Local-space spheres from content, each tied to a bone by name; boundingSpheres holds all
        /// of them in world space, boundingSpheresStop only the first Length minus 2.
        /// </summary>
        SkinnedModel.SkinnedSphere[] skinnedSpheres;
        BoundingSphere[] boundingSpheres;
        BoundingSphere[] boundingSpheresStop;
        BoundingBox jumpBox;
        BoundingBox downBox;
        /// <summary>
        /// Large box around the giraffe; leaving it re-arms collisions.
        /// </summary>
        BoundingBox collisionBox;
        Matrix[] bones;
        public override void LoadContent(ContentManager content)
        {
            Frequency = 450;
            Radius = 12;
            model = content.Load<Model>("Animals/Giraff");
            skinningData = model.Tag as SkinnedModel.SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");

            animation = new SkinnedModel.AnimationPlayer(skinningData);

            String clip = "";
            foreach (KeyValuePair<String, SkinnedModel.AnimationClip> pair
             in skinningData.AnimationClips)
            {
                clip = pair.Key;
                break;
            }
            SkinnedModel.AnimationClip run = skinningData.AnimationClips[clip];

            // At least two spheres must be loaded, since the stop array is sized Length minus 2;
            // with 5 spheres it holds 3.
            skinnedSpheres = content.Load<SkinnedModel.SkinnedSphere[]>("Animals/CollisionSpheres");
            boundingSpheres = new BoundingSphere[skinnedSpheres.Length];
            boundingSpheresStop = new BoundingSphere[skinnedSpheres.Length-2];

            animation.StartClip(run, true);

            animSpeed = 1.0f;

            base.LoadContent(content);
        }

        public override void Update(GameTime gameTime)
        {
            {
                TimeSpan elapsedTime = new TimeSpan((long)(this.animSpeed*gameTime.ElapsedGameTime.Ticks));

                // Same degree-based rotation as the elephant, with a fixed scale of 1.
                worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(this.Rotation.Y),
                                                                MathHelper.ToRadians(this.Rotation.X),
                                                                MathHelper.ToRadians(this.Rotation.Z)) *
                              Matrix.CreateScale(1) *
                              Matrix.CreateTranslation(this.Position);

                // Boxes are rebuilt each frame from fixed corners; collisionBox decides when the
                // CollideOnce latch is cleared.
                jumpBox = this.recalculateBoundingBox(new Vector3(-1.2561487f, 6.460053f, -3.0706127f), new Vector3(1.3879704f, 7.523163f, 0.5555327f));
                downBox = this.recalculateBoundingBox(new Vector3(-1.3061486f, 4.710013f, -3.3306124f), new Vector3(1.3379705f, 6.4131374f, 1.8355315f));
                collisionBox = this.recalculateBoundingBox(new Vector3(-1.8126941f, 0.000000f, -4.525461f), new Vector3(2.1147027f, 14.992203f, 8.124573f));
                NoSpawnHere = recalculateBoundingBox(new Vector3(-2.3452005f, 0.000000f, 9.35425f), new Vector3(2.084262f, 6.967254f, -5.3002186f));

                animation.Update(elapsedTime, true, worldMatrix);
                base.Update(gameTime);
            }
        }

        /// <summary>
        /// Each branch returns after its hit, so one call handles at most one contact.
        /// </summary>
        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            {
                // The latch clears whenever the player is outside collisionBox or touching the
                // ground, which allows another bounce on the next contact.
                if (!player.BoundingSphere.Intersects(collisionBox))
                    CollideOnce = false;
                if (player.CollideWithGround)
                    CollideOnce = false;
                if (CollideOnce == true)
                {
                    return;
                }

                // Stop spheres come first and are tested with the neck sphere, pushing the player
                // back.
                foreach (BoundingSphere bounding in boundingSpheresStop)
                {
                    if (player.NeckSphere.Intersects(bounding))
                    {
                        player.BounceBack(gameTime);
                        CollideOnce = true;
                        Cue hit = Main.SoundBank.GetCue("AnimalHit");
                        hit.Play();
                        Main.DisplayMessage.ShowMessage("Giraffe - Bounce x" + player.AnimalHitsInARow,"");
                        return;
                        
                    }
                }

                // boundingSpheres covers the same bones as the stop spheres, but at z offset 0
                // instead of 1.0, and gives a 1.1 bounce.
                foreach (BoundingSphere bounding in boundingSpheres)
                {
                    if (player.BoundingSphere.Intersects(bounding))
                    {
                        player.BouncePlayer(gameTime,1.1f);
                        CollideOnce = true;
                        Cue hit = Main.SoundBank.GetCue("AnimalHit");
                        hit.Play();
                        Main.DisplayMessage.ShowMessage("Giraffe - Bounce x" + player.AnimalHitsInARow, "");
                        return;
                        
                    }
                }


                if (player.BoundingSphere.Intersects(jumpBox))
                {
                    player.BouncePlayer(gameTime, 1.1f);
                    CollideOnce = true;
                    Cue hit = Main.SoundBank.GetCue("AnimalHit");
                    hit.Play();
                    Main.DisplayMessage.ShowMessage("Giraffe - Bounce x" + player.AnimalHitsInARow, "");
                    return;
                    
                }

                // The down box gives an under-bounce with factor 0.8 and shows no message.
                if (player.BoundingSphere.Intersects(downBox))
                {
                    player.UnderBouncePlayer(gameTime, 0.8f);
                    CollideOnce = true;
                    Cue hit = Main.SoundBank.GetCue("AnimalHit");
                    hit.Play();
                    return;
                    
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            {
                if (isVisible == false)
                    return;
                Draw(gameTime, Main.Camera);
                // Spheres move after the mesh is drawn; before the first Draw both arrays hold
                // default spheres at the origin with radius zero.
                UpdateBoundingSpheres(this.boundingSpheres, 0f);
                UpdateStopBoundingSpheres(this.boundingSpheresStop, 1.0f);
                base.Draw(gameTime, spriteBatch);
            }
        }

        // Helper for updating the list of world-space bounding spheres
        // by applying skinning to the local-space mesh spheres.
        void UpdateBoundingSpheres(BoundingSphere[] bounding,float offset)
        {
            // Uses world bone transforms, not skin transforms. Each local centre is (Offset, 0,
            // offset), so Offset 0.4 with offset 1.0 gives (0.4, 0, 1.0), which is then carried by
            // its bone's matrix. BoneName must be a key in BoneIndices.
            Matrix[] bones = animation.GetWorldTransforms();

            for (int i = 0; i < this.skinnedSpheres.Length; i++)
            {
                // Look up the absolute bone transform for this collision sphere.
                SkinnedModel.SkinnedSphere sphere = this.skinnedSpheres[i];

                Vector3 offsetSphere = new Vector3(sphere.Offset, 0, offset);
                BoundingSphere offsetBSphere = new BoundingSphere(offsetSphere, sphere.Radius);
                int boneIndex = skinningData.BoneIndices[sphere.BoneName];
                bounding[i] = offsetBSphere.Transform(bones[boneIndex]);
            }
        }

        // Helper for updating the list of world-space bounding spheres
        // by applying skinning to the local-space mesh spheres.
        void UpdateStopBoundingSpheres(BoundingSphere[] bounding, float offset)
        {
            Matrix[] bones = animation.GetWorldTransforms();

            // Stops two short of the full list, matching the size of boundingSpheresStop.
            for (int i = 0; i < this.skinnedSpheres.Length-2; i++)
            {
                // Look up the absolute bone transform for this collision sphere.
                SkinnedModel.SkinnedSphere sphere = this.skinnedSpheres[i];

                Vector3 offsetSphere = new Vector3(sphere.Offset, 0, offset);
                BoundingSphere offsetBSphere = new BoundingSphere(offsetSphere, sphere.Radius);
                int boneIndex = skinningData.BoneIndices[sphere.BoneName];
                bounding[i] = offsetBSphere.Transform(bones[boneIndex]);
            }
        }

        // Helper draws the collision sphere wireframe for debugging.
        void DrawBoundingSpheres(Matrix view, Matrix projection, BoundingSphere[] spheres, Color color)
        {
            // We have to set these render states to draw wireframe geometry.
            Main.Graphics.GraphicsDevice.RenderState.FillMode = FillMode.WireFrame;
            {
                foreach (BoundingSphere sphere in spheres)
                {
                    Matrix boxRotation = Matrix.CreateScale(sphere.Radius) *
                                         Matrix.CreateTranslation(sphere.Center);
                    Shape.Sphere(sphere.Center, sphere.Radius, color, false);

                }
            }
            // Fill mode goes back to solid so later drawing is not left in wireframe.
            Main.Graphics.GraphicsDevice.RenderState.FillMode = FillMode.Solid;
        }


        /// <summary>
        /// Same skinned rendering as the elephant: each effect needs Bones, View and Projection
        /// parameters, and bones is fetched again on every call.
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
    }
}
