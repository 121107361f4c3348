/*
 * Options menu scene: builds a command list over the title picture, then each frame reads player
 * 1's input to open another scene, cycle the difficulty, or return to the title. The case numbers
 * in Update must follow the order in which LoadSceneContent adds the commands. Changes flagged
 * through InGame.Temp.IsReadyToSave are saved only when leaving through CommandToTitle.
 */
using Galmelio.Edit;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneOptions : SceneBase
    {
        private WindowCommand commandwindow;
        private Sprite title;

        public override void LoadSceneContent()
        {
            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture(Data.System.TitleName);
            title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "Options", 1, true);

            System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>();

            commands.Add("Music Selection");
            // Difficulty 0 shows Cool, 1 shows Chill, and any other value shows Thrill.
            if (InGame.System.Difficulty == 0)
                commands.Add("Difficulty : Cool");
            else if (InGame.System.Difficulty == 1)
                commands.Add("Difficulty : Chill");
            else
                commands.Add("Difficulty : Thrill");
            commands.Add("High-Scores");
            commands.Add("Surprises List");
            commands.Add("Update Shout Texts");
            commands.Add("Change Name:" + InGame.System.Player1Name);
            commands.Add("Change Name:" + InGame.System.Player2Name);
            commands.Add("Awards");
            commands.Add("Credits / Contact");
            commands.Add("Adjust Screen");
            commands.Add("Back to Title");

            commandwindow = new WindowCommand(424, commands);
            commandwindow.X = GalmelioEdit.GameWindowCenterX-commandwindow.Width/2;
            commandwindow.Y = GalmelioEdit.GameWindowCenterY - commandwindow.Height / 2;
            Graphics.Transition(40);
        }

        public override void Dispose()
        {
            commandwindow.Dispose();
            title.Dispose();
            Graphics.Freeze();
        }

        public override void Update()
        {
            commandwindow.Update();
            // Cancel plays the buzzer and leaves through CommandToTitle, so pending changes are
            // still saved.
            if (CustomInput1.Cancel)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                CommandToTitle();
            }

            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                InGame.System.SoundPlay(Data.System.DecisionSoundEffect);
                switch (commandwindow.Index)
                {
                    case 0:
                        Main.Scene = new SceneMusic();
                        break;

                    case 1:
                        // Cycles 0, 1, 2 and back to 0 (2+1=3, and 3%3=0). The entry label is then
                        // rewritten and Refresh redraws the window with it.
                        InGame.System.Difficulty = (InGame.System.Difficulty + 1) % 3;
                        InGame.Temp.IsReadyToSave = true;

                        if (InGame.System.Difficulty == 0)
                            commandwindow.Commands[1] = "Difficulty : Cool";
                        else if (InGame.System.Difficulty == 1)
                            commandwindow.Commands[1] = "Difficulty : Chill";
                        else
                            commandwindow.Commands[1] = "Difficulty : Thrill";

                        commandwindow.Refresh();
                        break;

                    case 2:
                        Main.Scene = new SceneBestScores();
                        break;

                    case 3:
                        Main.Scene = new ScenePowers();
                        break;

                    case 4:
                        Main.Scene = new SceneShoutMenu();
                        break;

                    case 5:
                        // ChosenPlayer tells ScenePlayerName which player's name to edit.
                        InGame.Temp.ChosenPlayer = InGame.Player1;
                        Main.Scene = new ScenePlayerName();
                        break;

                    case 6:
                        InGame.Temp.ChosenPlayer = InGame.Player2;
                        Main.Scene = new ScenePlayerName();
                        break;

                    case 7:
                        Main.Scene = new SceneAwards();
                        break;

                    case 8:
                        Main.Scene = new SceneCredits();
                        break;

                    case 9:
                        Main.Scene = new SceneAdjustScreen();
                        break;

                    case 10:
                        CommandToTitle();
                        break;
                }
            }
        }

        /// <summary>
        /// Starts a save only when changes are pending and clears the flag so the same changes are
        /// not saved twice, then switches to the title scene.
        /// </summary>
        public void CommandToTitle()
        {
            if (InGame.Temp.IsReadyToSave)
            {
                Storage.StartSaving();
                InGame.Temp.IsReadyToSave = false;
            }

            InGame.System.SoundPlay(Data.System.DecisionSoundEffect);
            Main.Scene = new SceneTitle();
        } 
    }
}
