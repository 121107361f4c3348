/*
 * Builds a static screen listing the special powers: a title banner plus a centred window drawn
 * once with one row per power, showing its icon, its name in yellow and its description in white.
 * Update polls only player one's input. Cancel and confirm both return to the options scene and
 * differ only in the sound played.
 */
using System;
using Microsoft.Xna.Framework;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Utils;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Scene
{
    public class ScenePowers : SceneBase
    {
        private const int FONT_SIZE = 24;
        private WindowBase window;
        private Sprite title;

        public override void LoadSceneContent()
        {

            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture(Game.Data.System.TitleName);
            title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "Surprises", 1, true);

            // Allows 28 px per PowerNames entry, the row pitch used below, plus the window's 32 px
            // border; entry 0 is never drawn, so one row's height is spare.
            int height = Game.InGame.Temp.PowerNames.Length * 28 + 32;

            window = new WindowBase(0, 0, 32 * 26, height);
            window.Contents = new Bitmap(window.Width - 32, window.Height - 32);
            window.Viewport = Graphics.Background;
            window.X = ((GalmelioEdit.GameWindowWidth - window.Width) / 2);
            window.Y = ((GalmelioEdit.GameWindowHeight - window.Height) / 2);
            window.Contents.Font.Size = 20;

            #region Powerover
            
            Bitmap icons = Cache.Picture("PowerIcons");
            
            // Starting at 1 skips entry 0 of PowerNames and PowerDesc; PowerDesc needs at least as
            // many entries as PowerNames.
            for (int i = 1; i < Game.InGame.Temp.PowerNames.Length; i++)
            {
                // Row i sits at y = (i-1)*28, and its icon comes from a sheet four 32 px icons
                // wide: for i = 6, index 5 reads from (32, 32), the second column of the second
                // row.
                window.Contents.Blit(0, i * 28 - 28, icons, new Rectangle((i-1) % 4 * 32, (i-1) / 4 * 32, 32, 32));
                window.Contents.Font.Color = Color.Yellow;
                window.Contents.DrawText(new Rectangle(32, i * 28 - 28, 256, 20), Game.InGame.Temp.PowerNames[i], 0, true);
                window.Contents.Font.Color = Color.White;
                window.Contents.DrawText(new Rectangle(32 * 9, i * 28 - 28, 512, 20), Game.InGame.Temp.PowerDesc[i], 0, true);
            }
            #endregion
            

            // Called after all drawing, so the finished screen is what appears.
            Graphics.Transition(40);
        }

        public override void Dispose()
        {
            window.Dispose();
            title.Dispose();
            Graphics.Freeze();
        }

        public override void Update()
        {
            window.Update();

           if (CustomInput1.Cancel)
           {
               Game.InGame.System.SoundPlay(Game.Data.System.BuzzerSoundEffect);
              Main.Scene = new SceneOptions();
          }

            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                Game.InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
                Main.Scene = new SceneOptions();
            }
        }
    }
}
