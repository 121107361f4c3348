/*
 * Rows of the data tables read with the XmlSerializer. Animation (Content/Data/animations.xml,
 * indexed by AnimationId; row 0 is unused): its picture in Content/Animations/, cut into cells of
 * CellWidth x CellHeight read row by row, and how many of those cells (frames) it plays. Armor:
 * Data.Armors is declared but never filled or read.
 */
namespace Galmelio.Run
{
    public class Animation
    {
        public string PictureName = "";
        public int FrameCount;
        public int CellWidth;
        public int CellHeight;
    }

    public class Armor
    {
    }
}
