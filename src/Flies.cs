/*
 * Draws a cloud of fly sprites hovering over a world position. The constructor scatters fifteen
 * fixed pixel offsets, Update projects Position to the screen, and Draw places each fly at its
 * offset plus a small random jitter. OnLoad must run before Draw, which uses the loaded texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LGSE.Helpers;

namespace AC
{
    class Flies
    {
        Texture2D fly;

        Vector2 position;

        public Vector3 Position { get; set; }

        Vector2[] flyOffsets = new Vector2[15];

        public Flies()
        {
            Position = new Vector3(0, 0, -10);

            for (int i = 0; i < flyOffsets.Length; i++)
            {
                // Offsets are chosen once, X from Next(-70, 50) and Y from Next(-20, 20), so the
                // swarm keeps its shape and only jitters.
                flyOffsets[i] = new Vector2(GameHelper.Random.Next(-70, 50), GameHelper.Random.Next(-20, 20));
            }
        }

        public void OnLoad(ContentManager content)
        {
            fly = content.Load<Texture2D>("Particles/Fly");
        }

        public void Update(GameTime gameTime)
        {
            Viewport wholeViewport = Main.Graphics.GraphicsDevice.Viewport;

            Vector3 pos = Project(Position, wholeViewport, Main.Camera, Matrix.Identity);

            // Only screen X and Y are kept, and Y is lifted 100 pixels so the swarm sits above the
            // projected point.
            position = new Vector2(pos.X, pos.Y - 100);
        }

        Vector3 Project(Vector3 point, Viewport wholeViewport, Camera camera, Matrix world)
        {
            // Transforming by the inverse of world and then projecting with world cancels out, so
            // the point is treated as already in world space; with Matrix.Identity both steps
            // leave it unchanged.
            Vector4 transformation = Vector4.Transform(new Vector4(point, 1), Matrix.Invert(world));
            Vector3 projection = wholeViewport.Project(new Vector3(transformation.X, transformation.Y, transformation.Z), camera.ProjectionMatrix, camera.ViewMatrix, world);

            return projection;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            for (int i = 0; i < flyOffsets.Length; i++)
            {
                // The jitter is drawn anew on every call, so each fly shifts by a few pixels per
                // frame.
                spriteBatch.Draw(fly, new Vector2(position.X + flyOffsets[i].X + GameHelper.Random.Next(-3, 3), position.Y + flyOffsets[i].Y + GameHelper.Random.Next(-3, 3)), Color.White);
            }
        }
    }
}
