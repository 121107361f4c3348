/*
 * The system settings read from Content/Data/system.xml (Cache.SystemData): the title picture,
 * the start map, the battle transition, the windowskin, the system sounds and the number of
 * switches and variables.
 */
namespace Galmelio.Run
{
    public class SystemData
    {
        public string TitleName = "";
        public int StartMapId;
        public string BattleTransition = "";
        public string WindowskinName = "";
        public AudioFile CursorSoundEffect;
        public AudioFile DecisionSoundEffect;
        public AudioFile CancelSoundEffect;
        public AudioFile BuzzerSoundEffect;
        public int Switches;
        public int Variables;
    }
}
