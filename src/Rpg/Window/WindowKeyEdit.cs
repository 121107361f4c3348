/*
 * Holds a capped string that is typed one piece at a time and draws it on one window row with
 * three separator dashes. Add and Back change Name and Index together, so Index tracks how many
 * pieces have been added. Refresh redraws the whole row after every change.
 */
using System;
using Galmelio.Run;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Window
{
    public class WindowKeyEdit : WindowBase
    {
		public int Index = 0;
        private int maxChar = 0;
        public string Name = string.Empty;		
        const int STEP = 24;
		
        public WindowKeyEdit(int maxChar)
           : base(0, 0, 640, 128)
        {
            this.Contents = new Bitmap(this.Width - 32, this.Height - 32);
            this.maxChar = maxChar;
            this.Index = 0;
            this.Refresh();
        }
        public void RestoreDefault()
        {
            this.Name = string.Empty;
            this.Index = 0;
            Refresh();
        }
        public void Add(string character)
        {
            // Input is dropped once Index reaches the capacity given to the constructor, and an
            // empty string never advances Index.
            if (Index < maxChar && character != "")
            {
                this.Name += character;
                this.Index++;
                Refresh();
            }
        }
        public void Back()
        {
            if (Index > 0)
            {
                char[] c = Name.ToCharArray();
                Name = "";
                for (int i = 0; i < c.Length - 1; i++)
                    this.Name += c[i];
                
                this.Index--;
                Refresh();
            }
        }
        public void Refresh()
        {
            this.Contents.Clear();
			
			char[] letters = this.Name.ToCharArray();
			
			// Letters start at x = 320 - maxChar*14 and move right by STEP pixels each, while the
			// dashes sit at 2, 6 and 10 steps plus 12. With maxChar 12, letters fall at 152, 176,
			// 200 and onward, and the dashes fall at 212, 308 and 404.
			this.Contents.DrawText(320 - maxChar * 14 + 2 * STEP + 12, 32, STEP, 32, "-", 1);
            this.Contents.DrawText(320 - maxChar * 14 + 6 * STEP + 12, 32, STEP, 32, "-", 1);
            this.Contents.DrawText(320 - maxChar * 14 + 10 * STEP + 12, 32, STEP, 32, "-", 1);
            for(int i = 0; i < this.Name.Length; i++)
			{
                this.Contents.DrawText(320 - maxChar * 14 + i * STEP, 32, STEP, 32, letters[i].ToString(), 1);
			}
        }
        public void Update()
        {
            base.Update();
        }
    }
}
