/*
 * Stores self switches by GameSwitch key: a missing key reads as false, and a write adds the entry
 * or replaces it. Also declares a serializable map, event and index triple, and an integer array
 * sized by Data.System.Variables.
 */
using System;

namespace Galmelio.Play.Rpg.Game
{
    [Serializable()]
    public class GameSelfSwitches : GalmelioDictionary<GameSwitch, bool>
    {
        public bool this[GameSwitch sw]
        {
            get
            {
                // The key check runs first, so indexing never reaches an absent switch.
                return ContainsKey(sw) && base[sw];
            }
            set
            {
                if (ContainsKey(sw))
                    base[sw] = value;
                else
                    this.Add(sw, value);
            }
        }
    }

    [Serializable()]
    public struct GameVariable
    {
        int mapID, eventID, var;

        public GameVariable(int map, int ev, int sw)
        {
            mapID = map;
            eventID = ev;
            var = sw;
        }
    }

    [Serializable()]
    public class GameVariables
    {
        public int[] Arr = new int[Galmelio.Play.Rpg.Game.Data.System.Variables];
    }
}
