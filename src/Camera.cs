/*
 * Builds a view matrix that looks from Position toward LookAt with world Y as up, and a
 * perspective projection from a fixed field of view and the graphics device's viewport. Both
 * matrices change only when UpdateCamera is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using LGSE;
using LGSE.Helpers;


namespace AC
{
    public class Camera
    {
        public Matrix ViewMatrix { get; set; }
        public Matrix ProjectionMatrix { get; set; }

        public Vector3 Position { get; set; }
        public Vector3 LookAt { get; set; }
        public Vector3 Rotation { get; set; }

        public float NearClip
        {
            get;
            set;
        }
        public float FarClip
        {
            get;
            set;
        }

        /// <summary>
        /// Static, so every Camera shares it; PiOver4 is a 45-degree vertical field of view.
        /// </summary>
        protected static float viewAngle = MathHelper.PiOver4;
        protected Vector3 cameraReference = new Vector3(0, 0, 1.0f);

        #region Constructors

        /// <summary>
        /// Geometry nearer than 1 or farther than 2000 units is clipped by the projection.
        /// </summary>
        public Camera()
        {
            NearClip = 1.0f;
            FarClip = 2000f;       
        }
        #endregion

        /// <summary>
        /// Ignores input and forwards to the two-argument overload; overrides may use it.
        /// </summary>
        public virtual void UpdateCamera(GameTime gameTime, GraphicsDevice graphics, InputState input)
        {
            UpdateCamera(gameTime, graphics);
        }

        public virtual void UpdateCamera(GameTime gameTime, GraphicsDevice graphics)
        {
            Vector3 cameraPosition = Position;

            Matrix rotation = Matrix.CreateRotationY(Rotation.Y);

            Vector3 cameraInDirection = Vector3.Transform(cameraReference, rotation);
            Vector3 cameraTarget = cameraPosition + cameraInDirection;

            ViewMatrix = Matrix.CreateLookAt(cameraPosition, LookAt,
                new Vector3(0.0f, 1.0f, 0.0f));

            // Calculate the projection matrix.
            Viewport viewport = graphics.Viewport;
            // Dividing as float keeps the fraction: a 1280 by 720 viewport gives 1.777..., not 1.
            float aspectRatio = viewport.Width / (float)viewport.Height;
            ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(
                viewAngle, aspectRatio, NearClip, FarClip);
        }
    }
}
