/*
 * Plane: a picture repeated over the whole viewport (the map's fog). Weather: rain, storm or snow
 * over the map; type 0 draws nothing.
 */
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Spriteset
{
    public class Plane
    {
        public int Z, Ox, Oy, BlendType;
        public float ZoomX = 1f, ZoomY = 1f;
        public byte Opacity = 255;
        public bool IsVisible = true;

        public Plane(Viewport viewport) { }
        public void Dispose() { }
    }

    public class Weather
    {
        public int Type, Max, Ox, Oy;

        public Weather(Viewport viewport) { }
        public void Update() { }
        public void Dispose() { }
    }
}
