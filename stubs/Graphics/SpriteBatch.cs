// Stand-in for XNA 3.1 SpriteBatch and its enums (Microsoft.Xna.Framework.Graphics), drawn with System.Drawing
// into the device's current target. Honours position, destination and source rectangles, colour (tint through a
// ColorMatrix, alpha), rotation, origin, scale, flips, the 2D part of the Begin transform and the sort modes
// (Immediate draws at once, the others at End; BackToFront/FrontToBack order by layerDepth).
// Approximations: Additive blending is drawn as alpha blending; SaveStateMode does nothing (no state to save).
// Leaves out Dispose and the GraphicsDevice property.
using System;
using System.Collections.Generic;
using System.Drawing;
using GdiGraphics = System.Drawing.Graphics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    [Flags]
    public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }

    /// <summary>Draws textures and text in screen pixels.</summary>
    public class SpriteBatch
    {
        private struct Sprite
        {
            public Action<GdiGraphics> Draw;
            public float Depth;
            public object Texture;
        }

        private readonly GraphicsDevice device;
        private readonly List<Sprite> queue = new List<Sprite>();
        private SpriteBlendMode blendMode;
        private SpriteSortMode sortMode;
        private System.Drawing.Drawing2D.Matrix transform;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
            Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            Begin(blendMode, sortMode, stateMode, Matrix.Identity);
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            this.blendMode = blendMode;
            this.sortMode = sortMode;
            transform = new System.Drawing.Drawing2D.Matrix(transformMatrix.M11, transformMatrix.M12,
                transformMatrix.M21, transformMatrix.M22, transformMatrix.M41, transformMatrix.M42);
            queue.Clear();
        }

        public void End()
        {
            IEnumerable<Sprite> ordered = queue;
            if (sortMode == SpriteSortMode.BackToFront)
            {
                ordered = queue.OrderByDescending(s => s.Depth);
            }
            else if (sortMode == SpriteSortMode.FrontToBack)
            {
                ordered = queue.OrderBy(s => s.Depth);
            }
            else if (sortMode == SpriteSortMode.Texture)
            {
                ordered = queue.GroupBy(s => s.Texture).SelectMany(g => g);
            }
            foreach (Sprite sprite in ordered)
            {
                Render(sprite.Draw);
            }
            queue.Clear();
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, position, sourceRectangle, color, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, sourceRectangle, color, rotation, origin, new Vector2(scale), effects, layerDepth);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, destinationRectangle, sourceRectangle, color, 0f, Vector2.Zero, SpriteEffects.None, 0f);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Vector2 scale = new Vector2((float)destinationRectangle.Width / source.Width, (float)destinationRectangle.Height / source.Height);
            Draw(texture, new Vector2(destinationRectangle.X, destinationRectangle.Y), source, color, rotation, origin, scale, effects, layerDepth);
        }

        /// <summary>The full form: every other Draw comes here.</summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation,
            Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle source = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Bitmap bitmap = texture.Bitmap;
            Add(texture, layerDepth, g =>
            {
                if (!Place(g, position, rotation, origin, scale))
                {
                    return;
                }
                float left = 0f, right = source.Width, top = 0f, bottom = source.Height;
                if ((effects & SpriteEffects.FlipHorizontally) != 0)
                {
                    left = source.Width;
                    right = 0f;
                }
                if ((effects & SpriteEffects.FlipVertically) != 0)
                {
                    top = source.Height;
                    bottom = 0f;
                }
                PointF[] corners = { new PointF(left, top), new PointF(right, top), new PointF(left, bottom) };
                // Mono's GDI+ ignores the world transform when drawing to corner points, so apply it here.
                using (System.Drawing.Drawing2D.Matrix place = g.Transform)
                {
                    place.TransformPoints(corners);
                }
                g.ResetTransform();
                RectangleF src = new RectangleF(source.X, source.Y, source.Width, source.Height);
                using (ImageAttributes tint = new ImageAttributes())
                {
                    // Without this, filtering blends the sprite's edges with transparent black outside it.
                    tint.SetWrapMode(WrapMode.TileFlipXY);
                    ColorMatrix m = new ColorMatrix();
                    m.Matrix00 = color.R / 255f;
                    m.Matrix11 = color.G / 255f;
                    m.Matrix22 = color.B / 255f;
                    m.Matrix33 = color.A / 255f;
                    tint.SetColorMatrix(m);
                    g.DrawImage(bitmap, corners, src, GraphicsUnit.Pixel, tint);
                }
            });
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text, position, color, 0f, Vector2.Zero, Vector2.One, SpriteEffects.None, 0f);
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color)
        {
            DrawString(spriteFont, text.ToString(), position, color);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawString(spriteFont, text, position, color, rotation, origin, new Vector2(scale), effects, layerDepth);
        }

        public void DrawString(SpriteFont spriteFont, StringBuilder text, Vector2 position, Color color, float rotation,
            Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawString(spriteFont, text.ToString(), position, color, rotation, origin, new Vector2(scale), effects, layerDepth);
        }

        /// <summary>The full form: every other DrawString comes here.</summary>
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation,
            Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            if ((effects & SpriteEffects.FlipHorizontally) != 0)
            {
                scale.X = -scale.X;
                origin.X -= spriteFont.MeasureString(text).X;
            }
            if ((effects & SpriteEffects.FlipVertically) != 0)
            {
                scale.Y = -scale.Y;
                origin.Y -= spriteFont.MeasureString(text).Y;
            }
            Add(spriteFont, layerDepth, g =>
            {
                if (Place(g, position, rotation, origin, scale))
                {
                    spriteFont.Draw(g, text, GraphicsDevice.ToDrawing(color));
                }
            });
        }

        private void Add(object texture, float depth, Action<GdiGraphics> draw)
        {
            if (sortMode == SpriteSortMode.Immediate)
            {
                Render(draw);
                return;
            }
            Sprite sprite = new Sprite();
            sprite.Draw = draw;
            sprite.Depth = depth;
            sprite.Texture = texture;
            queue.Add(sprite);
        }

        private void Render(Action<GdiGraphics> draw)
        {
            GdiGraphics g = device.Canvas;
            GraphicsState saved = g.Save();
            g.CompositingMode = blendMode == SpriteBlendMode.None ? CompositingMode.SourceCopy : CompositingMode.SourceOver;
            g.Transform = transform;
            draw(g);
            g.Restore(saved);
        }

        /// <summary>
        /// Moves the drawing space so that (0, 0) is the origin of the sprite's source, at position. False for a
        /// zero scale (nothing to draw; GDI+ refuses a flat transform).
        /// </summary>
        private static bool Place(GdiGraphics g, Vector2 position, float rotation, Vector2 origin, Vector2 scale)
        {
            if (scale.X == 0f || scale.Y == 0f || float.IsInfinity(scale.X) || float.IsInfinity(scale.Y))
            {
                return false;
            }
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform(MathHelper.ToDegrees(rotation));
            g.ScaleTransform(scale.X, scale.Y);
            g.TranslateTransform(-origin.X, -origin.Y);
            return true;
        }
    }
}
