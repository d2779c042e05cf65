/*
 * Runs a dung pile hazard that catches the player by the neck and plays a short hyena gag before
 * the turn ends. Collision starts the sequence and holds the player still. Update advances four
 * chained timers: a wait, a rise, a laugh and a fall. Draw uses those same timers to slide a hyena
 * sprite up and back down above the pile and to play its laugh once. When the last timer finishes,
 * Collision ends the turn, moves the player and calls Reset. The constructor also adds a
 * heat-particle component to the game, which Unload removes again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using SkinnedModel;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Audio;
using LGSE;

namespace AC
{
    class Poo : LandObjects
    {
        #region Declarations

        /// <summary>
        /// Heat-particle component. It is added to the game's components in the constructor and
        /// must be removed with Unload.
        /// </summary>
        private PooHeat pooHeat;
        private BoundingBox hitbox;
        private Flies flies;
        private Matrix[] transforms;
        private Texture2D hyena;
        /// <summary>
        /// The four named timers form a chain. Each one advances only after the one before it has
        /// reached exactly 1.
        /// </summary>
        private FadeTimer bumTime = new FadeTimer();
        private FadeTimer timer = new FadeTimer();
        private FadeTimer timeSinceHitBum, popupTime, waitWhilstLaughing, popdownTime;
        /// <summary>
        /// Set by a neck hit; it starts the timer chain in Update.
        /// </summary>
        private bool hitPoo;
        /// <summary>
        /// While true, Collision only holds the player in place and waits for the sequence to
        /// finish.
        /// </summary>
        private bool isInPoo;
        /// <summary>
        /// Keeps the hyena laugh to one play per sequence.
        /// </summary>
        private bool laughed;
        /// <summary>
        /// Seconds gathered toward the next heat particle.
        /// </summary>
        private float elapsed;
        #endregion

        #region Overridden Methods

        public Poo(Game game)
            : base()
        {
            this.Frequency = 300;

            pooHeat = new PooHeat(game, game.Content);
            // Registered as a game component in addition to the custom draw below, so it stays in
            // the collection until Unload removes it.
            game.Components.Add(pooHeat);

            flies = new Flies();

            hyena = game.Content.Load<Texture2D>("Animals/Hyena");

            timeSinceHitBum = new FadeTimer();
            popupTime = new FadeTimer();
            popdownTime = new FadeTimer();
            waitWhilstLaughing = new FadeTimer();
        }

        /// <summary>
        /// Used to reset all values to default.
        /// </summary>
        public void Reset()
        {
            isInPoo = false;
            this.timer.TransitionPosition = 0;
            this.hitPoo = false;
            this.laughed = false;
            this.timeSinceHitBum.TransitionPosition = 0;
            this.popupTime.TransitionPosition = 0;
            this.waitWhilstLaughing.TransitionPosition = 0;
            this.popdownTime.TransitionPosition = 0;
            // Zeroing the timers lets the next neck hit run the full sequence from the start, and
            // clearing laughed lets the laugh play again.
            this.bumTime.TransitionPosition = 0;

        }
        /// <summary>
        /// Takes the heat particles out of the game's components.
        /// </summary>
        public void Unload()
        {
            Main.ScreenManager.Game.Components.Remove(pooHeat);
        }
        /// <summary>
        /// Loads all content for this item.
        /// </summary>
        /// <param name="content"></param>
        public override void LoadContent(ContentManager content)
        {
            //set the radius
            this.Radius = 5;
            //load model
            model = content.Load<Model>("Objects/Poo_Mesh");
            flies.OnLoad(content);
            // Set before base.LoadContent, so the base call sees the pile already turned 270
            // degrees.
            rotation.Y = 270;
            // One absolute transform per model bone. DrawModel indexes this array, so LoadContent
            // must run before any drawing.
            transforms = new Matrix[model.Bones.Count];
            // Copy bone transforms to model: 
            model.CopyAbsoluteBoneTransformsTo(transforms);

            base.LoadContent(content);
        }
        /// <summary>
        /// This is the function which handles collisions involving the poo
        /// </summary>
        /// <param name="player">The character involved in the poo collision</param>
        /// <param name="gameTime">used for timing etc.</param>
        /// <param name="power">The amount of drop when dropped on the poo</param>
        /// <returns>True if a collision was involved and was hit in the neck, otherwise False</returns>



        public Boolean Collision(Player player, GameTime gameTime, float power)
        {
            // While caught, each call holds the player still. The turn ends only once popdownTime
            // reaches 1, which happens after all four stages in Update: 1.5 + 0.5 + 1.5 + 0.5 = 4
            // seconds of durations.
            if (isInPoo)
            {
                timer.UpdateTransition(gameTime, TimeSpan.FromSeconds(2), 1);
                player.Velocity = new Vector3(0);
                player.CannedAnimation = true;
                if (this.popdownTime.TransitionPosition == 1)
                {
                    isInPoo = false;
                    Main.TurnEnded = true;
                    // Puts the player 10 units back along Z from the pile, at a height of -1,
                    // before Reset clears the sequence.
                    player.Position = new Vector3(this.position.X, -1, this.position.Z - 10);
                    player.CannedAnimation = false;
                    this.Reset();
                }
                return false;
            }


            // CollideOnce clears once the player leaves the perimeter sphere or touches the
            // ground, so a single landing can count only once.
            if (!player.BoundingSphere.Intersects(this.PerimeterSphere))
                this.CollideOnce = false;

            if (player.CollideWithGround == true)
                this.CollideOnce = false;

            if (this.CollideOnce == true)
                return false;

            // Only the player's neck sphere is tested, not the whole body.
            if (player.NeckSphere.Intersects(hitbox)) 
            {
                player.Velocity = new Vector3(0);
                this.CollideOnce = true;
                player.AnimationType = AnimationType.Kick;
                player.CannedAnimation = true;
                isInPoo = true;
                // Starts the timer chain in Update; Draw shows the hyena once the first stage
                // completes.
                hitPoo = true;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();

                // Adds one step to award 3 unless it is already unlocked, when a controlling player
                // has a signed-in gamer.
                if (GameHelper.ValidGamerProfileSignIn() && !Main.Awards.IsAwardUnlocked(Main.Awards.Awards[3], SignedInGamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag))
                {
                    Main.Awards.AddAwardProgress(Main.Awards.Awards[3], SignedInGamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag, 1);
                }

                return true;
            }
            return false;
        }

        public override void Update(GameTime gameTime)
        {
            this.flies.Position = this.position;

            elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

            hitbox = recalculateBoundingBox(new Vector3(-1.757884f, 0.0f, 1.6487865f), new Vector3(1.6882291f, 2.3837306f, -1.2401409f));
            NoSpawnHere = recalculateBoundingBox(new Vector3(-4.5848455f, 0, -4.1486654f), new Vector3(4.6251736f, 2.3658419f, 4.4757147f));
            flies.Update(gameTime);

            // Resetting to 0.2 instead of 0 means the next particle follows after about 0.8 more
            // seconds, not a full second.
            if (elapsed > 1) 
            {
                elapsed = 0.2f;
                pooHeat.AddParticle(new Vector3(0, 2, this.position.Z), new Vector3(0, 0, 0));
            }

            if (hitPoo)
            {
                timeSinceHitBum.UpdateTransition(gameTime, TimeSpan.FromSeconds(1.5), 1);
            }

            // Each stage advances only after the one before it reached exactly 1, giving wait 1.5
            // s, rise 0.5 s, laugh 1.5 s and fall 0.5 s.
            if (timeSinceHitBum.TransitionPosition == 1)
            {
                popupTime.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.5), 1);
            }

            if (popupTime.TransitionPosition == 1)
            {
                waitWhilstLaughing.UpdateTransition(gameTime, TimeSpan.FromSeconds(1.5), 1);   
            }

            if (waitWhilstLaughing.TransitionPosition == 1)
            {
                popdownTime.UpdateTransition(gameTime, TimeSpan.FromSeconds(0.5), 1);                
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            #region Model
            if (!isVisible)
                return;
            // Here the world matrix is built in Draw, with scale applied before rotation and
            // translation.
            worldMatrix = Matrix.CreateScale(this.Scale) * Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(Position);
            pooHeat.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
            this.DrawModel(model);
            pooHeat.CustomDraw(gameTime);
            #endregion

            spriteBatch.Begin();

            if (timeSinceHitBum.TransitionPosition == 1)
            {

                float yPosition;
                // The sprite rises while popdownTime is still 0 and then falls. For example, with
                // popupTime at 0.5, SmoothStep gives y = 650, halfway between 720 and 580.
                if (popdownTime.TransitionPosition == 0)
                    yPosition = MathHelper.SmoothStep(720, 580, popupTime.TransitionPosition);
                else
                    yPosition = MathHelper.SmoothStep(600, 720, popdownTime.TransitionPosition);

                // The laugh plays once, when the rise ends; Reset allows the next one.
                if (popupTime.TransitionPosition == 1 && !laughed)
                {
                    Cue soundCue = Main.SoundBank.GetCue("HyenasLaugh");
                    soundCue.Play();
                    laughed = true;
                }
                // An identity world matrix is passed because position is already in world space;
                // only the projected screen X is used below.
                Vector3 vec = LGSE.Utils.Project(this.position, Main.Graphics.GraphicsDevice.Viewport, Main.Camera.ProjectionMatrix, Main.Camera.ViewMatrix, Matrix.Identity);
                // Drawn 350 pixels left of the projected pile at 0.3 scale. Adding Random.Next(2)
                // shifts the height by 0 or 1 pixel each frame, which gives a slight jitter.
                spriteBatch.Draw(hyena, new Vector2(vec.X - 350, yPosition + GameHelper.Random.Next(2)), new Rectangle(0, 0, hyena.Width, hyena.Height), Color.White, 0, new Vector2(), 0.3f, SpriteEffects.None, 0);
            }
            
            flies.Draw(gameTime, spriteBatch);

            spriteBatch.End();
            // SpriteBatch.End leaves the device in its 2D states, so 3D drawing is set up again
            // before base.Draw.
            GameHelper.Enable3DDrawing(Main.Graphics.GraphicsDevice);

            #region Hitbox

            base.Draw(gameTime, spriteBatch);

            #endregion
        }

        public void DrawModel(Model model)
        {
            
            foreach (ModelMesh mesh in model.Meshes)
            {
                // The foreach casts every mesh effect to BasicEffect, so a mesh with any other
                // effect type throws InvalidCastException.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;

                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix; 
                    // The world is built as scale, then bone, then rotation, then translation, so
                    // each mesh part keeps its place in the model before the whole pile is turned
                    // and moved.
                    effect.World = Matrix.CreateScale(Scale) * transforms[mesh.ParentBone.Index] * Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z)) * Matrix.CreateTranslation(Position);
                 }
                mesh.Draw();
            }
        }
        #endregion
    }
}
