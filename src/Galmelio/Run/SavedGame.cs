/*
 * Wraps the GameSystem settings and player data as one saved record.
 */
namespace Galmelio.Run
{
  public class SavedGame
  {
        public Play.Rpg.Game.GameSystem GameSystem;
    }
}
