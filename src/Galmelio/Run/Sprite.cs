/*
 * A picture on the screen: a Bitmap drawn at X, Y in its viewport, ordered by Z, turned about its
 * origin (Ox, Oy) by Angle degrees, zoomed, faded by Opacity and blended normally (0), added (1) or
 * subtracted (2). SourceRect picks the part of the bitmap that shows (empty: all of it). Dispose
 * takes it off the screen.
 */
using Galmelio.Edit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galmelio.Run
{
    public class Sprite : DrawableGameComponent
    {
        private static long created;
        private readonly long order;
        private Bitmap bitmap;

        public int X;
        public int Y;
        public int Z;
        public int Ox;
        public int Oy;
        public float ZoomX = 1f;
        public float ZoomY = 1f;
        public int Angle;
        public byte Opacity = 255;
        public int BlendType;
        public Rectangle SourceRect;
        public Viewport Viewport;
        public Tone Tone = Tone.Empty;

        public Sprite()
            : this(null)
        {
        }

        public Sprite(Viewport viewport)
            : base(Main.GameRef)
        {
            Viewport = viewport;
            order = created++;
            Graphics.Sprites.Add(this);
        }

        public Bitmap Bitmap
        {
            get { return bitmap; }
            set
            {
                bitmap = value;
                SourceRect = Rectangle.Empty;
            }
        }

        public bool IsVisible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        internal bool IsShown
        {
            get { return Visible && bitmap != null && Opacity > 0 && ZoomX != 0 && ZoomY != 0; }
        }

        /// <summary>
        /// Puts the origin at the bitmap's centre.
        /// </summary>
        public void Center()
        {
            Ox = bitmap.Width / 2;
            Oy = bitmap.Height / 2;
        }

        /// <summary>
        /// Puts the sprite at the screen's centre.
        /// </summary>
        public void ScreenCenter()
        {
            X = GalmelioEdit.GameWindowCenterX;
            Y = GalmelioEdit.GameWindowCenterY;
        }

        internal static int Compare(Sprite a, Sprite b)
        {
            if (a.Z != b.Z)
                return a.Z.CompareTo(b.Z);
            return a.order.CompareTo(b.order);
        }

        internal void DrawTo(SpriteBatch batch, Viewport viewport)
        {
            Texture2D texture = bitmap.Texture;
            if (texture == null)
                return;
            // Without a SourceRect the whole bitmap shows, with its texts past its edges too.
            Rectangle source = SourceRect.IsEmpty ? bitmap.Extent : SourceRect;
            Vector2 origin = new Vector2(Ox, Oy) - (SourceRect.IsEmpty ? new Vector2(source.X, source.Y) : Vector2.Zero);
            batch.Draw(texture, new Vector2(X - viewport.Ox, Y), bitmap.InTexture(source), Color.White * (Opacity / 255f),
                MathHelper.ToRadians(Angle), origin, new Vector2(ZoomX, ZoomY), SpriteEffects.None, 0);
        }

        protected override void Dispose(bool disposing)
        {
            Graphics.Sprites.Remove(this);
            if (bitmap != null)
                bitmap.Release();
            base.Dispose(disposing);
        }
    }
}
