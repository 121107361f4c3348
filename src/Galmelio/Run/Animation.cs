/*
 * Data of the animation and armor tables (Content/Data/animations.xml): an animation names its
 * picture in Content/Animations/, how many frames it has and the size of one cell.
 */
namespace Galmelio.Run
{
    public class Animation
    {
        public int Id;
        public string Name = "";
        public string PictureName = "";
        public int FrameCount = 1;
        public int CellWidth = 192;
        public int CellHeight = 192;
    }

    public class Armor
    {
    }
}
