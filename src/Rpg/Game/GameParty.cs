/*
 * Holds party data: fixed limits for gold, steps and item counts, plus public lists of applied
 * tags and saved ranges. The menu creates a fresh instance for every match, so both lists start
 * empty each time and callers change them directly.
 */
using System.Collections.Generic;
using Galmelio.Edit;
using Galmelio.Run;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Custom;


namespace Galmelio.Play.Rpg.Game
{
    /// <summary>
    /// Group Party Data.
    /// </summary>
    public class GameParty
    {
        //--------------------------------------------------------------------------
        //  * Constants
        //--------------------------------------------------------------------------
        public const int MAX_GOLD = (9999999);
        public const int MAX_STEPS = (9999999);
        /// <summary>
        /// Item counts are capped at 99, while gold and steps share the much larger 9999999 limit.
        /// </summary>
        public const int MAX_ITEM_NUMBER = 99;

        /// <summary>
        /// Stores Applied Tags.
        /// </summary>
        public List<Tag> Tags = new List<Tag>();
        
        /// <summary>
        /// Stores Saved Ranges.
        /// </summary>
        public List<GameRanged> Ranged = new List<GameRanged>();
    }
}
