/*
 * Names twelve particle effects, with default values 0 for Flame through 11 for None, the last
 * member.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galmelio.Play.Rpg.Utils {
    public enum ParticleEffect {
        Flame,
        Smoke,
        Aura,
        Fireplace,
        Light,
        Splash,
        Soot,
        EventBase,
        Burst,
        Teleport,
        Spirit,
        None
    }
}
