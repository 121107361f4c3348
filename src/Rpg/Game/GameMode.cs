/*
 * Names three play modes, where Single takes the default value 0.
 */
using System;

namespace Galmelio.Play.Rpg.Game {
    public enum GameMode {
        Single,
        TwoPlayer,
        DeathMatch
    }
}
