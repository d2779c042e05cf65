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
    /// <summary>
    /// Vulture that perches 10 units behind the launch point and, once the player is in the air,
    /// circles the flight: it overtakes the player, glides slowly once 40 units ahead until the
    /// player is 10 past it, and climbs or sinks toward the player's height. Landing on its back
    /// bounces the player and unlocks award 2; flying into its body lets it grab the player
    /// (Player's riding mode) and carry them for 3 seconds, once a turn.
    /// </summary>
    class Vulture : Entity
    {
        Model model;
        AnimationPlayer animation;
        float animSpeed;
        SkinningData skinningData;
        Matrix[] bones;
        Matrix worldMatrix = Matrix.Identity;

        BoundingBox backHitbox, bodyHitbox;
        FadeTimer carryTime = new FadeTimer();
        bool isFlying;
        bool isGliding;
        bool hasCarried;
        /// <summary>
        /// The player's position on the last collision test: what the vulture circles, and its
        /// next perch. The height is not taken while the player hangs below the vulture.
        /// </summary>
        float playerY, playerZ;

        const float Speed = 30;
        const float GlideSpeed = 6;
        const float ClimbSpeed = 5;

        public override void LoadContent(ContentManager content)
        {
            model = content.Load<Model>("Animals/Vulture_Mesh");

            skinningData = model.Tag as SkinningData;
            if (skinningData == null)
                throw new InvalidOperationException("This model does not contain a SkinningData tag.");

            animation = new AnimationPlayer(skinningData);

            string clipName = "";
            foreach (KeyValuePair<string, AnimationClip> clip in skinningData.AnimationClips)
            {
                clipName = clip.Key;
                break;
            }
            animation.StartClip(skinningData.AnimationClips[clipName], true);

            animSpeed = 1f;

            base.LoadContent(content);
        }

        /// <summary>
        /// New game: back on the perch behind the start.
        /// </summary>
        public void Reset()
        {
            playerZ = 0;
            ResetTurn();
        }

        /// <summary>
        /// Perches 10 units behind where the last turn ended, which is the next launch point.
        /// </summary>
        public void ResetTurn()
        {
            position = new Vector3(0, 0, playerZ + 10);
            isFlying = false;
            isGliding = false;
            hasCarried = false;
        }

        public override void Update(GameTime gameTime)
        {
            float t = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (isFlying)
            {
                if (position.Z < playerZ - 40)
                    isGliding = true;
                if (position.Z > playerZ + 10)
                    isGliding = false;
                position.Z -= (isGliding ? GlideSpeed : Speed) * t;
                // Never lower than 2, so a carried player stays above the ground at Y -1.
                position.Y = Math.Max(2, position.Y + MathHelper.Clamp(playerY - position.Y, -ClimbSpeed * t, ClimbSpeed * t));
            }

            // The back is the top of the body; the body takes the rest, talons included.
            backHitbox = new BoundingBox(position + new Vector3(-1, 0.5f, -1.5f), position + new Vector3(1, 1.2f, 1.5f));
            bodyHitbox = new BoundingBox(position + new Vector3(-1, -1.5f, -1.5f), position + new Vector3(1, 0.5f, 1.5f));

            worldMatrix = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(Rotation.Y), MathHelper.ToRadians(Rotation.X), MathHelper.ToRadians(Rotation.Z))
                * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
            animation.Update(new TimeSpan((long)(animSpeed * gameTime.ElapsedGameTime.Ticks)), true, worldMatrix);
            base.Update(gameTime);
        }

        /// <summary>
        /// Called while the player moves along Z; the first call of a turn makes the vulture take
        /// off. The power meter is not used. Returns true on the frame of a hit.
        /// </summary>
        public bool isColliding(GameTime gameTime, Player player, PowerMeter powerBar)
        {
            isFlying = true;
            playerZ = player.Position.Z;

            if (player.isAttached)
            {
                // Velocity is left untouched while riding, so the player flies on when let go.
                carryTime.UpdateTransition(gameTime, TimeSpan.FromSeconds(3), 1);
                if (carryTime.TransitionPosition == 1)
                {
                    player.isAttached = false;
                    player.AttachedTo = null;
                }
                return false;
            }
            playerY = player.Position.Y;

            // Only a descending player lands on the back; the bounce sends them up and clear.
            if (player.Velocity.Y < 0 && player.BoundingSphere.Intersects(backHitbox))
            {
                player.BouncePlayer(gameTime, 1.2f);
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                Main.DisplayMessage.ShowMessage("Vulture - Bounce x" + player.AnimalHitsInARow, "");

                string gamertag = Gamer.SignedInGamers[GameHelper.ControllingPlayer.Value].Gamertag;
                if (!Main.Awards.IsAwardUnlocked(Main.Awards.Awards[2], gamertag))
                {
                    Main.Awards.UnlockAward(Main.Awards.Awards[2], gamertag);
                }
                return true;
            }

            if (!hasCarried && player.BoundingSphere.Intersects(bodyHitbox))
            {
                hasCarried = true;
                carryTime.TransitionPosition = 0;
                player.isAttached = true;
                player.AttachedTo = this;
                Cue soundCue = Main.SoundBank.GetCue("AnimalHit");
                soundCue.Play();
                return true;
            }
            return false;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (!isVisible)
                return;

            // Look up the bone transform matrices.
            bones = animation.GetSkinTransforms();

            // Render the skinned mesh.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    effect.Parameters["Bones"].SetValue(bones);
                    effect.Parameters["View"].SetValue(Main.Camera.ViewMatrix);
                    effect.Parameters["Projection"].SetValue(Main.Camera.ProjectionMatrix);
                }

                mesh.Draw();
            }
            base.Draw(gameTime, spriteBatch);
        }
    }
}
