/*
 * GameSwitch names one local switch of a map event by map ID, event ID and switch letter.
 * GameSwitches keeps one bool per global switch in Arr, sized from Data.System.Switches when an
 * instance is built, so Data.System must already be loaded.
 */
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Game
{
    /// <summary>
    /// Identifies a local switch of a map event
    /// </summary>
    public struct GameSwitch
    {
        public int MapID;
        public int EventID;
        public string Switch;

        public GameSwitch(int map, int ev, string sw)
        {
            MapID = map;
            EventID = ev;
            Switch = sw;
        }

        /// <summary>
        /// The two-argument form always targets switch "A".
        /// </summary>
        public GameSwitch(int map, int ev)
        {
            MapID = map;
            EventID = ev;
            Switch = "A";
        }
    }

    /// <summary>
    /// This class define the map switch of the game.
    /// </summary>
    public class GameSwitches
    {
        /// <summary>
        /// State of every switch of the game
        /// </summary>
        public bool[] Arr = new bool[Data.System.Switches];

        /// <summary>
        /// Constructor
        /// </summary>
        public GameSwitches()
        {

        }
    }
}
