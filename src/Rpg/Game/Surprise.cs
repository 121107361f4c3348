/*
 * Names twenty-two surprise kinds, numbered by default from 0 for Balloon up to 21 for Empty, the
 * last member.
 */
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Game {
    public enum Surprise {
        Balloon,
        Bomb,
        Mummy,
        Fireball,
        Ice,
        Lightning,
        NewLine,
        Pause,
        Dizzy,
        Speed,
        Star,
        Swap,
        Multiplicator,
        Red,
        Green,
        Blue,
        Yellow,
        AirStrike,
        Bullet,
        Fifty,
        Stone,
        Empty
    }
}
