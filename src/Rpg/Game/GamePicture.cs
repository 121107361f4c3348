// GamePicture: a picture shown over the map, as SpritePicture reads it.
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Game
{
    public class GamePicture
    {
        public int Number;
        public string Name = "";
        public int Origin;
        public int X, Y;
        public float ZoomX = 1.0f, ZoomY = 1.0f;
        public byte Opacity = 255;
        public int BlendType;
        public Tone ColorTone = new Tone(0, 0, 0, 0);
        public int Angle;
        public bool IsLocked;
        public bool IsBackground;
    }
}
