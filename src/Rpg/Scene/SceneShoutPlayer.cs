/*
 * Lets the chosen player pick one of their shout phrases from a list and retype it on an on-screen
 * keyboard. The isUpdatingShout flag splits Update into two modes. In list mode the command window
 * takes input. In edit mode the keyboard takes input, and the typed text is copied live into the
 * selected list entry. chosenIndex and rememberShout hold the entry being edited, so leaving
 * without confirming can restore it. The list is written back to the player's shout array only in
 * Dispose, after the trailing menu entry is removed.
 */
using System;
using System.Collections.Generic;
using Galmelio.Run;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneShoutPlayer : SceneBase
    {
        /// <summary>
        /// This value is passed to the edit window, but appending in this scene auto-confirms at 12
        /// characters instead.
        /// </summary>
        const int MAX_CHAR = 15;
		
        private bool isUpdatingShout = false;
        private Sprite title;
        private WindowCommand commandwindow;
        private WindowKeyEdit editWindow;
        private WindowNameInput inputWindow;
        private int chosenIndex = 0;
        private string rememberShout = string.Empty;

        public override void LoadSceneContent()
        {
            this.title = new Sprite(Graphics.Background);
            this.title.Z = 0;
            this.title.Bitmap = Cache.Picture(Game.Data.System.TitleName);
            this.title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "Change Shout", (int)AlignmentStyle.Center, true);
            List<string> commands = new List<string>();
            foreach (string str in Game.InGame.Temp.ChosenPlayer == Game.InGame.Player1 ? Game.InGame.System.ShoutPlayer1 : Game.InGame.System.ShoutPlayer2)
                commands.Add(str);
            // This extra entry must stay last, because list mode treats the final index as the
            // exit choice and Dispose strips the last item before saving.
            commands.Add("Back to Shout Menu");
            this.commandwindow = new WindowCommand(360, commands);
            this.commandwindow.Contents.Font.Size = 16;
            this.commandwindow.X = GalmelioEdit.GameWindowCenterX - this.commandwindow.Width / 2;
            this.commandwindow.Y = GalmelioEdit.GameWindowCenterY - this.commandwindow.Height / 2;
            this.editWindow = new WindowKeyEdit(MAX_CHAR);
            this.editWindow.IsVisible = false;
            this.inputWindow = new WindowNameInput();
            this.inputWindow.IsVisible = false;
            Graphics.Transition(40);
        }

        public override void Dispose()
        {
            this.title.Dispose();
            // Drops the "Back to Shout Menu" entry added at load, so only phrases are stored. For
            // example, two shouts give three commands, and two are written back.
            commandwindow.Commands.RemoveAt(commandwindow.Commands.Count-1);
            if(Game.InGame.Temp.ChosenPlayer == Game.InGame.Player1)
                Game.InGame.System.ShoutPlayer1 = commandwindow.Commands.ToArray();
            else
                Game.InGame.System.ShoutPlayer2 = commandwindow.Commands.ToArray();
            this.commandwindow.Dispose();
            this.editWindow.Dispose();
            this.inputWindow.Dispose();
            Graphics.Freeze();
        }

        public override void Update()
        {
            if (this.isUpdatingShout)
            {
                this.editWindow.IsVisible = true;
                this.inputWindow.IsVisible = true;
                this.editWindow.Update();
                // Overwrites the selected entry every frame with the text typed so far. Since
                // editWindow.Name is cleared after each edit, the entry shows empty when editing
                // starts until something is typed.
                this.commandwindow.Commands[chosenIndex] = this.editWindow.Name;
                this.inputWindow.Update();

                if (CustomInput1.Cancel)
                {
                    this.isUpdatingShout = false;
                    this.editWindow.Name = "";
                    // Restores the phrase saved when editing began, which undoes the live preview.
                    this.commandwindow.Commands[chosenIndex] = this.rememberShout;
                    this.commandwindow.Refresh();
                }
                if (CustomInput1.Confirm || CustomInput1.Action)
                {
                    Game.InGame.System.SoundPlay(Game.Data.System.CursorSoundEffect);
                    if (inputWindow.Character == "Ok")
                    {
                        Game.InGame.Temp.IsReadyToSave = true;
                        Game.InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
                        // Only Ok and the 12-character auto-commit keep the typed text, while Out
                        // and Cancel put rememberShout back.
                        this.commandwindow.Commands[chosenIndex] = this.editWindow.Name;
                        this.isUpdatingShout = false;
                        this.editWindow.Name = "";
                        this.commandwindow.Refresh();
                    }
                    else if (inputWindow.Character == "Out")
                    {
                        Game.InGame.System.SoundPlay(Game.Data.System.CancelSoundEffect);
                        this.isUpdatingShout = false;
                        this.editWindow.Name = "";
                        this.editWindow.Refresh();
                        this.commandwindow.Commands[chosenIndex] = this.rememberShout;
                        this.commandwindow.Refresh();
                    }
                    else if (inputWindow.Character == "Del")
                    {
                        Game.InGame.System.SoundPlay(Game.Data.System.BuzzerSoundEffect);
                        // This guard stops Substring from getting a negative length when nothing
                        // has been typed.
                        if (this.editWindow.Name.Length > 0)
                            this.editWindow.Name = this.editWindow.Name.Substring(0, this.editWindow.Name.Length - 1);
                        this.editWindow.Refresh();
                    }
                    else
                    {
                        this.editWindow.Name += inputWindow.Character;
                        this.editWindow.Refresh();
                        // Reaching 12 characters commits the phrase exactly as Ok does.
                        if (this.editWindow.Name.Length == 12)
                        {
                            Game.InGame.Temp.IsReadyToSave = true;
                            Game.InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
                            this.commandwindow.Commands[chosenIndex] = this.editWindow.Name;
                            this.isUpdatingShout = false;
                            this.editWindow.Name = "";
                            this.commandwindow.Refresh();
                        }
                        else
                        {
                            Game.InGame.System.SoundPlay(Game.Data.System.CursorSoundEffect);
                        }
                    }                    
                }
            }
            else
            {
                // In list mode only the command window reads input, and the keyboard windows are
                // hidden.
                this.commandwindow.Update();
                this.editWindow.IsVisible = false;
                this.inputWindow.IsVisible = false;
                if (CustomInput1.Confirm || CustomInput1.Action)
                {
                    Game.InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
                    // Every index except the last opens that phrase for editing, and the last one
                    // returns to the shout menu.
                    if (this.commandwindow.Index < this.commandwindow.Commands.Count - 1)
                    {
                        this.isUpdatingShout = true;
                        this.chosenIndex = commandwindow.Index;
                        // Kept so that Cancel and Out can restore the phrase after the live
                        // preview has overwritten it.
                        this.rememberShout = this.commandwindow.Commands[chosenIndex];
                    }
                    else
                    {
                        Main.Scene = new SceneShoutMenu();
                    }
                }
            }
        }
    }
}
