/*
 * Drives an elephant obstacle that plays a skinned animation, tests the player against several hit
 * boxes, and stages a hyena overlay after a rear hit. Update rebuilds the world matrix, the five
 * hit boxes and NoSpawnHere, advances the animation, and steps a chain of four FadeTimers once
 * hitBum is set. Collisions handles the first box the player touches and latches CollideOnce. A
 * rear hit also freezes the player under inBum until bumTime completes, then launches them
 * forward. Draw renders the skinned mesh and, once the timer chain has started, slides the hyena
 * sprite up and down and plays its laugh once; Reset returns flags and timers to their start.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using LGSE.Helpers;

namespace AC
{
    class Elephant : LandObjects
    {
        /// <summary>
        /// Rear hit box; touching it with the player's neck sphere sets hitBum through
        /// isCollidingWithBum.
        /// </summary>
        BoundingBox assBox;
        BoundingBox jumpBox;
        BoundingBox headBox;
        BoundingBox underBox;
        /// <summary>
        /// Box that makes the player bounce back rather than up.
        /// </summary>
        BoundingBox stopBox;
        Texture2D hyena;
        /// <summary>
        /// Timer chain for the hyena overlay: timeSinceHitBum is the delay after the rear hit,
        /// popupTime the rise, waitWhilstLaughing the hold and popdownTime the fall; each advances
        /// only when the one before it equals exactly 1.
        /// </summary>
        FadeTimer timeSinceHitBum;
        FadeTimer popupTime;
        FadeTimer waitWhilstLaughing;
        FadeTimer popdownTime;
        /// <summary>
        /// hitBum starts the hyena chain, inBum keeps the player frozen during the rear-hit
        /// sequence, and laughed limits the laugh cue to one play until Reset.
        /// </summary>
        bool hitBum;
        bool inBum;
        bool laughed;

        public override void LoadContent(ContentManager content)
        {
            {
                Frequency = 150;
                Radius = 14;
                scale = 1.2f;
                model = content.Load<Model>("Animals/Elephant_Mesh");
                // The model must carry SkinningData in its Tag, otherwise loading stops with the
                // exception below.
                skinningData = model.Tag as SkinnedModel.SkinningData;
                if (skinningData == null)
                    throw new InvalidOperationException
                        ("This model does not contain a SkinningData tag.");

                animation = new SkinnedModel.AnimationPlayer(skinningData);

                String clip = "";
                // Takes whichever clip the enumeration yields first and plays it looping; later
                // state changes switch to Idle by name.
                foreach (KeyValuePair<String, SkinnedModel.AnimationClip> pair
                 in skinningData.AnimationClips)
                {
                    clip = pair.Key;
                    break;
                }
                SkinnedModel.AnimationClip run = skinningData.AnimationClips[clip];

                animation.StartClip(run, true);

                animSpeed = 1.0f;

                base.LoadContent(content);
                hyena = content.Load<Texture2D>("Animals/Hyena");
                // These four timers exist only after LoadContent, so Reset, Update and Draw must
                // not run before it; bumTime is created with its field instead.
                timeSinceHitBum = new FadeTimer();
                popupTime = new FadeTimer();
                popdownTime = new FadeTimer();
                waitWhilstLaughing = new FadeTimer();
            }
        }

        /// <summary>
        /// Restarts the looping Idle clip and clears every flag and timer so the rear-hit sequence
        /// and hyena laugh can play again. CollideOnce is not touched here.
        /// </summary>
        public void Reset()
        {
            SkinnedModel.AnimationClip run = skinningData.AnimationClips["Idle"];
            animation.StartClip(run, true);
            hitBum = false;
            laughed = false;
            timeSinceHitBum.TransitionPosition = 0;
            popupTime.TransitionPosition = 0;
            waitWhilstLaughing.TransitionPosition = 0;
            popdownTime.TransitionPosition = 0;
            inBum = false;
            bumTime.TransitionPosition = 0;
        }

        public override void Update(GameTime gameTime)
        {
            {
                // Scales elapsed ticks by animSpeed: at 1.0 a 16 ms frame advances the animation
                // 16 ms, at 0.5 it would advance 8 ms.
                TimeSpan elapsedTime = new TimeSpan((long)(this.animSpeed * gameTime.ElapsedGameTime.Ticks));

                // Rotation is held in degrees, with Y as yaw, X as pitch and Z as roll; the matrix
                // rotates, then scales, then translates.
                worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(this.Rotation.Y),
                                                                MathHelper.ToRadians(this.Rotation.X),
                                                                MathHelper.ToRadians(this.Rotation.Z)) *
                              Matrix.CreateScale(this.Scale) *
                              Matrix.CreateTranslation(this.Position);

                // Each box is rebuilt every frame from two fixed corner points through
                // recalculateBoundingBox; Collisions reads these fields, so it sees the values
                // from the latest Update.
                assBox = recalculateBoundingBox(new Vector3(-1.0289645f, 2.2899983f, 4.1624236f), new Vector3(1.0442009f, 4.122994f, 3.1846883f));
                jumpBox = recalculateBoundingBox(new Vector3(1.944987f, 3.7299972f, 4.039477f), new Vector3(-1.6710589f, 5.1991577f, 0.2798861f));
                headBox = recalculateBoundingBox(new Vector3(1.4207346f, 3.1899974f, 0.05393885f), new Vector3(-1.1602128f, 5.7215924f, -2.3041854f));
                underBox = recalculateBoundingBox(new Vector3(-1.6164703f, 2.1999984f, 3.2327073f), new Vector3(1.4763598f, 2.6312375f, -0.23965915f));
                stopBox = recalculateBoundingBox(new Vector3(-1.2807542f, 1.6299992f, 3.8394797f), new Vector3(0.95030856f, 2.7621982f, 3.1745322f));
                NoSpawnHere = recalculateBoundingBox(new Vector3(-2.061472f, -0.31999993f, 6.344555f), new Vector3(2.0543575f, 5.834423f, -4.3938913f));

                // worldMatrix is handed to the animation player here; the skinned Draw below sets
                // no World parameter of its own.
                animation.Update(elapsedTime, true, worldMatrix);

                // When the current clip reports it has ended, fall back to the looping Idle clip,
                // which must exist under that name.
                if (animation.hasAnimationEnded)
                {
                    SkinnedModel.AnimationClip run = skinningData.AnimationClips["Idle"];
                    animation.StartClip(run, true);
                }

                // The stages advance with spans of 1.5 s, 0.5 s, 1.5 s and 0.5 s. Nothing here
                // rewinds them, so once finished they stay at 1 until Reset.
                if (hitBum)
                {
                    timeSinceHitBum.UpdateTransition(gameTime, TimeSpan.FromSeconds(1500.0/1000.0), 1);
                }

                if (timeSinceHitBum.TransitionPosition == 1)
                {
                    popupTime.UpdateTransition(gameTime, TimeSpan.FromSeconds(500.0 / 1000.0), 1);
                }

                if (popupTime.TransitionPosition == 1)
                {
                    waitWhilstLaughing.UpdateTransition(gameTime, TimeSpan.FromSeconds(1500.0 / 1000.0), 1);
                }

                if (waitWhilstLaughing.TransitionPosition == 1)
                {
                    popdownTime.UpdateTransition(gameTime, TimeSpan.FromSeconds(500.0 / 1000.0), 1);
                }
                base.Update(gameTime);
            }
        }

        /// <summary>
        /// Runs base handling, then the rear-hit hold, then tests in a fixed priority: rear box
        /// with the neck sphere, jump, head, stop, under. Each branch returns, so one call handles
        /// at most one contact, and a set CollideOnce blocks new ones.
        /// </summary>
        public override void Collisions(Player player, GameTime gameTime, float power)
        {
            base.Collisions(player, gameTime,power);
            {

                // This hold sits before the CollideOnce check, so it keeps running after the latch
                // is set. Each call advances bumTime over a 1 s span and pins the player's
                // velocity to zero.
                if (inBum)
                {
                    bumTime.UpdateTransition(gameTime, TimeSpan.FromSeconds(1.0), 1);
                    player.Velocity = new Vector3(0);

                    // When the hold completes, the canned animation is released and the player is
                    // pushed along +Z at 6 units.
                    if (bumTime.TransitionPosition == 1)
                    {
                        player.CannedAnimation = false;
                        player.Velocity = new Vector3(0, 0, 6.0f);
                        inBum = false;
                        Cue push = Main.SoundBank.GetCue("Fart");
                        push.Play();
                    }
                }

                if (CollideOnce == true)
                {
                    return;
                }

                // The rear test uses the neck sphere rather than the body sphere and, inside
                // isCollidingWithBum, also sets hitBum, which starts the hyena overlay.
                if (this.isCollidingWithBum(player.NeckSphere))
                {
                    player.Velocity = new Vector3(0f, 0f, 0f);
                    player.AnimationType = AnimationType.Kick;
                    player.CannedAnimation = true;
                    this.ChangeAnimation("BumShot");
                    CollideOnce = true;
                    inBum = true;
                    Cue hit = Main.SoundBank.GetCue("elephant");
                    hit.Play();
                    // On the first turn a rear hit unlocks the first award for the controlling
                    // player's gamertag, skipping it if already unlocked; ControllingPlayer must
                    // have a value.
                    if (Main.TurnNumber == 1)
                    {
                        if (!Main.Awards.IsAwardUnlocked(Main.Awards.Awards[0], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                        {
                            Main.Awards.UnlockAward(Main.Awards.Awards[0], Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag);
                        }
                    }
                    return;
                }

                if (player.BoundingSphere.Intersects(this.jumpBox))
                {
                    // The jump box bounces with factor 1; the head box below uses 1.1, the stop
                    // box uses BounceBack, and the under box calls UnderBouncePlayer with 0.7 and
                    // shows no message.
                    player.BouncePlayer(gameTime, 1f);
                    CollideOnce = true;
                    Cue hit = Main.SoundBank.GetCue("AnimalHit");
                    hit.Play();
                    Main.DisplayMessage.ShowMessage("Elephant - Bounce x" + player.AnimalHitsInARow, "");
                    return;
                }

                if (player.BoundingSphere.Intersects(this.headBox))
                {
                    player.BouncePlayer(gameTime, 1.1f);
                    CollideOnce = true;
                    Cue hit = Main.SoundBank.GetCue("AnimalHit");
                    hit.Play();
                    Main.DisplayMessage.ShowMessage("Elephant - Bounce x" + player.AnimalHitsInARow, "");
                    return;
                }

                if (player.BoundingSphere.Intersects(this.stopBox))
                {
                    player.BounceBack(gameTime);
                    CollideOnce = true;
                    Cue hit = Main.SoundBank.GetCue("AnimalHit");
                    hit.Play();
                    Main.DisplayMessage.ShowMessage("Elephant - Bounce x" + player.AnimalHitsInARow, "");
                    return;
                }

                if (player.BoundingSphere.Intersects(this.underBox))
                {
                    player.UnderBouncePlayer(gameTime, 0.7f);
                    Cue hit = Main.SoundBank.GetCue("AnimalHit");
                    hit.Play();
                    CollideOnce = true;
                    return;
                }

            }
        }

        /// <summary>
        /// Tests the rear box and, as a side effect, sets hitBum on a hit; only Reset clears that
        /// flag.
        /// </summary>
        public bool isCollidingWithBum(BoundingSphere sphere)
        {
            {
                if (sphere.Intersects(this.assBox) == true)
                {
                    hitBum = true;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tests the jump box without changing any state.
        /// </summary>
        public bool isCollidingWithJump(BoundingSphere sphere)
        {
            {
                if (sphere.Intersects(this.jumpBox) == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Draws the skinned model, then, once the first overlay timer has completed, the hyena
        /// sprite in screen space.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            {
                if (isVisible == false)
                    return;
                Draw(gameTime, Main.Camera);
                if (timeSinceHitBum.TransitionPosition == 1f)
                {
                    float yPosition;
                    // Before the fall starts the sprite rises from y 720 to 580, so popupTime 0.5
                    // gives the SmoothStep midpoint 650; once popdownTime moves, y runs from 600
                    // to 720.
                    if (popdownTime.TransitionPosition == 0)
                    {
                        yPosition = MathHelper.SmoothStep(720, 580, popupTime.TransitionPosition);
                    }
                    else
                    {
                        yPosition = MathHelper.SmoothStep(600, 720, popdownTime.TransitionPosition);
                    }

                    // The laugh plays once, when the rise ends; Reset allows the next one.
                    if (popupTime.TransitionPosition == 1 && !laughed)
                    {
                        Cue laugh = Main.SoundBank.GetCue("HyenasLaugh");
                        laugh.Play();
                        laughed = true;
                    }

                    // With an identity world matrix its inverse is also identity, so the
                    // elephant's position is projected straight to screen coordinates.
                    Vector3 screenPosition = Project(position, Main.Graphics.GraphicsDevice.Viewport, Main.Camera, Matrix.Identity);
                    spriteBatch.Begin();
                    // X sits 700 pixels left of the projected point, a term from GameHelper.Random
                    // jiggles y each frame, and the sprite is drawn at scale 0.3.
                    spriteBatch.Draw(hyena, new Vector2(screenPosition.X - 700f, yPosition + GameHelper.Random.Next(2)), new Rectangle(0, 0, hyena.Width, hyena.Height), Color.White, 0.0f, new Vector2(), 0.3f, SpriteEffects.None, 0.0f);
                    spriteBatch.End();
                    // Called after SpriteBatch.End so the 3D drawing that follows gets its device
                    // state back through GameHelper.
                    GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);
                }
                
                base.Draw(gameTime, spriteBatch);
            }
}

        // Helper for drawing the SkinnedModel model
        public void DrawModel(Model model)
        {
            // Look up the bone transform matrices.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            // Draws with BasicEffect and absolute bone transforms; this world matrix applies scale
            // before the bone transform and rotation, unlike worldMatrix in Update. Each mesh
            // effect must be a BasicEffect for the loop's cast.
            model.CopyAbsoluteBoneTransformsTo(transforms);

            // Draw the model.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.World = Matrix.CreateScale(this.Scale) *
                                   transforms[mesh.ParentBone.Index] *
                                   Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(this.Rotation.Y), MathHelper.ToRadians(this.Rotation.X), MathHelper.ToRadians(this.Rotation.Z)) *
                                   Matrix.CreateTranslation(this.Position);
                }
                mesh.Draw();
            }
        }


        Matrix[] bones;
        /// <summary>
        /// Created with the object, unlike the other timers, and advanced by Collisions while inBum
        /// is set.
        /// </summary>
        FadeTimer bumTime = new FadeTimer();

        /// <summary>
        /// Renders the skinned mesh with this frame's skin transforms; each effect must expose
        /// Bones, View and Projection parameters.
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
        /// <summary>
        /// Transforms the point by the inverse of world, then projects it with that same world plus
        /// the camera's projection and view; the result's z is depth in the viewport's range.
        /// </summary>
        private Vector3 Project(Vector3 point, Viewport wholeViewport, Camera camera, Matrix world)
        {
            Vector4 pointTransformed = Vector4.Transform(new Vector4(point, 1.0f), Matrix.Invert(world));
            Vector3 screenPosition = wholeViewport.Project(new Vector3(pointTransformed.X, pointTransformed.Y, pointTransformed.Z),
                       camera.ProjectionMatrix, camera.ViewMatrix, world);
            return screenPosition;
        }
    }
}
