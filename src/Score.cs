/*
 * Holds leaderboard data and shows it as avatars. TopXML is a serializable record of a gamer tag,
 * a distance and avatar description bytes. AvatarTopScore extends it with an AvatarRenderer and a
 * set of animations to draw one placed avatar. Its Update poses the renderer from Main.Camera and
 * Position, cycles animations and switches to a random one when the current one ends. Draw renders
 * the blended bones and expression, and Unload disposes the renderer and every animation.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using LGSE.Helpers;

namespace AC
{
	[Serializable]
    public class TopXML
    {
        public string GamerTag;
        public int Distance;
        public byte[] AvatarDescription;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances when loading.
        /// </summary>
        public TopXML()
		{

		}
        public TopXML(string gamertag, int dist, byte[] avatarDesc)
        {
            GamerTag = gamertag;
            Distance = dist;
            AvatarDescription = avatarDesc;
        }
    }

    public class AvatarTopScore : TopXML
    {
        public bool isVisible { get; set; }
        //Position of avatar in top Score
        public string PositionDescription{get;set;}

        public AvatarDescription AvatarDescription
        {
            get
            {
                return avatarDescription;
            }
            set
            {
                avatarDescription = value;
                // Each assignment builds a new renderer for the description and disposes the old.
                if (avatarRenderer != null)
                {
                    avatarRenderer.Dispose();
                }
                avatarRenderer = new AvatarRenderer(avatarDescription);
            }
        }
        private AvatarDescription avatarDescription;

        public Vector3 Position { get; set; }

        private AvatarRenderer avatarRenderer;
        private LGSE.AvatarBlendedAnimation blendedAnimation;
        private AvatarAnimation[] avatarAnimations;
        private int currentAnimation;

        /// <summary>
        /// Starts with a random avatar playing the first animation, so avatarAnim must hold at
        /// least one entry, and eight for the cycling and the random choice in Update.
        /// </summary>
        public AvatarTopScore(AvatarAnimation[] avatarAnim)
        {
            isVisible = true;
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);
            avatarAnimations = avatarAnim;
            blendedAnimation = new LGSE.AvatarBlendedAnimation(avatarAnimations[0], true);
            PositionDescription = "1";
        }

        /// <summary>
        /// Disposes every animation in the array passed to the constructor, so none of them can be
        /// played afterwards.
        /// </summary>
        public void Unload()
        {
            if (avatarRenderer != null)
            {
                avatarRenderer.Dispose();
            }
            avatarDescription = null;
            blendedAnimation = null;
            foreach (AvatarAnimation anim in avatarAnimations)
            {
                anim.Dispose();
            }
        }

        public void Update(GameTime gameTime)
        {
            if (isVisible)
            {
                // The avatar is scaled by 2.5, turned −90° about Y and placed at Position.
                avatarRenderer.World = Matrix.CreateScale(2.5f) * Matrix.CreateRotationY(MathHelper.ToRadians(-90)) * Matrix.CreateTranslation(Position);
                avatarRenderer.View = Main.Camera.ViewMatrix;
                avatarRenderer.Projection = Main.Camera.ProjectionMatrix;

                if (Main.Input.IsNewButtonPress(Buttons.LeftShoulder, null))
                {
                    // The left shoulder button steps through indices 0 to 7 and wraps back to 0.
                    currentAnimation++;

                    if (currentAnimation > 7)
                    {
                        currentAnimation = 0;
                    }
                    blendedAnimation.Play(avatarAnimations[currentAnimation], true);
                }
                bool isFinished = false;
                // An animation counts as finished only when its position equals its length
                // exactly. PlayRandomIdle then picks any of the eight indices, possibly the
                // current one, and rewinds it to the start.
                if (avatarAnimations[currentAnimation].CurrentPosition == avatarAnimations[currentAnimation].Length)
                {
                    isFinished = true;
                }

                if (isFinished)
                {
                    PlayRandomIdle();
                }

                // The blend advances only once the renderer has loaded the avatar.
                if (avatarRenderer.IsLoaded)
                {
                    blendedAnimation.Update(gameTime.ElapsedGameTime);

                }
            }

        }

        private void PlayRandomIdle()
        {
            currentAnimation = GameHelper.Random.Next(8);
            avatarAnimations[currentAnimation].CurrentPosition = TimeSpan.Zero;
            blendedAnimation.Play(avatarAnimations[currentAnimation], true);
        }

        public void Draw(GameTime gameTime)
        {
            if (isVisible)
            {

                ReadOnlyCollection<Matrix> boneTransforms = blendedAnimation.BoneTransforms;
                AvatarExpression expression = blendedAnimation.Expression;

                avatarRenderer.Draw(boneTransforms, expression);
            }
        }

    }
}
