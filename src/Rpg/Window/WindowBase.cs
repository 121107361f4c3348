/*
 * A window: a windowskin background stretched to the window's size, its contents bitmap drawn
 * 16 pixels inside the frame and a highlighted cursor rectangle over the contents.
 */
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Window
{
    public class CursorRectangle
    {
        public int X, Y, Width, Height;
        public bool IsEmpty { get { return Width <= 0 || Height <= 0; } }
        public void Set(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public void Empty() { Set(0, 0, 0, 0); }
    }

    public class WindowBase
    {
        public int X, Y, Z = 100, Width, Height, Opacity = 255;
        public bool IsVisible = true;
        public Viewport Viewport;
        public Bitmap Contents;
        public CursorRectangle CursorRect = new CursorRectangle();

        public WindowBase(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public virtual void Update() { }
        public virtual void Dispose() { }
    }
}
