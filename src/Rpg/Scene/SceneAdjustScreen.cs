/*
 * Lets either gamepad resize the game's visible screen area to fit the TV, over a full-screen help
 * window, and then returns to the title screen. Each D-pad press changes InGame.System.SafeArea by
 * 0.01, kept between 0.6 and 1, and marks the settings as changed. The value is then copied to
 * GalmelioEdit.SafeArea. Cancel or confirm on either pad saves only if something changed, then
 * goes to SceneTitle. Dispose releases the window and freezes graphics for the next transition.
 */
using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneAdjustScreen : SceneBase
    {
        WindowBase helpWindow; // help window

        public override void LoadSceneContent()
        {
            
            this.helpWindow = new WindowBase(0, 0, GalmelioEdit.GameWindowWidth, GalmelioEdit.GameWindowHeight);
            this.helpWindow.Contents = new Bitmap(GalmelioEdit.GameWindowWidth, GalmelioEdit.GameWindowHeight);
             
            // draw help  
            this.helpWindow.Contents.Font.Color = Color.White;
            this.helpWindow.Contents.Font.Size = 32;

            this.helpWindow.Contents.DrawText(0, 32 * 2, GalmelioEdit.GameWindowWidth, 32, "Adjust Game Area to your TV", 1, true);
            this.helpWindow.Contents.DrawText(0, 128, GalmelioEdit.GameWindowWidth, 32, "DPad Up to Zoom In", 1, true);
            this.helpWindow.Contents.DrawText(0, 192, GalmelioEdit.GameWindowWidth, 32, "DPAd Down to Zoom Out", 1, true);
            this.helpWindow.Contents.DrawText(0, 256, GalmelioEdit.GameWindowWidth, 32, "Start to Exit", 1, true);

            Graphics.Transition(40);
        }

        public override void Dispose()
        {
            this.helpWindow.Dispose();
            Graphics.Freeze();
        }

        public override void Update()
        {
            helpWindow.Update();

            // pads 1 and 2
            if (Pad.IsPressed(Buttons.DPadUp) || Pad2.IsPressed(Buttons.DPadUp))
            {
                InGame.Temp.IsReadyToSave = true;
                // Capped at 1, so from 0.995 the result is 1 rather than 1.005.
                InGame.System.SafeArea = System.Math.Min(1, InGame.System.SafeArea + 0.01f);
            }

            if (Pad.IsPressed(Buttons.DPadDown) || Pad2.IsPressed(Buttons.DPadDown))
            {
                InGame.Temp.IsReadyToSave = true;
                // Floored at 0.6, so the area never shrinks below 60 percent, however often Down
                // is pressed.
                InGame.System.SafeArea = System.Math.Max(0.6f, InGame.System.SafeArea - 0.01f);
            }


            // Copied every frame, so a change shows at once, while InGame.System keeps the value
            // that gets saved.
            GalmelioEdit.SafeArea = InGame.System.SafeArea;

            // cancel and confirm
            if (CustomInput1.Cancel || CustomInput1.Confirm || CustomInput2.Cancel || CustomInput2.Confirm)
            {
                // A save starts only when a press changed the area, and clearing the flag prevents
                // a second save.
                if (InGame.Temp.IsReadyToSave)
                {
                    // save settings
                    Storage.StartSaving();
                    InGame.Temp.IsReadyToSave = false;
                }

                Main.Scene = new SceneTitle();
            }
        }
    }
}
