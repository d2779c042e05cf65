// Stand-in for XNA 3.1 Texture2D and RenderTarget2D (Microsoft.Xna.Framework.Graphics).
// A Texture2D is a 32bpp ARGB System.Drawing bitmap (loaded from PNG by the ContentManager); a render target
// is a bitmap the device can draw into, and GetTexture hands out a texture over the same bitmap.
// Leaves out the Texture base class, mip levels and usages, surface formats other than Color, GetData, SetData of
// rectangles or levels, FromFile, Save, ResolveTexture2D and the render target's size and Dispose.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using GdiGraphics = System.Drawing.Graphics;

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

        private Bitmap tinted;
        private bool tintCurrent;
        private int tintKey;
        private Rectangle tintSource;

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
                argb[i] = Argb(colors[i]);
            }
            BitmapData bits = Bitmap.LockBits(new System.Drawing.Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(argb, 0, bits.Scan0, argb.Length);
            Bitmap.UnlockBits(bits);
            Changed();
        }

        /// <summary>
        /// The source rectangle with every channel multiplied by the colour (XNA's sprite tint), kept until a
        /// different rectangle or colour is asked for or the texels change. Done here because GDI+ colour matrices
        /// are very slow under Mono.
        /// </summary>
        internal Bitmap Tinted(Rectangle source, Color color)
        {
            int key = Argb(color);
            if (tintCurrent && key == tintKey && source.X == tintSource.X && source.Y == tintSource.Y
                && source.Width == tintSource.Width && source.Height == tintSource.Height)
            {
                return tinted;
            }
            if (tinted == null || tinted.Width != source.Width || tinted.Height != source.Height)
            {
                if (tinted != null)
                {
                    tinted.Dispose();
                }
                tinted = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
            }
            byte[] a = Scale(color.A), r = Scale(color.R), g = Scale(color.G), b = Scale(color.B);
            int[] argb = new int[source.Width * source.Height];
            BitmapData bits = Bitmap.LockBits(new System.Drawing.Rectangle(source.X, source.Y, source.Width, source.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(bits.Scan0, argb, 0, argb.Length);
            Bitmap.UnlockBits(bits);
            for (int i = 0; i < argb.Length; i++)
            {
                int c = argb[i];
                argb[i] = (a[(c >> 24) & 255] << 24) | (r[(c >> 16) & 255] << 16) | (g[(c >> 8) & 255] << 8) | b[c & 255];
            }
            bits = tinted.LockBits(new System.Drawing.Rectangle(0, 0, source.Width, source.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(argb, 0, bits.Scan0, argb.Length);
            tinted.UnlockBits(bits);
            tintKey = key;
            tintSource = source;
            tintCurrent = true;
            return tinted;
        }

        /// <summary>Called when the texels change (SetData, or drawn into as a render target).</summary>
        internal void Changed()
        {
            tintCurrent = false;
        }

        /// <summary>The colour as a 32bpp ARGB pixel.</summary>
        private static int Argb(Color color)
        {
            return (color.A << 24) | (color.R << 16) | (color.G << 8) | color.B;
        }

        private static byte[] Scale(byte factor)
        {
            byte[] table = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                table[i] = (byte)(i * factor / 255);
            }
            return table;
        }

        public void Dispose()
        {
            Bitmap.Dispose();
            if (tinted != null)
            {
                tinted.Dispose();
            }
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
