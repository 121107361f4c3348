/*
 * Draws a character's cell from its sheet and plays the animation its AnimationId names.
 */
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Spriting
{
    public class SpriteCharacter : Sprite
    {
        public GameCharacter Character;
        public int AnimationDuration;

        public SpriteCharacter(Viewport viewport, GameCharacter character) : base(viewport) { Character = character; }
        public new void Update() { }
    }
}
