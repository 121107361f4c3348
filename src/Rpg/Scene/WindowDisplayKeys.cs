/*
 * Shows a fixed, centred table that pairs each action label with both players' controller buttons.
 * The constructor draws it once through Refresh. Columns sit at x 0, 160 and 320, under a header
 * row.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Scene
{
    public class WindowDisplayKeys : WindowBase
    {
        /// <summary>
        /// These labels follow the order of the button arrays, and Refresh reads them with the same
        /// index, so there must be one for every GameKeys element.
        /// </summary>
        List<string> commands;

        // Constructor
        public WindowDisplayKeys()
            : base(0, 0, 512, 320)
        {
            Contents = new Bitmap(Width - 32, Height - 32);
            Contents.Font.Size = 14;
            Contents.Font.Color = Color.White;
            X = ((GalmelioEdit.GameWindowWidth - this.Width) / 2);
            Y= ((GalmelioEdit.GameWindowHeight - this.Height) / 2);

            Opacity = 255;

            commands = new List<string>() { "Start/Pause", "Cancel", "Jump", "Push", "Power", "Move Left", "Move Right", "Shout" };
            Refresh();
        }

        public void Refresh()
        {
            // Clearing first lets Refresh run again without new text landing on old.
            Contents.ClearTexts();

            Contents.Font.Color = Color.Yellow;
            Contents.DrawText(new Rectangle(0, 0, 128, 28),"Buttons", 0, true);
            Contents.DrawText(new Rectangle(160, 0, 128, 14),"Player1", 0, true);
            Contents.DrawText(new Rectangle(320, 0, 128, 14),"Player2", 0, true);

            Contents.Font.Color = Color.White;

            // Row i is drawn at y = i*32+32, so the first binding (i = 0) lands at 32, just below
            // the header.
            for (int i = 0; i < CustomInput1.GameKeys.Length; i++)
            {
                // Only player one's binding is checked; for a left-stick direction both columns
                // read "Left Stick" and player two's button is not shown.
                if (CustomInput1.GameButtons[i].ToString() == "LeftThumbstickLeft"
                    || CustomInput1.GameButtons[i].ToString() == "LeftThumbstickRight")
                {
                    Contents.DrawText(new Rectangle(160, i * 32 + 32, 128, 28), "Left Stick", 0, true);
                    Contents.DrawText(new Rectangle(320, i * 32 + 32, 128, 28), "Left Stick", 0, true);
                }
                else
                {
                    Contents.DrawText(new Rectangle(160, i * 32 + 32, 128, 28), CustomInput1.GameButtons[i].ToString(), 0, true);
                    Contents.DrawText(new Rectangle(320, i * 32 + 32, 128, 28), CustomInput2.GameButtons[i].ToString(), 0, true);
                }

                Contents.DrawText(new Rectangle(0, i * 32 + 32,128, 28), commands[i], 0, true);
            }
        }
    }
}
