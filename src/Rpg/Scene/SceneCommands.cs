/*
 * Shows a centered table of each action's gamepad button for both players, and returns to the
 * title scene on any confirm, action or cancel input from either player. The scene creates
 * WindowKeys when content loads, updates it every frame, and disposes it before freezing the
 * graphics. WindowKeys builds its table once, from the public binding arrays of CustomInput1 and
 * CustomInput2.
 */
using System.Collections.Generic;
using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneCommands : SceneBase
    {
        private WindowKeys commandKeys;

        public override void LoadSceneContent()
        {
            commandKeys = new WindowKeys();
            Graphics.Transition(40);
        }

        public override void Dispose()
        {
            commandKeys.Dispose();
            Graphics.Freeze();
        }

        public override void Update()
        {
            // Update windows
            commandKeys.Update();

            // Pressed B?
            if (CustomInput1.Cancel || CustomInput2.Cancel)
            {
                // Only the cancel path plays the buzzer. Both checks run in the same frame without
                // else, so a simultaneous confirm just assigns a second new SceneTitle.
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                Main.Scene = new SceneTitle();
            }

            if (CustomInput1.Confirm || CustomInput2.Confirm ||
                CustomInput1.Action || CustomInput2.Action)
            {
                Main.Scene = new SceneTitle();
            }
        }
    }

    public class WindowKeys : WindowBase
    {
        private List<string> commands;

        public WindowKeys()
            : base(0, 0, 512, 320)
        {
            // Contents is 32 pixels smaller than the frame in each dimension, 480 by 288.
            // Centering example: in a 640-wide game window, X is (640 - 512) / 2 = 64.
            Contents = new Bitmap(Width - 32, Height - 32);
            Contents.Font.Size = 14;
            Contents.Font.Color = Color.White;
            X = (GalmelioEdit.GameWindowWidth - Width) / 2;
            Y = (GalmelioEdit.GameWindowHeight - Height) / 2;
            Opacity = 255;
            // Labels follow the CustomInput slot constants, so commands[i] names the action bound
            // at GameButtons[i].
            commands = new List<string>()
                {
                    "Start/Pause",
                    "Cancel",
                    "Jump",
                    "Push",
                    "Power",
                    "Move Left",
                    "Move Right",
                    "Shout"
                };
            Refresh();
        }

        public void Refresh()
        {
            Contents.ClearTexts();
            Contents.Font.Color = Color.Yellow;
            Contents.DrawText(new Rectangle(0, 0, 128, 28), "Buttons", 0, true);
            Contents.DrawText(new Rectangle(160, 0, 128, 14), "Player1", 0, true);
            Contents.DrawText(new Rectangle(320, 0, 128, 14), "Player2", 0, true);
            Contents.Font.Color = Color.White;

            // Bounded by player 1's key count, yet also indexes commands and both button arrays,
            // so every one of them needs at least that many entries. Row i sits at y = 32 + 32i:
            // the eighth row (i = 7) starts at 256, and its 28-pixel box ends at 284, inside the
            // 288-pixel contents.
            for (int i = 0; i < CustomInput1.GameKeys.Length; i++)
            {
                // Matches on the enum name text and checks only player 1's button, then writes the
                // same label into both player columns.
                if (CustomInput1.GameButtons[i].ToString() == "LeftThumbstickLeft" ||
                    CustomInput1.GameButtons[i].ToString() == "LeftThumbstickRight")
                {
                    Contents.DrawText(new Rectangle(160, i * 32 + 32, 128, 28), "Left Stick", 0, true);
                    Contents.DrawText(new Rectangle(320, i * 32 + 32, 128, 28), "Left Stick", 0, true);
                }
                else
                {
                    Contents.DrawText(new Rectangle(160, i * 32 + 32, 128, 28), CustomInput1.GameButtons[i].ToString(), 0, true);
                    Contents.DrawText(new Rectangle(320, i * 32 + 32, 128, 28), CustomInput2.GameButtons[i].ToString(), 0, true);
                }
                
                Contents.DrawText(new Rectangle(0, i * 32 + 32, 128, 28), commands[i], 0, true);
            }
        }
    }
}
