// Stand-in for XNA 3.1 SpriteBatch and SpriteEffects (Microsoft.Xna.Framework.Graphics), drawn at once with
// System.Drawing into the device's current target (the same order Begin()'s deferred mode gives). Honours
// position, destination and source rectangles, colour (alpha and tint, applied to a cached copy of the source),
// rotation, origin and scale. Leaves out the Begin overloads with blend/sort/state modes or a transform (only
// Begin() is used), flips, layer-depth sorting, Dispose and the GraphicsDevice property.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using GdiGraphics = System.Drawing.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>Sprite flips (none are drawn here).</summary>
    public enum SpriteEffects { None }

    /// <summary>Draws textures and text in screen pixels.</summary>
    public class SpriteBatch
    {
        private readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        /// <summary>Alpha-blended sprites, drawn as they come.</summary>
        public void Begin()
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0f, Vector2.Zero, 1f, 1f);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, position, sourceRectangle, color, 0f, Vector2.Zero, 1f, 1f);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, new Vector2(destinationRectangle.X, destinationRectangle.Y), null, color, 0f, Vector2.Zero,
                (float)destinationRectangle.Width / texture.Width, (float)destinationRectangle.Height / texture.Height);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, sourceRectangle, color, rotation, origin, scale, scale);
        }

        private void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, float scaleX, float scaleY)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            GdiGraphics g = device.Canvas;
            GraphicsState saved = g.Save();
            if (source.Width > 0 && source.Height > 0 && Place(g, position, rotation, origin, scaleX, scaleY))
            {
                PointF[] corners = { new PointF(0f, 0f), new PointF(source.Width, 0f), new PointF(0f, source.Height) };
                // Mono's GDI+ ignores the world transform when drawing to corner points, so apply it here.
                using (System.Drawing.Drawing2D.Matrix place = g.Transform)
                {
                    place.TransformPoints(corners);
                }
                g.ResetTransform();
                if (color.R == 255 && color.G == 255 && color.B == 255 && color.A == 255)
                {
                    g.DrawImage(texture.Bitmap, corners, new RectangleF(source.X, source.Y, source.Width, source.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    g.DrawImage(texture.Tinted(source, color), corners, new RectangleF(0f, 0f, source.Width, source.Height), GraphicsUnit.Pixel);
                }
            }
            g.Restore(saved);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text.ToString(), position, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            GdiGraphics g = device.Canvas;
            GraphicsState saved = g.Save();
            if (Place(g, position, rotation, origin, scale, scale))
            {
                spriteFont.Draw(g, text, GraphicsDevice.ToDrawing(color));
            }
            g.Restore(saved);
        }

        /// <summary>
        /// Moves the drawing space so that (0, 0) is the origin of the sprite's source, at position. False for a
        /// zero scale (nothing to draw; GDI+ refuses a flat transform).
        /// </summary>
        private static bool Place(GdiGraphics g, Vector2 position, float rotation, Vector2 origin, float scaleX, float scaleY)
        {
            if (scaleX == 0f || scaleY == 0f || float.IsInfinity(scaleX) || float.IsInfinity(scaleY))
            {
                return false;
            }
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform(MathHelper.ToDegrees(rotation));
            g.ScaleTransform(scaleX, scaleY);
            g.TranslateTransform(-origin.X, -origin.Y);
            return true;
        }
    }
}
