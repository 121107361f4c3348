// Tileset: a tileset's data as Content/Data/tilesetN.xml holds it (XmlSerializer; read by GameMap.SetupTileset).
namespace Galmelio.Run
{
    public class Tileset
    {
        public string TilesetName = "";
        public int AutotileAnimations;
        // One entry per tile
        public int[] Passages = new int[0];
        public int[] TerrainTags = new int[0];
        public int[] Priorities = new int[0];
        public string PanoramaName = "";
        public int PanoramaHue;
        public string FogName = "";
        public int FogHue;
        public byte FogOpacity = 255;
        public short FogBlendType;
        // In percent
        public int FogZoom = 100;
        public int FogSx, FogSy;
        public string BattlebackName = "";
    }
}
