// Stand-in for XNA 3.1 SpriteFont (Microsoft.Xna.Framework.Graphics). Built from the .spritefont XML
// (FontName, Size in points, Spacing, Style) and drawn with the installed System.Drawing font closest to FontName
// (the default sans-serif family when it is missing). Spacing is added between characters when measuring only.
// Leaves out Characters, DefaultCharacter and kerning data.
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GdiGraphics = System.Drawing.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>Font for SpriteBatch.DrawString.</summary>
    public sealed class SpriteFont
    {
        private static readonly GdiGraphics Measurer = GdiGraphics.FromImage(new Bitmap(1, 1));
        private static readonly StringFormat Format = MakeFormat();
        private readonly Font font;

        private SpriteFont(Font font, float spacing)
        {
            this.font = font;
            Spacing = spacing;
            LineSpacing = (int)Math.Ceiling(font.GetHeight(96f));
        }

        private static StringFormat MakeFormat()
        {
            StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
            return format;
        }

        /// <summary>Reads an XNA FontDescription (.spritefont) file.</summary>
        internal static SpriteFont FromFile(string path)
        {
            XElement asset = XDocument.Load(path).Root.Elements().First(e => e.Name.LocalName == "Asset");
            string name = Value(asset, "FontName", "Arial");
            float points = float.Parse(Value(asset, "Size", "14"), System.Globalization.CultureInfo.InvariantCulture);
            float spacing = float.Parse(Value(asset, "Spacing", "0"), System.Globalization.CultureInfo.InvariantCulture);
            FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), Value(asset, "Style", "Regular"));
            float pixels = points * 96f / 72f;
            Font font;
            try
            {
                font = new Font(new FontFamily(name), pixels, style, GraphicsUnit.Pixel);
            }
            catch (ArgumentException)
            {
                font = new Font(FontFamily.GenericSansSerif, pixels, style, GraphicsUnit.Pixel);
            }
            return new SpriteFont(font, spacing);
        }

        private static string Value(XElement asset, string name, string fallback)
        {
            XElement element = asset.Elements().FirstOrDefault(e => e.Name.LocalName == name);
            return element == null ? fallback : element.Value.Trim();
        }

        public int LineSpacing { get; set; }
        public float Spacing { get; set; }

        public Vector2 MeasureString(StringBuilder text)
        {
            return MeasureString(text.ToString());
        }

        /// <summary>Width of the widest line and LineSpacing per line.</summary>
        public Vector2 MeasureString(string text)
        {
            // Any character is measured here; XNA's SpriteFont throws an ArgumentException for a
            // character the font does not contain when DefaultCharacter is null.
            string[] lines = text.Replace("\r", "").Split('\n');
            float width = 0f;
            lock (Measurer)
            {
                foreach (string line in lines)
                {
                    float lineWidth = line.Length == 0 ? 0f : Measurer.MeasureString(line, font, PointF.Empty, Format).Width + Spacing * (line.Length - 1);
                    width = Math.Max(width, lineWidth);
                }
            }
            return new Vector2(width, lines.Length * LineSpacing);
        }

        internal void Draw(GdiGraphics g, string text, System.Drawing.Color color)
        {
            // Any character is drawn here; XNA throws an ArgumentException for a character the
            // font does not contain when DefaultCharacter is null.
            string[] lines = text.Replace("\r", "").Split('\n');
            using (SolidBrush brush = new SolidBrush(color))
            {
                lock (Measurer)
                {
                    for (int i = 0; i < lines.Length; i++)
                    {
                        g.DrawString(lines[i], font, brush, 0f, i * LineSpacing, Format);
                    }
                }
            }
        }
    }
}
