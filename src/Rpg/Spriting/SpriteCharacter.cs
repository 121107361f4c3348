/*
 * Draws a character on the map: the cell of its 4x4 sheet (Characters/CharacterName) that Pattern
 * (column) and Dir (row Dir/2-1) pick, with the cell's bottom centre on the character's screen
 * point. An erased event is hidden. When the character's AnimationId is set, the sprite takes it
 * (setting it back to 0) and plays that animation of Data.Animations over the character, one cell
 * every FRAME_TIME frames; AnimationDuration counts the frames left.
 */
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Spriting
{
    public class SpriteCharacter : Sprite
    {
        const int FRAME_TIME = 3;
        const int ANIMATION_Z = 800;

        public GameCharacter Character;
        public int AnimationDuration;

        private string characterName;
        private Sprite animationSprite;
        private Animation animation;
        private int animationLength;

        public SpriteCharacter(Viewport viewport, GameCharacter character)
            : base(viewport)
        {
            Character = character;
            animationSprite = new Sprite(viewport);
            animationSprite.IsVisible = false;
            Update();
        }

        public void Update()
        {
            if (Character.CharacterName != characterName)
            {
                characterName = Character.CharacterName;
                Bitmap = characterName == "" ? null : Cache.Character(characterName);
            }
            int cellHeight = 0;
            if (Bitmap != null)
            {
                int cellWidth = Bitmap.Width / 4;
                cellHeight = Bitmap.Height / 4;
                SourceRect = new Rectangle(Character.Pattern * cellWidth, (Character.Dir / 2 - 1) * cellHeight, cellWidth, cellHeight);
                Ox = cellWidth / 2;
                Oy = cellHeight;
            }
            X = Character.ScreenX;
            Y = Character.ScreenY;
            Z = Character.ScreenZ();
            ZoomX = Character.ZoomX;
            ZoomY = Character.ZoomY;
            Opacity = (byte)Character.Opacity;
            BlendType = Character.BlendType;
            GameEvent ev = Character as GameEvent;
            IsVisible = ev == null || !ev.IsErased;

            if (Character.AnimationId != 0)
            {
                animation = Data.Animations[Character.AnimationId];
                Character.AnimationId = 0;
                animationSprite.Bitmap = Cache.Animation(animation.PictureName);
                animationSprite.Ox = animation.CellWidth / 2;
                animationSprite.Oy = animation.CellHeight / 2;
                animationLength = animation.FrameCount * FRAME_TIME;
                AnimationDuration = animationLength;
            }
            UpdateAnimation(cellHeight);
        }

        /// <summary>
        /// Shows the animation's current cell centred on the character, or hides it when done.
        /// </summary>
        private void UpdateAnimation(int cellHeight)
        {
            if (AnimationDuration == 0)
            {
                animationSprite.IsVisible = false;
                return;
            }
            int frame = (animationLength - AnimationDuration) / FRAME_TIME;
            int columns = System.Math.Max(1, animationSprite.Bitmap.Width / animation.CellWidth);
            animationSprite.SourceRect = new Rectangle(frame % columns * animation.CellWidth, frame / columns * animation.CellHeight,
                animation.CellWidth, animation.CellHeight);
            animationSprite.X = Character.ScreenX;
            animationSprite.Y = Character.ScreenY - cellHeight / 2;
            animationSprite.Z = ANIMATION_Z;
            animationSprite.ZoomX = Character.AnimationZoom / 100f;
            animationSprite.ZoomY = Character.AnimationZoom / 100f;
            animationSprite.IsVisible = true;
            AnimationDuration--;
        }

        protected override void Dispose(bool disposing)
        {
            animationSprite.Dispose();
            base.Dispose(disposing);
        }
    }
}
