/*
 * Shows the game timer as a red MM:SS label near the top centre, and the label is visible only
 * while the system timer is working. Temp.Timer is divided by 60 to get whole seconds, so a value
 * of 7380 gives 123 seconds and draws 02:03.
 */
using Galmelio.Run;
using Galmelio.Edit;

namespace Galmelio.Play.Rpg.Spriting
{
    public class SpriteTimer : Sprite
    {
        private int totalSec = 0;

        public SpriteTimer()
            : base()
        {
            this.Bitmap = new Bitmap(240, 48);
            this.Center();
            this.Bitmap.Font.Name = GalmelioEdit.DefaultFont;
            this.Bitmap.Font.Size = 48;
            this.X = GalmelioEdit.GameWindowCenterX;
            this.Y = 120;
            this.Z = 500;
            this.Update();
        }
		
		public void Update()
		{
            this.IsVisible = Rpg.Game.InGame.System.IsTimerWorking;
            // The label is redrawn only when the whole-second count changes. Because totalSec
            // starts at 0, nothing is drawn until that count first differs from 0.
            if (Rpg.Game.InGame.Temp.Timer / 60 != this.totalSec)
            {
                this.Bitmap.ClearTexts();
                this.totalSec = Rpg.Game.InGame.Temp.Timer / 60;
                int min = this.totalSec / 60;
                int sec = this.totalSec % 60;
                this.Bitmap.Font.Color = Microsoft.Xna.Framework.Color.Red;
                this.Bitmap.DrawText(this.Bitmap.Rect, min.ToString("D2") + ":" + sec.ToString("D2"), (int)AlignmentStyle.Center, true);                
            }
		}
    }
}
