/*
 * A picture plus what was drawn on it: blits of other bitmaps, filled rectangles and texts. A text
 * drawn into the same rectangle replaces the one there, so a scene may redraw its texts every frame
 * without clearing. Texts are not cut at the bitmap's edges (the HUD writes its values below its
 * 28-pixel bitmaps). Before a frame is drawn, a bitmap with texts or blits is rendered into a
 * texture of its own that covers them all; a plain picture is drawn straight from its cached texture.
 */
using System.Collections.Generic;
using System.IO;
using FontStashSharp;
using Galmelio.Edit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galmelio.Run
{
    public enum AlignmentStyle
    {
        Left,
        Center
    }

    /// <summary>
    /// The font the next texts of a bitmap are drawn in: a TrueType file in Content/Fonts, a size and a colour.
    /// </summary>
    public class Font
    {
        public string Name = GalmelioEdit.DefaultFont;
        public float Size = GalmelioEdit.DefaultFontSize;
        public Color Color = Color.White;

        private static Dictionary<string, FontSystem> systems = new Dictionary<string, FontSystem>();

        internal static SpriteFontBase Get(string name, float size)
        {
            FontSystem system;
            if (!systems.TryGetValue(name, out system))
            {
                system = new FontSystem();
                system.AddFont(File.ReadAllBytes(Path.Combine(Cache.content.RootDirectory, "Fonts", name + ".ttf")));
                systems[name] = system;
            }
            return system.GetFont(size);
        }
    }

    public class Bitmap
    {
        private class Text
        {
            public Rectangle Rect;
            public string Value;
            public int Align;
            public bool Shadow;
            public string FontName;
            public float Size;
            public Color Color;
        }

        private class Piece
        {
            public Rectangle Dest;
            public Bitmap Source;
            public Rectangle SourceRect;
            public Color Color;
        }

        private readonly Texture2D picture;
        private readonly List<Text> texts = new List<Text>();
        private readonly List<Piece> blits = new List<Piece>();
        private RenderTarget2D rendered;
        private Rectangle extent;
        private bool isDirty = true;

        public int Width;
        public int Height;
        public Font Font = new Font();

        public Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        internal Bitmap(Texture2D texture)
            : this(texture.Width, texture.Height)
        {
            picture = texture;
        }

        public Rectangle Rect { get { return new Rectangle(0, 0, Width, Height); } }

        public IEnumerable<string> Texts
        {
            get { foreach (Text text in texts) yield return text.Value; }
        }

        public void DrawText(int x, int y, int width, int height, string text, int align)
        {
            DrawText(new Rectangle(x, y, width, height), text, align, false);
        }

        public void DrawText(int x, int y, int width, int height, string text, int align, bool shadow)
        {
            DrawText(new Rectangle(x, y, width, height), text, align, shadow);
        }

        public void DrawText(Rectangle rect, string text, int align)
        {
            DrawText(rect, text, align, false);
        }

        /// <summary>
        /// Draws text into rect in the current font, aligned left (0), centred (1) or right (2) and
        /// centred upright; with shadow it casts a dark shadow.
        /// </summary>
        public void DrawText(Rectangle rect, string text, int align, bool shadow)
        {
            texts.RemoveAll(t => t.Rect == rect);
            texts.Add(new Text { Rect = rect, Value = text, Align = align, Shadow = shadow, FontName = Font.Name, Size = Font.Size, Color = Font.Color });
            isDirty = true;
        }

        public void ClearTexts()
        {
            texts.Clear();
            isDirty = true;
        }

        public void Clear()
        {
            texts.Clear();
            blits.Clear();
            isDirty = true;
        }

        public void Blit(int x, int y, Bitmap source, Rectangle sourceRect)
        {
            Blit(x, y, source, sourceRect, 255);
        }

        public void Blit(int x, int y, Bitmap source, Rectangle sourceRect, byte opacity)
        {
            blits.Add(new Piece { Dest = new Rectangle(x, y, sourceRect.Width, sourceRect.Height), Source = source, SourceRect = sourceRect, Color = Color.White * (opacity / 255f) });
            isDirty = true;
        }

        /// <summary>
        /// Fills a rectangle with one colour, kept like a blit until Clear.
        /// </summary>
        public void FillRect(Rectangle rect, Color color)
        {
            blits.Add(new Piece { Dest = rect, Color = color });
            isDirty = true;
        }

        internal Texture2D Texture
        {
            get { return texts.Count == 0 && blits.Count == 0 ? picture : rendered; }
        }

        /// <summary>
        /// The part of the bitmap's plane that Texture covers: its rectangle and all its texts.
        /// </summary>
        internal Rectangle Extent
        {
            get { return texts.Count == 0 && blits.Count == 0 ? Rect : extent; }
        }

        /// <summary>
        /// Renders the picture, blits and texts into the bitmap's own texture when they changed.
        /// </summary>
        internal void Prepare(SpriteBatch batch)
        {
            if (texts.Count == 0 && blits.Count == 0)
                return;
            foreach (Piece blit in blits)
                if (blit.Source != null && blit.Source != this)
                    blit.Source.Prepare(batch);
            if (!isDirty && rendered != null)
                return;

            Rectangle covered = Rect;
            foreach (Text text in texts)
                covered = Rectangle.Union(covered, text.Rect);
            if (rendered != null && covered != extent)
                Release();
            extent = covered;

            GraphicsDevice device = Graphics.Device;
            if (rendered == null)
                rendered = new RenderTarget2D(device, System.Math.Max(1, extent.Width), System.Math.Max(1, extent.Height));
            device.SetRenderTarget(rendered);
            device.Clear(Color.Transparent);
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null, Matrix.CreateTranslation(-extent.X, -extent.Y, 0));
            if (picture != null)
                batch.Draw(picture, Vector2.Zero, Color.White);
            foreach (Piece blit in blits)
            {
                Texture2D texture = blit.Source == null ? Graphics.Pixel : blit.Source.Texture;
                if (texture != null)
                    batch.Draw(texture, blit.Dest, blit.Source == null ? (Rectangle?)null : blit.Source.InTexture(blit.SourceRect), blit.Color);
            }
            foreach (Text text in texts)
            {
                if (text.Size <= 0 || string.IsNullOrEmpty(text.Value))
                    continue;
                SpriteFontBase font = Font.Get(text.FontName, text.Size);
                Vector2 size = font.MeasureString(text.Value);
                float x = text.Rect.X;
                if (text.Align == 1)
                    x += (text.Rect.Width - size.X) / 2;
                else if (text.Align == 2)
                    x += text.Rect.Width - size.X;
                Vector2 position = new Vector2((int)x, (int)(text.Rect.Y + (text.Rect.Height - font.LineHeight) / 2));
                if (text.Shadow)
                    font.DrawText(batch, text.Value, position + new Vector2(2, 2), Color.Black * (text.Color.A / 255f));
                font.DrawText(batch, text.Value, position, text.Color);
            }
            batch.End();
            device.SetRenderTarget(null);
            isDirty = false;
        }

        /// <summary>
        /// Where a part of the bitmap lies in Texture.
        /// </summary>
        internal Rectangle InTexture(Rectangle part)
        {
            part.Offset(-Extent.X, -Extent.Y);
            return part;
        }

        /// <summary>
        /// Gives back the rendered texture; it is made again if the bitmap is drawn later.
        /// </summary>
        internal void Release()
        {
            if (rendered != null)
                rendered.Dispose();
            rendered = null;
        }
    }
}
