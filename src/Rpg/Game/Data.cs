/*
 * Static game data that every scene shares: the animation and armor tables, the system settings
 * that the menu reads for the title picture, sounds and start map, and one jump sound.
 */
using Galmelio.Edit;
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Game
{
    /// <summary>
    /// Static game database.
    /// </summary>
    public static class Data
    {
        /// <summary>
        /// Animation Database.
        /// </summary>
        public static Animation[] Animations;
        
        /// <summary>
        /// Like Animations, this array has no initializer and stays null until it is assigned.
        /// </summary>
        public static Armor[] Armors;
        
        /// <summary>
        /// System Settings.
        /// </summary>
        public static SystemData System = new SystemData();
        
        public static AudioFile JumpAudioFile = new AudioFile("jump", 75, 100);
    }
}
