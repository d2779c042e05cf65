// Stand-in for XNA 3.1 Texture2D and RenderTarget2D (Microsoft.Xna.Framework.Graphics).
// A Texture2D is a 32bpp ARGB System.Drawing bitmap (loaded from PNG by the ContentManager); a render target
// is a bitmap the device can draw into, and GetTexture hands out a texture over the same bitmap.
// Leaves out the Texture base class, mip levels and usages, surface formats other than Color, GetData, SetData of
// rectangles or levels, FromFile, Save, ResolveTexture2D and the render target's size and Dispose.
using System;
using System.Drawing;
using GdiGraphics = System.Drawing.Graphics;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>2D image backed by a 32bpp ARGB bitmap.</summary>
    public class Texture2D : IDisposable
    {
        internal Texture2D(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
            : this(new Bitmap(width, height, PixelFormat.Format32bppArgb))
        {
        }

        /// <summary>Reads a PNG (or any System.Drawing image) into a 32bpp ARGB bitmap.</summary>
        internal static Texture2D FromPng(string path)
        {
            using (Image image = Image.FromFile(path))
            {
                Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
                using (GdiGraphics g = GdiGraphics.FromImage(bitmap))
                {
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                return new Texture2D(bitmap);
            }
        }

        internal Bitmap Bitmap { get; private set; }
        public int Width { get { return Bitmap.Width; } }
        public int Height { get { return Bitmap.Height; } }

        /// <summary>Replaces the texels, row by row; only Color elements are supported.</summary>
        public void SetData<T>(T[] data) where T : struct
        {
            Color[] colors = (Color[])(object)data;
            int[] argb = new int[Width * Height];
            for (int i = 0; i < argb.Length; i++)
            {
                argb[i] = (colors[i].A << 24) | (colors[i].R << 16) | (colors[i].G << 8) | colors[i].B;
            }
            BitmapData bits = Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(argb, 0, bits.Scan0, argb.Length);
            Bitmap.UnlockBits(bits);
        }

        public void Dispose()
        {
            Bitmap.Dispose();
        }
    }

    /// <summary>Off-screen bitmap the device can draw into (3.1 form: GetTexture gives its contents).</summary>
    public class RenderTarget2D
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
        {
            texture = new Texture2D(new Bitmap(width, height, PixelFormat.Format32bppArgb));
        }

        internal Bitmap Bitmap { get { return texture.Bitmap; } }

        public Texture2D GetTexture()
        {
            return texture;
        }
    }
}
