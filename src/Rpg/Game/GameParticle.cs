/*
 * Pairs a game character with a particle effect; the default is no character and
 * ParticleEffect.None.
 */
using Galmelio.Play.Rpg.Utils;

namespace Galmelio.Play.Rpg.Game
{
    public class GameParticle
    {
        public GameCharacter FromEvent;
        public ParticleEffect Effect;

        public GameParticle(GameCharacter ev, ParticleEffect particleEffect)
        {
            this.FromEvent = ev;
            this.Effect = particleEffect;
        }
        public GameParticle() : this(null, ParticleEffect.None) { }
    }
}
