/*
 * Lists nineteen award kinds, which take the default enum values 0 for Indie through 18 for
 * Fifty_Points.
 */
namespace Galmelio.Play.Rpg.Game {
    public enum Award {
        Indie,
        Speed,
        Multiply,
        Fireball,
        Lightning,
        Pause,
        Air_Strike,
        Star,
        Level_100,
        Level_200,
        Points_2000,
        Points_5000,
        Addicted,
        Super_Addicted,
        Collector,
        Super_Collector,
        Combo_5,
        Combo_6,
        Fifty_Points
    }
}
