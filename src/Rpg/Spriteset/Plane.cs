/*
 * Plane: the map's fog layer, a picture laid over the whole viewport and scrolled by Ox/Oy. It
 * keeps the fog settings SpritesetMap gives it; nothing gives it a picture, so it draws nothing.
 * Weather: the map's weather effect; the screen's weather type stays 0 (none), which draws
 * nothing.
 */
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Spriteset
{
    public class Plane
    {
        public int Z;
        public int Ox;
        public int Oy;
        public float ZoomX = 1f;
        public float ZoomY = 1f;
        public byte Opacity = 255;
        public int BlendType;
        public bool IsVisible = true;

        public Plane(Viewport viewport)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Weather
    {
        public int Type;
        public int Max;
        public int Ox;
        public int Oy;

        public Weather(Viewport viewport)
        {
        }

        /// <summary>
        /// Type 0 is no weather: there is nothing to move or draw.
        /// </summary>
        public void Update()
        {
        }

        public void Dispose()
        {
        }
    }
}
