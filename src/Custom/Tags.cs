/*
 * Tag: a text and/or icon (Icons/name) that GameSystem.Tag queues above a character: points,
 * names, shouts, powers, awards. Tags: the queue (TagList); Update shows each new tag as a
 * SpriteTag over its character (Position lifts it by rows of its own height), keeps it for its
 * Duration in frames, lets it rise unless it is put down, then fades it out (or drops it at once
 * when it does not fade) and removes it from the list.
 */
using System;
using System.Collections.Generic;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Spriting;
using Galmelio.Run;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Custom
{
    public class Tag
    {
        public GameCharacter Character;
        public string Text;
        public string Icon;
        public int Duration;
        public bool IsFading;
        public bool IsPutDown;
        public Color Color = Color.White;
        public byte Position;
        public int Size = GalmelioEdit.DefaultFontSize;

        public Tag(GameCharacter character, string text, string icon, int duration, bool isFading, bool isPutDown)
        {
            Character = character;
            Text = text;
            Icon = icon;
            Duration = duration;
            IsFading = isFading;
            IsPutDown = isPutDown;
        }

        public Tag(GameCharacter character, string text, string icon, int duration, bool isFading, bool isPutDown, Color color, byte position, int size)
            : this(character, text, icon, duration, isFading, isPutDown)
        {
            Color = color;
            Position = position;
            Size = size;
        }
    }

    public class Tags
    {
        const int Z = 900;
        const int FADE = 8;

        public List<Tag> TagList = new List<Tag>();
        private List<SpriteTag> sprites = new List<SpriteTag>();

        public void Update()
        {
            foreach (Tag tag in TagList)
                if (!sprites.Exists(s => s.TagData == tag))
                    sprites.Add(Show(tag));

            for (int i = sprites.Count - 1; i >= 0; i--)
            {
                SpriteTag sprite = sprites[i];
                Tag tag = sprite.TagData;
                if (tag.Duration > 0)
                    tag.Duration--;
                else if (tag.IsFading && sprite.Opacity > FADE)
                    sprite.Opacity -= FADE;
                else
                {
                    sprite.Dispose();
                    sprites.RemoveAt(i);
                    TagList.Remove(tag);
                    continue;
                }
                if (!tag.IsPutDown && Graphics.FrameCount % 2 == 0)
                    sprite.Y--;
            }
        }

        /// <summary>
        /// Makes the tag's sprite: the icon, if any, with the text centred over it.
        /// </summary>
        private SpriteTag Show(Tag tag)
        {
            Bitmap icon = tag.Icon == "" ? null : Cache.Icon(tag.Icon);
            int width = Math.Max(1, Math.Max(icon == null ? 0 : icon.Width, tag.Text.Length * tag.Size));
            int height = Math.Max(icon == null ? 0 : icon.Height, tag.Size + 8);
            Bitmap bitmap = new Bitmap(width, height);
            if (icon != null)
                bitmap.Blit((width - icon.Width) / 2, (height - icon.Height) / 2, icon, icon.Rect);
            bitmap.Font.Size = tag.Size;
            bitmap.Font.Color = tag.Color;
            bitmap.DrawText(0, 0, width, height, tag.Text, 1, true);

            SpriteTag sprite = new SpriteTag(tag);
            sprite.Bitmap = bitmap;
            sprite.Ox = width / 2;
            sprite.Oy = height * (tag.Position + 1) + tag.Character.CollisionHeight;
            sprite.Z = Z;
            return sprite;
        }

        public void Dispose()
        {
            foreach (SpriteTag sprite in sprites)
                sprite.Dispose();
            sprites.Clear();
            TagList.Clear();
        }
    }
}
