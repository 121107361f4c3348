using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galmelio.Play.Rpg.Window
{
#if WINDOWS || XBOX
    [System.Reflection.Obfuscation(Exclude = true)]
#endif
    public class WindowNameInput : WindowBase
    {
        #region Constants

        const int COLUMN = 5;
        const int ROW = 7;
        const int SIZE = 44;

        public readonly string[] CharacterTable = new string[] { 
            "A", "B", "C", "D", "E",
            "F", "G", "H", "I", "J",
            "K", "L", "M", "N", "O",
            "P", "Q", "R", "S", "T",
            "U", "V", "W", "X", "Y",
            "Z", "!", "?", "(", ")",
            "Ok", "", "Del", "", "Out"
        };

        #endregion

        #region Private Variables

        private Vector2 position = new Vector2(0, 0);

        #endregion

        #region Variables

        public int Index;

        private Vector2 Position
        {
            get { return position; }
            set
            {
                // if Ok
                if (position.Y == 6)
                {
                    if (position.X == 0 && value.X == 1
                        || position.X == 2 && value.X == 3)
                        value.X += 1;
                    if (position.X == 2 && value.X == 1
                        || position.X == 4 && value.X == 3)
                        value.X -= 1;
                }
                if (value.X < 0)
                    value.X += COLUMN;
                if (value.Y < 0)
                    value.Y += ROW;
                position = new Vector2((int)value.X % COLUMN, (int)value.Y % ROW);
                if (position == new Vector2(1, 6))
                    position = new Vector2(0, 6);
                if (position == new Vector2(3, 6))
                    position = new Vector2(2, 6);
            }
        }

        public string Character { get { return CharacterTable[(int)(position.X + position.Y * COLUMN)]; } }

        #endregion

        #region Constructor

        public WindowNameInput()
            : base(64, 128, 252, 340)
        {
            Contents = new Bitmap(Width - 32, Height - 32); // replacing standard border
            this.Index = 0;
            Refresh();
            UpdateCursorRect();

            Viewport = Graphics.Background;
        }

        #endregion

        #region Methods

        public void Refresh()
        {
            this.Contents.Clear();
            for (int i = 0; i < this.CharacterTable.Length; i++)
            {
                int x = (i % COLUMN) * SIZE;
                int y = (i / COLUMN) * SIZE;
                this.Contents.DrawText(x, y, SIZE, SIZE, this.CharacterTable[i], 1);
            }
        }

        public void UpdateCursorRect()
        {
            int x = (int)(this.Position.X * SIZE);
            int y = (int)(this.Position.Y * SIZE);
            this.CursorRect.Set(x, y, SIZE, SIZE);
        }

        public void Update()
        {
            base.Update(); // call update for superclass

            if (CustomInput1.TriggerRight)
            {
                Audio.SoundEffectPlay(Data.System.CursorSoundEffect);
                Position += new Vector2(1, 0);
            }
            if (CustomInput1.TriggerLeft)
            {
                Audio.SoundEffectPlay(Data.System.CursorSoundEffect);
                Position += new Vector2(-1, 0);
            }
            if (CustomInput1.TriggerDown)
            {
                Audio.SoundEffectPlay(Data.System.CursorSoundEffect);
                Position += new Vector2(0, 1);
            }
            if (CustomInput1.TriggerUp)
            {
                Audio.SoundEffectPlay(Data.System.CursorSoundEffect);
                Position += new Vector2(0, -1);
            }

            UpdateCursorRect();
        }

        #endregion
    }
}
