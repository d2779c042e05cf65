// Stand-in for XNA 3.1 GraphicsDevice, Viewport, PresentationParameters, RenderState and the enums in use
// (Microsoft.Xna.Framework.Graphics). The device is a System.Drawing renderer: the back buffer and each render
// target are 32bpp ARGB bitmaps; Clear and SetRenderTarget work on them. RenderState only stores what callers set
// (no 3D pipeline exists). Leaves out vertex/index buffers, DrawPrimitives, samplers, depth buffers, resolve,
// Present (Game shows the back buffer), device events, Dispose, Viewport X/Y/MinDepth/MaxDepth/AspectRatio/
// TitleSafeArea/Unproject.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using GdiGraphics = System.Drawing.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>Pixel format of a surface (only 32-bit colour here).</summary>
    public enum SurfaceFormat { Color }

    /// <summary>Multisampling of a surface (the bitmap renderer has none).</summary>
    public enum MultiSampleType { None }

    /// <summary>How triangles are filled.</summary>
    public enum FillMode { WireFrame, Solid }

    /// <summary>Blend factors (the values the particle settings use).</summary>
    public enum Blend { One, SourceAlpha, InverseSourceAlpha }

    /// <summary>Render states as plain properties; the bitmap renderer reads none of them.</summary>
    public class RenderState
    {
        internal RenderState()
        {
            FillMode = FillMode.Solid;
            DepthBufferEnable = true;
        }

        public FillMode FillMode { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
    }

    /// <summary>Back-buffer description.</summary>
    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public MultiSampleType MultiSampleType { get; set; }
        public int MultiSampleQuality { get; set; }
    }

    /// <summary>Area of the target drawn into (always the whole target, depth 0..1), with the world-to-screen projection.</summary>
    [Serializable]
    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>Screen position (x, y in pixels, z as depth) of a point in object space.</summary>
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Vector4 clip = Vector4.Transform(new Vector4(source, 1f), world * view * projection);
            if (clip.W != 0f)
            {
                clip /= clip.W;
            }
            return new Vector3((clip.X + 1f) * 0.5f * Width, (1f - clip.Y) * 0.5f * Height, clip.Z);
        }
    }

    /// <summary>The bitmap renderer: a back buffer, the current render target and its drawing surface.</summary>
    public class GraphicsDevice
    {
        private RenderTarget2D renderTarget;
        private GdiGraphics canvas;

        internal GraphicsDevice(int width, int height)
        {
            PresentationParameters = new PresentationParameters();
            RenderState = new RenderState();
            Reset(width, height);
        }

        public PresentationParameters PresentationParameters { get; private set; }
        public RenderState RenderState { get; private set; }
        public Viewport Viewport { get; set; }

        internal Bitmap BackBuffer { get; private set; }

        /// <summary>Drawing surface of the current target (the back buffer or a render target).</summary>
        internal GdiGraphics Canvas
        {
            get
            {
                if (canvas == null)
                {
                    canvas = GdiGraphics.FromImage(renderTarget == null ? BackBuffer : renderTarget.Bitmap);
                    canvas.InterpolationMode = InterpolationMode.Bilinear;
                    canvas.PixelOffsetMode = PixelOffsetMode.Half;
                    canvas.TextRenderingHint = TextRenderingHint.AntiAlias;
                }
                return canvas;
            }
        }

        internal void Reset(int width, int height)
        {
            ReleaseCanvas();
            if (BackBuffer != null)
            {
                BackBuffer.Dispose();
            }
            BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            PresentationParameters.BackBufferWidth = width;
            PresentationParameters.BackBufferHeight = height;
            SetViewport(width, height);
        }

        private void SetViewport(int width, int height)
        {
            Viewport viewport = new Viewport();
            viewport.Width = width;
            viewport.Height = height;
            Viewport = viewport;
        }

        private void ReleaseCanvas()
        {
            if (canvas != null)
            {
                canvas.Dispose();
                canvas = null;
            }
        }

        public void Clear(Color color)
        {
            Canvas.Clear(ToDrawing(color));
        }

        /// <summary>Draws into the given target from now on; null means the back buffer.</summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            ReleaseCanvas();
            if (this.renderTarget != null)
            {
                this.renderTarget.GetTexture().Changed();
            }
            this.renderTarget = renderTarget;
            Bitmap target = renderTarget == null ? BackBuffer : renderTarget.Bitmap;
            SetViewport(target.Width, target.Height);
        }

        internal static System.Drawing.Color ToDrawing(Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
