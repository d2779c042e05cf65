/*
 * First-person free-look camera driven by the controlling player's game pad: each call turns the
 * look direction with the right stick, moves the position with the left stick, and rebuilds the
 * view and projection matrices. With FixedCamera set or no controlling player, only the matrices
 * are rebuilt.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using LGSE.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace AC
{
    public class FirstPersonCamera : Camera
    {
        public bool FixedCamera
        {
            get;set;
        }

        public override void UpdateCamera(GameTime gameTime, GraphicsDevice graphics, LGSE.InputState input)
        {
            float elapsedMilliseconds = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            float pitchAngle = 0;
            float yawAngle = 0;

            if (GameHelper.ControllingPlayer != null && FixedCamera == false)
            {
                // Angles scale with frame time: full deflection over a 16 ms frame gives 0.016
                // radians.
                pitchAngle = -input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.Y * elapsedMilliseconds * 0.001f;

                yawAngle = -input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Right.X * elapsedMilliseconds * 0.001f;
            }

            // Up × LookAt is the sideways horizontal axis; looking along (0, 0, -1) it is (-1, 0,
            // 0).
            Vector3 cameraHorizontal = Vector3.Normalize(Vector3.Cross(Vector3.Up, LookAt));
            Vector3 pitchDirection = Vector3.Cross(cameraHorizontal,Vector3.Up);

            Matrix pitchOrientation = Matrix.CreateFromAxisAngle(cameraHorizontal, pitchAngle);

            Matrix yawOrientation = Matrix.CreateFromAxisAngle(Vector3.Up, yawAngle);

            Vector3 newLookAt = Vector3.TransformNormal(LookAt, pitchOrientation * yawOrientation);

            // pitchDirection works out to the horizontal part of LookAt, so a turn that would tip
            // the view to or past straight up or down gives a dot product at or below 0.001 and is
            // dropped, keeping the old LookAt.
            if (Vector3.Dot(newLookAt, pitchDirection) > 0.001f)
            {
                LookAt = Vector3.Normalize(newLookAt);
            }

            if (GameHelper.ControllingPlayer != null)
            {
                if (FixedCamera == false)
                {
                    // Full stick moves 0.01 units per millisecond, 10 per second; forward follows
                    // LookAt including its vertical part, and subtracting the (-1, 0, 0) axis with
                    // positive X moves right.
                    Position += (LookAt * input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.Y * elapsedMilliseconds * 0.01f);
                    Position -= (cameraHorizontal * input.CurrentGamePadStates[(int)GameHelper.ControllingPlayer].ThumbSticks.Left.X * elapsedMilliseconds * 0.01f);
                }
            }
            else
            {
                Position += (LookAt * 0 * elapsedMilliseconds * 0.01f);
                Position -= (cameraHorizontal * 0 * elapsedMilliseconds * 0.01f);
            }

            ViewMatrix = Matrix.CreateLookAt(Position, Position + LookAt, Vector3.Up);
            Viewport viewport = graphics.Viewport;

            float aspectRatio = (float)viewport.Width / (float)viewport.Height;
			// viewAngle, NearClip and FarClip come from the base Camera; a 1280 by 720 viewport
			// gives an aspect ratio of about 1.78.
			ProjectionMatrix = Matrix.CreatePerspectiveFieldOfView(viewAngle, aspectRatio, NearClip, FarClip);
        }
    }
}
