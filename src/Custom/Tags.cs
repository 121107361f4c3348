/*
 * Tags: the texts and icons shown above characters (points, names, shouts, powers, awards).
 */
using System.Collections.Generic;
using Galmelio.Play.Rpg.Game;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Custom
{
    public class Tag
    {
        public GameCharacter Character;

        public Tag(GameCharacter character, string text, string icon, int duration, bool isFading, bool isPutDown) { Character = character; }
        public Tag(GameCharacter character, string text, string icon, int duration, bool isFading, bool isPutDown, Color color, byte position, int size) : this(character, text, icon, duration, isFading, isPutDown) { }
    }

    public class Tags
    {
        public List<Tag> TagList = new List<Tag>();

        public void Update() { }
        public void Dispose() { }
    }
}
