using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AC
{
    /// <summary>
    /// An avatar on the credits page playing one preset animation on a loop. It has its own fixed
    /// camera on +Z, framed for Main's 1280x720 about texture so that an avatar at the origin
    /// stands in the lower half, below AboutScreen's entries; a Rotation of 180 faces the camera.
    /// </summary>
    class CreditsAvatar
    {
        AvatarRenderer avatarRenderer;
        AvatarAnimation animation;

        /// <summary>
        /// Degrees about the Y axis.
        /// </summary>
        public float Rotation { get; set; }
        public Vector3 Position { get; set; }

        /// <summary>
        /// Built on the loading thread. The renderer loads the avatar in the background, so the
        /// animation waits until it has loaded.
        /// </summary>
        public CreditsAvatar(byte[] descriptionBytes, AvatarAnimationPreset preset)
        {
            avatarRenderer = new AvatarRenderer(new AvatarDescription(descriptionBytes));
            animation = new AvatarAnimation(preset);
            avatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 1.5f, 5f), new Vector3(0, 1.5f, 0), Vector3.Up);
            avatarRenderer.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1280f / 720f, 0.1f, 100f);
        }

        public void Update(GameTime gameTime)
        {
            if (avatarRenderer.IsLoaded)
            {
                animation.Update(gameTime.ElapsedGameTime, true);
            }
        }

        public void Draw(GameTime gameTime)
        {
            avatarRenderer.World = Matrix.CreateRotationY(MathHelper.ToRadians(Rotation)) * Matrix.CreateTranslation(Position);
            avatarRenderer.Draw(animation.BoneTransforms, animation.Expression);
        }
    }
}
