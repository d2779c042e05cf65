/*
 * Simulates the player's avatar as a projectile fired from a cannon. Reset prepares a turn, and
 * while isAiming is set, Update keeps rotation.X equal to CurrentAngle. ShootPlayer then clears
 * isAiming and sets the launch velocity from power and that angle. In flight, each Update adds
 * thrust along the angle, gravity and friction, moves the avatar and handles the ground at Y = -1:
 * it spawns particles, bounces and, once Z motion stops, runs turnEnded until Main.TurnEnded is
 * set. Collision code calls the bounce methods, which rebuild velocity from jumpSpeed and
 * rotation.X.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Audio;

namespace AC
{
    class Player : Entity
    {

        #region Properties

        public Matrix WorldMatrix { get; set; }

        Model model;

        Matrix[] transforms;

        Avatar avatar = new Avatar();
        MonkeyAttached monkey = new MonkeyAttached();

        public BoundingSphere BoundingSphere
        {
            get { return avatar.BoundingSphere; }

        }

        public BoundingSphere NeckSphere
        {
            get { return avatar.NeckSphere; }
        
        }

        public AnimationType AnimationType { get { return avatar.AnimationType; } set { avatar.AnimationType = value; } }

        public bool isAiming
        {
            get;
            set;
        }

        /// <summary>
        /// Radius 4; its center is moved to position by both Update and UpdatePosition.
        /// </summary>
        public BoundingSphere StartBoundingSphere;

        public bool CannedAnimation
        {
            get;
            set;
        }

        public Vector3 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        #region CHANGE PER LEVEL

        Vector3 velocity = new Vector3();
        /// <summary>
        /// Added once per second of frame time, and a second time when isMonkeyEnabled, so Y
        /// velocity drops by 6 or 12 per second.
        /// </summary>
        Vector3 gravity = new Vector3(0, -6f, 0);
        /// <summary>
        /// Only Z is set. Update adds it while isBouncingBack is false and subtracts it otherwise,
        /// so it works against Z motion in both cases, since forward flight runs along negative Z.
        /// </summary>
        Vector3 friction = new Vector3(0, 0, 0.5f);
        /// <summary>
        /// Added in degrees to rotation.X in every velocity formula. Since cos(θ−90°) = sin θ and
        /// sin(θ−90°) = −cos θ, an angle of 0 gives pure −Z motion and a positive angle adds upward
        /// Y.
        /// </summary>
        float offsetAngle = -90;
        /// <summary>
        /// Set back to 1000 in ShootPlayer before use, so the launch jumpSpeed is 1000 times the
        /// clamped power.
        /// </summary>
        float speed = 1000f;

        public float CurrentAngle
        {
            get;
            set;
        }

        public AvatarDescription AvatarDescription
        {
            get { return avatar.AvatarDescription; }
            set { avatar.AvatarDescription = value; }
        }

        float jumpSpeed;
        public float JumpSpeed { get { return jumpSpeed; } set { jumpSpeed = value; } }

        Dirt dust;
        GrassTufts grassTufts;

        #endregion
        
        public bool isAttached
        {
            get;
            set;
        }

        public bool isReady { get { return avatar.isReady; } }

        public Entity AttachedTo
        {
            get;
            set;
        }

        public Texture2D ProfilePic{get;set;}

        /// <summary>
        /// Advanced only on frames where the player rests on the ground with zero Z velocity; Reset
        /// rewinds it to 0 so each turn waits the full span again.
        /// </summary>
        FadeTimer turnEnded = new FadeTimer();

        public bool isMonkeyEnabled
        {
            get;
            set;
        }
        public bool isTurnOver
        {
            get;
            set;
        }

        public float AnimalHitsInARow
        {
            get;set;
        }

        /// <summary>
        /// True while the player moves backward or has nearly stopped along Z; it suppresses the
        /// thrust term in Update and flips the sign of friction.
        /// </summary>
        bool isBouncingBack = false;

        #endregion

        #region Functions

        /// <summary>
        /// Creates the dust and grass particle components and registers them with the game, with
        /// dust drawn at order 1000. The profile picture is read only when a controlling player is
        /// set.
        /// </summary>
        public Player(Game game)
        {
            WorldMatrix = Matrix.Identity;
            isAiming = true;

            dust = new Dirt(game, game.Content);
            dust.DrawOrder = 1000;
            game.Components.Add(dust);
            
            grassTufts = new GrassTufts(game, game.Content);
            game.Components.Add(grassTufts);

            isAttached = false;
            StartBoundingSphere = new BoundingSphere(position, 4f);
            
            if (GameHelper.ControllingPlayer != null)
            {
                ProfilePic = SignedInGamer.SignedInGamers[GameHelper.ControllingPlayer.Value].GetProfile().GamerPicture;
            }
        }

        /// <summary>
        /// Reads GameHelper.ControllingPlayer.Value, so a controlling player must be set before
        /// this is called.
        /// </summary>
        public void ChangePlayer()
        {
            ProfilePic = SignedInGamer.SignedInGamers[GameHelper.ControllingPlayer.Value].GetProfile().GamerPicture;
            avatar.LoadGamerAvatar();
            
        }

        /// <summary>
        /// Must run before each turn. It rewinds turnEnded so the turn-end delay starts over, and
        /// restores aiming so Update again follows CurrentAngle.
        /// </summary>
        public void Reset(Vector3 startPosition)
        {
            velocity = new Vector3(0, 0, 0);
            rotation = new Vector3(0, 0, 0);
            Position = startPosition;
            isAttached = false;
            AttachedTo = null;
            CurrentAngle = 0;
            jumpSpeed = 1000f;
            isAiming = true;
            turnEnded.TransitionPosition = 0f;
            isBouncingBack = false;
            AnimationType = AnimationType.Fly;
        }

        

        /// <summary>
        /// Fills transforms with each bone's absolute transform, indexed by bone, which DrawModel
        /// pairs with each mesh's parent bone.
        /// </summary>
        public override void LoadContent(ContentManager content)
        {
            model = content.Load<Model>("Player/Cannon_Bullet");
            avatar.LoadContent(content);
            monkey.LoadContent(content);

            transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            isVisible = true;

            base.LoadContent(content);
        }

        /// <summary>
        /// Takes the two particle components that the constructor added off the game's component
        /// list, so the game stops updating them.
        /// </summary>
        public void Unload()
        {
            avatar.Unload();
            Main.ScreenManager.Game.Components.Remove(dust);
            Main.ScreenManager.Game.Components.Remove(grassTufts);
        }

        /// <summary>
        /// Adds to the current velocity rather than replacing it, so repeated calls accumulate.
        /// angleInDegrees is converted in place to radians and then added to offsetAngle; for
        /// example, 30° gives a Y share of sin 30° and a Z share of −cos 30°.
        /// </summary>
        public void Fly(GameTime gameTime, float power, float angleInDegrees)
        {
            float t = (float)gameTime.ElapsedGameTime.TotalSeconds;

            power *= 100f;
            angleInDegrees = MathHelper.ToRadians(angleInDegrees);

            // Y and Z both follow the angle argument. Both are scaled by power times 100 and by
            // frame time.
            velocity += new Vector3(0, ((float)Math.Cos(MathHelper.ToRadians(offsetAngle) + angleInDegrees) * t) * power, ((float)Math.Sin(MathHelper.ToRadians(offsetAngle) + angleInDegrees) * t) * power);
        }

        /// <summary>
        /// Ends aiming and sets the launch velocity. Power below 0.2 is raised to 0.2, so jumpSpeed
        /// is at least 200. Example: power 0.5, rotation.X of 30° and a 1/60 s frame give jumpSpeed
        /// 500, Y ≈ 0.5·500/60 ≈ 4.17 and Z ≈ −0.866·500/60 ≈ −7.22. The result is proportional to
        /// this frame's elapsed time.
        /// </summary>
        public void ShootPlayer(GameTime gameTime, float power)
        {
            Main.Rumble = new Vector2(1f, 1f);
            Cue cue = Main.SoundBank.GetCue("Cannon");
            cue.Play();
            speed = 1000f;
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (power < 0.2f) power = 0.2f;
            jumpSpeed = speed * power;
            isAiming = false;
            velocity = new Vector3(0, ((float)Math.Cos(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed, ((float)Math.Sin(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed);
        }

        /// <summary>
        /// Update calls this with power 0.8 on a hard ground contact, so jumpSpeed shrinks with
        /// each landing (500 → 400 → 320). Negating rotation.X turns a nose-down angle into the
        /// matching nose-up one, which makes Y velocity positive.
        /// </summary>
        public void LandBouncePlayer(GameTime gameTime, float power){
            Main.Rumble = new Vector2(0.5f, 0.8f);
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            jumpSpeed *= power;
            rotation.X *= -1;
            velocity = new Vector3(0, ((float)Math.Cos(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed, ((float)Math.Sin(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed);
        }

        /// <summary>
        /// Ignored when the player is at rest. It reverses Z velocity and keeps a third of it, so
        /// −9 becomes 3, and counts the hit in AnimalHitsInARow; isBouncingBack then removes thrust
        /// and reverses friction in Update.
        /// </summary>
        public void BounceBack(GameTime gameTime)
        {
            if (Velocity != new Vector3(0, 0, 0))
            {
                Main.Rumble = new Vector2(0.5f, 1f);
                AnimalHitsInARow += 1f;
                isBouncingBack = true;
                velocity.Z = (velocity.Z * -1) / 3;
            }
        }

        /// <summary>
        /// Scales jumpSpeed by power plus a random offset of −0.02 to 0.01, since Random.Next(-2,
        /// 2) yields −2 to 1. It then mirrors the angle, raises any angle below −25° to −25° and
        /// rebuilds velocity. Unlike BouncePlayer it counts no hit.
        /// </summary>
        public void UnderBouncePlayer(GameTime gameTime, float power)
        {
            if (Velocity != new Vector3(0, 0, 0))
            {
                Main.Rumble = new Vector2(0.5f, 0.5f);
                isBouncingBack = false;
                float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
                jumpSpeed *= (power) + (GameHelper.Random.Next(-2, 2) / 100f);
                rotation.X *= -1;
                if (rotation.X < MathHelper.ToRadians(-25))
                {
                    rotation.X = MathHelper.ToRadians(-25);
                }
                velocity = new Vector3(0, ((float)Math.Cos(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed, ((float)Math.Sin(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed);
            }
            
        }

        /// <summary>
        /// Applies the same random scaling and mirroring as UnderBouncePlayer, then enforces
        /// jumpSpeed ≥ 250 and an angle ≥ 25°. If the player was still rising (velocity.Y is read
        /// before being rebuilt) and jumpSpeed is under 1500, it forces 1500 and at least 40°.
        /// Example: jumpSpeed 800, power 1 and offset −0.02 give 784; while rising, that becomes
        /// 1500 at 40°.
        /// </summary>
        public void BouncePlayer(GameTime gameTime, float power)
        {
            if (Velocity != new Vector3(0, 0, 0))
            {
                Main.Rumble = new Vector2(0.7f, 0.7f);
                AnimalHitsInARow += 1f;
                isBouncingBack = false;
                float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
                jumpSpeed *= (power) + (GameHelper.Random.Next(-2, 2) / 100f);
                rotation.X *= -1;
                if (jumpSpeed < 250f) jumpSpeed = 250f;
                if (rotation.X < MathHelper.ToRadians(25)) rotation.X = MathHelper.ToRadians(25);
                if (jumpSpeed < 1500f && velocity.Y > 0f)
                {
                    if (rotation.X <= MathHelper.ToRadians(40)) rotation.X = MathHelper.ToRadians(40);
                    jumpSpeed = 1500f;
                }
                velocity = new Vector3(0, ((float)Math.Cos(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed, ((float)Math.Sin(MathHelper.ToRadians(offsetAngle) + rotation.X) * dt) * jumpSpeed);
            }
            
        }

        protected override void UpdateInput(GameTime gameTime)
        {
            base.UpdateInput(gameTime);
        }

        public bool CollideWithGround
        {
            get;
            set;
        }

        public bool isTrialOver{get;set;}

        /// <summary>
        /// Refreshes the avatar pose without running physics. The avatar sits at position + (0,
        /// 1.45, 0.3), because subtracting (0, −1.45, −0.3) adds those offsets, and it is pitched
        /// by rotation.X only.
        /// </summary>
        public void UpdatePosition(GameTime gameTime)
        {
            avatar.WorldMatrix = Matrix.CreateRotationX(rotation.X) * Matrix.CreateTranslation(position - new Vector3(0, -1.45f, -0.3f));
            avatar.Update(gameTime);
            StartBoundingSphere.Center = position;
        }

        /// <summary>
        /// Picks one of three states: aiming, attached or free flight; only free flight integrates
        /// motion and checks the ground. The particle cameras and StartBoundingSphere are refreshed
        /// every frame in all states.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float t = (float)gameTime.ElapsedGameTime.TotalSeconds;

            dust.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
            grassTufts.SetCamera(Main.Camera.ViewMatrix, Main.Camera.ProjectionMatrix);
            StartBoundingSphere.Center = position;
            
            if (isAiming)
            {
                // While aiming, WorldMatrix supplies the pose and rotation.X tracks CurrentAngle,
                // ready for ShootPlayer.
                avatar.WorldMatrix = WorldMatrix * Matrix.CreateTranslation(position + new Vector3(-0.2f, 0.0f, 0.0f));
                rotation.X = CurrentAngle;
            }
            else if (isAttached)
            {
                if (AttachedTo != null)
                {
                    // Follows the carrier at a fixed offset of 2.4 below and 2 along +Z; if
                    // AttachedTo is null, nothing moves.
                    position = AttachedTo.Position + new Vector3(0f, -2.4f, 2f);
                    rotation.X = 0;
                    avatar.WorldMatrix = Matrix.CreateRotationX(rotation.X) * Matrix.CreateTranslation(position - new Vector3(0, -1.45f, -0.3f));
                }
            }
            else
            {
                if (isTurnOver)
                {
                    // A finished turn freezes motion, but the code still reaches the ground checks
                    // below.
                    velocity = new Vector3(0, 0, 0);
                    rotation = new Vector3(MathHelper.ToRadians(90), MathHelper.ToRadians(270), 0.0f);
                }
                else if (!CannedAnimation)
                {
                    // The nose drops by 0.25 radians per second, clamped to −45°..90°, so the
                    // thrust gradually turns downward.
                    rotation.X -= (t / 4);
                    rotation.X = MathHelper.Clamp(rotation.X, -MathHelper.ToRadians(45), MathHelper.ToRadians(90));
                    rotation.Y = 0.0f;

                    // Thrust of unit strength along the current angle, skipped while bouncing
                    // back.
                    if (!isBouncingBack) velocity += new Vector3(0, ((float)Math.Cos(MathHelper.ToRadians(offsetAngle) + rotation.X) * t), ((float)Math.Sin(MathHelper.ToRadians(offsetAngle) + rotation.X) * t));
                    velocity += gravity * t;
                    if (isMonkeyEnabled) velocity += gravity * t;
                    if (isBouncingBack)
                    {
                        velocity -= friction * t;
                    }
                    else
                    {
                        velocity += friction * t;
                    }
                    position += velocity * t;
                }
               
                avatar.WorldMatrix = Matrix.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z) * Matrix.CreateTranslation(position - new Vector3(0, -1.45f, -0.3f));
                // Kept for the landing dust below, which reads the state from before this frame.
                bool wasBouncingBack = isBouncingBack;
                // Recomputed from the new Z velocity each frame: any value above −0.2, including
                // backward motion, counts as bouncing back.
                if (velocity.Z > -0.2f)
                {
                    isBouncingBack = true;
                }
                else
                {
                    isBouncingBack = false;
                }
                // Y = −1 is the ground; touching it resets the hit streak and clamps the player
                // onto it.
                if (position.Y <= -1f)
                {
                    AnimalHitsInARow = 0f;
                    CollideWithGround = true;
                    
                    position.Y = -1f;
                    // Slow or backward Z motion makes the player slide to a stop. Dust (ten puffs
                    // straight up, four leaning back) appears only on the frame this state begins,
                    // as read from wasBouncingBack.
                    if (velocity.Z > -0.2f)
                    {
                        
                        if (!wasBouncingBack)
                        {
                            
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, -0.5f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, -0.5f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, -0.5f));
                            dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, -0.5f));
                        }
                        
                        velocity.Z = 0;
                    }
                    // Fast forward Z motion bounces off the ground; a Z of exactly −0.2 takes
                    // neither branch. LandBouncePlayer rebuilds velocity, so the checks below see
                    // the values after the bounce.
                    if (velocity.Z < -0.2f)
                    {
                        LandBouncePlayer(gameTime, 0.8f);
                        dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                        dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                        dust.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                        grassTufts.AddParticle(new Vector3(0, 0, position.Z), new Vector3(0.0f, 1f, 0.0f));
                        grassTufts.AddParticle(new Vector3(0, 0, position.Z + 0.5f), new Vector3(0.0f, 1f, 0.0f));
                    }
                    // The sound and the Fly animation are used only for impacts faster than 5 in
                    // Z, in either direction.
                    if (velocity.Z < -5f || velocity.Z > 5f)
                    {
                        Cue cue = Main.SoundBank.GetCue("HitGround");
                        cue.Play();
                        AnimationType = AnimationType.Fly;
                    }

                    // Z is exactly zero only after the stop branch above has zeroed it, so this
                    // runs on every frame the player rests.
                    if (velocity.Z == 0)
                    {
                        // When resting and the turn is not over, the avatar sits upright with a
                        // pitch of 90°.
                        if (isBouncingBack && !isTurnOver) 
                        { 
                            AnimationType = AnimationType.Sit;
                            velocity = new Vector3(0, 0, 0);
                            rotation = new Vector3(MathHelper.ToRadians(90), 0, 0);
                        }

                        // Advances the timer over a 1.75 second span on each resting frame;
                        // Main.TurnEnded is set only when the timer reaches exactly 1.
                        turnEnded.UpdateTransition(gameTime, TimeSpan.FromSeconds(1.75f),1);
                        if (turnEnded.TransitionPosition == 1f)
                        { 
                            Main.TurnEnded = true;
                        }
                    }
                }
                
            }
            avatar.Update(gameTime);

            // The monkey copies position and rotation so it rides with the avatar.
            if (isMonkeyEnabled)
            {
                monkey.Position = position;
                monkey.Rotation = rotation;
                monkey.Update(gameTime);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the avatar, then the monkey, then both particle components through CustomDraw; all
        /// of it is skipped while isVisible is false.
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if(isVisible)
            {
                avatar.Draw(gameTime);

                if (isMonkeyEnabled)
                {
                    monkey.Draw(gameTime, Main.Camera);
                }
                dust.CustomDraw(gameTime);
                grassTufts.CustomDraw(gameTime);
                base.Draw(gameTime, spriteBatch);
            }
           
        }

        #endregion

        /// <summary>
        /// Places each mesh by scale, then its bone's absolute transform from LoadContent, then
        /// Rotation and Position.
        /// </summary>
        private void DrawModel(Model model)
        {

            // Draw the model. A model can have multiple meshes, so loop.
            foreach (ModelMesh mesh in model.Meshes)
            {
                // This is where the mesh orientation is set, as well 
                // as our camera and projection.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.PreferPerPixelLighting = true;
                    effect.View = Main.Camera.ViewMatrix;
                    effect.Projection = Main.Camera.ProjectionMatrix;
                    effect.World = Matrix.CreateScale(Scale) * transforms[mesh.ParentBone.Index] * Matrix.CreateFromYawPitchRoll(Rotation.Y, Rotation.X, Rotation.Z) * Matrix.CreateTranslation(Position);
                }
                // Draw the mesh, using the effects set above.
                mesh.Draw();
            }
        }

    }
}
