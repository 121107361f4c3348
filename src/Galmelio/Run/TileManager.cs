// TileManager: the tilemap settings that the map and its spriteset share (no tilemap is drawn).
using Microsoft.Xna.Framework;

namespace Galmelio.Run
{
    public static class TileManager
    {
        public static int AutotileAnimations;
        public static string ChipsetName = "";
        // Display offset of the map in pixels
        public static int Ox, Oy;
        public static byte[] Priorities = new byte[0];
        public static Vector2 ZoomCenter;
    }
}
