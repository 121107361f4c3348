/*
 * A group of particle sprites that follow a character.
 */
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Spriting
{
    public class SpriteParticle
    {
        public GameCharacter Ev;
        protected Sprite[] particles;
        protected int[] opacity;
        protected int maxParticles, originalOpacity, fadingOpacity, blendValue, hue;
        protected int xOffset, yOffset, spreadingOverX, startingX, startingY, screenX, screenY;
        protected float xGravity, yGravity;
        protected bool isFading, isLeftRight, isRandomHue;
        protected string particleFolder, particleName;

        protected void Setup(GameCharacter ev, Viewport viewport, string folder, string file) { }
        public virtual void Update() { }
        public void Dispose() { }
    }
}
