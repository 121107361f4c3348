/*
 * A window made of three sprites: the windowskin picture stretched to the window's size, the
 * contents bitmap drawn 16 pixels inside the frame, and the cursor rectangle, a light highlight
 * laid over the contents. The sprites follow the window's place, Z, viewport, visibility and
 * opacity as soon as one of them changes.
 */
using System;
using Galmelio.Run;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Window
{
    /// <summary>
    /// The part of the contents the cursor highlights; empty (no size) hides the cursor.
    /// </summary>
    public class CursorRectangle
    {
        private readonly WindowBase window;

        public int X, Y, Width, Height;

        internal CursorRectangle(WindowBase window)
        {
            this.window = window;
        }

        public bool IsEmpty { get { return Width <= 0 || Height <= 0; } }

        public void Set(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            window.PlaceSprites();
        }
    }

    public class WindowBase
    {
        const string WINDOWSKIN = "Window";
        const int BORDER = 16;

        private readonly Sprite background;
        private readonly Sprite cursor;
        private readonly Sprite contents;

        private int x, y, z = 100, width, height, opacity = 255;
        private bool isVisible = true;
        private Viewport viewport;
        private Bitmap contentsBitmap;

        /// <summary>
        /// The background's own opacity, on top of Opacity (WindowCommand's BackOpacity).
        /// </summary>
        protected int backOpacity = 255;

        public readonly CursorRectangle CursorRect;

        public WindowBase(int x, int y, int width, int height)
        {
            background = new Sprite();
            background.Bitmap = Cache.Windowskin(WINDOWSKIN);
            cursor = new Sprite();
            cursor.Bitmap = new Bitmap(1, 1);
            cursor.Bitmap.FillRect(new Rectangle(0, 0, 1, 1), Color.White * 0.35f);
            contents = new Sprite();
            CursorRect = new CursorRectangle(this);

            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
            Contents = new Bitmap(width - 2 * BORDER, height - 2 * BORDER);
        }

        public int X { get { return x; } set { x = value; PlaceSprites(); } }
        public int Y { get { return y; } set { y = value; PlaceSprites(); } }
        public int Z { get { return z; } set { z = value; PlaceSprites(); } }
        public int Width { get { return width; } set { width = value; PlaceSprites(); } }
        public int Height { get { return height; } set { height = value; PlaceSprites(); } }
        public int Opacity { get { return opacity; } set { opacity = value; PlaceSprites(); } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; PlaceSprites(); } }
        public Viewport Viewport { get { return viewport; } set { viewport = value; PlaceSprites(); } }

        public Bitmap Contents
        {
            get { return contentsBitmap; }
            set
            {
                contentsBitmap = value;
                contents.Bitmap = value;
                PlaceSprites();
            }
        }

        /// <summary>
        /// Puts the three sprites where the window is, with its Z, viewport, visibility and opacity.
        /// </summary>
        internal void PlaceSprites()
        {
            byte alpha = (byte)Math.Max(0, Math.Min(255, opacity));

            background.X = x;
            background.Y = y;
            background.Z = z;
            background.ZoomX = (float)width / background.Bitmap.Width;
            background.ZoomY = (float)height / background.Bitmap.Height;
            background.Opacity = (byte)(alpha * Math.Max(0, Math.Min(255, backOpacity)) / 255);

            cursor.X = x + BORDER + CursorRect.X;
            cursor.Y = y + BORDER + CursorRect.Y;
            cursor.Z = z + 1;
            cursor.ZoomX = CursorRect.Width;
            cursor.ZoomY = CursorRect.Height;
            cursor.Opacity = alpha;

            // The contents show only inside the frame.
            contents.X = x + BORDER;
            contents.Y = y + BORDER;
            contents.Z = z + 2;
            contents.Opacity = alpha;
            if (contentsBitmap != null)
                contents.SourceRect = new Rectangle(0, 0, Math.Min(contentsBitmap.Width, width - 2 * BORDER), Math.Min(contentsBitmap.Height, height - 2 * BORDER));

            foreach (Sprite sprite in new[] { background, cursor, contents })
            {
                sprite.Viewport = viewport;
                sprite.IsVisible = isVisible;
            }
            cursor.IsVisible = isVisible && !CursorRect.IsEmpty;
        }

        public virtual void Update()
        {
            PlaceSprites();
        }

        public void Dispose()
        {
            background.Dispose();
            cursor.Dispose();
            contents.Dispose();
        }
    }
}
