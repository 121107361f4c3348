/*
 * Shows a Tag as a sprite on the background, placed once at its character's screen position when
 * it is built.
 */
using Galmelio.Run;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Play.Rpg.Game;
using Galmelio.Edit;


namespace Galmelio.Play.Rpg.Spriting
{
    public class SpriteTag : Sprite
    {
        public Tag TagData;

        public SpriteTag(Tag tag)
            : base(Graphics.Background)
        {
            TagData = tag;
            this.X = tag.Character.ScreenX;
            this.Y = tag.Character.ScreenY;
        }
    }
}
