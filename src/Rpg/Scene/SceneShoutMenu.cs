/*
 * Menu for choosing whose shouts to edit: a title picture with "Shout Menu" drawn on it, and a
 * centered command window with one entry per player plus a return entry. Choosing a player stores
 * it in InGame.Temp.ChosenPlayer and switches to SceneShoutPlayer; cancelling or choosing the last
 * entry goes back to SceneOptions.
 */
using System.Collections.Generic;
using Galmelio.Run;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneShoutMenu : SceneBase
    {
        WindowCommand commandwindow;
        Sprite title;

        public override void LoadSceneContent()
        {
            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture(Data.System.TitleName);
            title.Bitmap.DrawText(0, 0, Edit.GalmelioEdit.GameWindowWidth, 32, "Shout Menu", 1);

            List<string> commands = new List<string>();
            commands.Add(InGame.System.Player1Name + " Shouts");
            commands.Add(InGame.System.Player2Name + " Shouts");
            commands.Add("Back to Option");

            commandwindow = new WindowCommand(368, commands);
            commandwindow.Contents.Font.Size = 16;
            // Centering subtracts half the window's size from the window center, for the 368-wide
            // window and the height its three rows give.
            commandwindow.X = Edit.GalmelioEdit.GameWindowCenterX - commandwindow.Width / 2;
            commandwindow.Y = Edit.GalmelioEdit.GameWindowCenterY - commandwindow.Height / 2;

            //fade in
            Graphics.Transition(20 * 2);
        }

        public override void Dispose()
        {
            commandwindow.Dispose();
            title.Dispose();
            Galmelio.Run.Graphics.Freeze();
        }

        public override void Update()
        {
            // The window updates first, so Index already reflects this frame's cursor move when
            // the confirm check reads it.
            commandwindow.Update();

            if (CustomInput1.Cancel == true)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                Main.Scene = new SceneOptions();
            }

            if (CustomInput1.Confirm || CustomInput1.Action == true)
            {
                InGame.System.SoundPlay(Data.System.DecisionSoundEffect);
                switch (commandwindow.Index)
                {
                    case 0:
                        // ChosenPlayer is set before the scene change, which is how the choice is
                        // passed on.
                        InGame.Temp.ChosenPlayer = InGame.Player1;
                        Main.Scene = new SceneShoutPlayer();
                        break;
                    case 1:
                        InGame.Temp.ChosenPlayer = InGame.Player2;
                        Main.Scene = new SceneShoutPlayer();
                        break;
                    case 2:
                        Main.Scene = new SceneOptions();
                        break;
                }
            }
        }
    }
}
