using Galmelio.Play.Rpg.Game;
using Galmelio.Run;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Spriting
{
    /// <summary>
    /// Sprite class for showing pictures. It observes the GamePicture
    /// member instance and automatically changes the sprite state.
    /// </summary>
#if WINDOWS || XBOX
    [System.Reflection.Obfuscation(Exclude = true)]
#endif
    public class SpritePicture : Sprite
    {
        protected GamePicture picture; // picture to show
        protected string pictureName; // used to check if picture changed

        /// <summary>
        /// Constructs picture sprite.
        /// </summary>
        /// <param name="port">Viewport used for drawing.</param>
        /// <param name="picture">Picture member instance to observe.</param>
        public SpritePicture(Viewport port, GamePicture picture)
            : base(port)
        {
            this.picture = picture;
            Update();
        }

        /// <summary>
        /// Updates sprite state.
        /// </summary>
        public void Update()
        {
            // check if picture name changed
            if (this.pictureName != this.picture.Name)
            {
                this.pictureName = this.picture.Name;
                if (this.pictureName != "")
                {
                    Bitmap = Cache.Picture(pictureName);
                    SourceRect = new Rectangle(0, 0, Bitmap.Width, Bitmap.Height);
                }
            }

            // set visible to false when shown picture name is empty
            if (this.pictureName == "")
            {
                IsVisible = false;
                return;
            }

            // update sprite state
            this.IsVisible = true;
            if (this.picture.Origin == 0)
            {
                // 0 - top left
                this.Ox = 0;
                this.Oy = 0;
            }
            else
            {
                // 1 - center
                this.Ox = this.Bitmap.Width / 2;
                this.Oy = this.Bitmap.Height / 2;
            }
            if (picture.IsLocked)
            {
                // picture locked to map - compensate map display offset
                this.X = this.picture.X - InGame.Map.DisplayX;
                this.Y = this.picture.Y - InGame.Map.DisplayY;
            }
            else
            {
                this.X = this.picture.X;
                this.Y = this.picture.Y;
            }
            this.Z = this.picture.Number;

            // change viewport if sprite is background
            if (this.picture.IsBackground)
            {
                Viewport = Graphics.Background;
                this.Z = 999;
            }
            else
            {
                this.Z = this.picture.Number;
            }
            this.ZoomX = this.picture.ZoomX / 100f;
            this.ZoomY = this.picture.ZoomY / 100f;
            this.Opacity = this.picture.Opacity;
            this.BlendType = this.picture.BlendType;
            this.Angle = this.picture.Angle;
            this.Tone = this.picture.ColorTone;
        }
    }
}
