/*
 * Lets the chosen player edit their name on an on-screen keyboard, then stores it in that player's
 * slot and switches to the options scene. The edit and input windows are created hidden. Each
 * frame, the keyboard's current Character decides whether to finish, abandon, delete or append.
 * Every exit goes through CommandToOption, which stores editWindow.Name for the player. Abandoning
 * therefore first copies the player's stored name back into editWindow.
 */
using System;
using Galmelio.Run;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Scene
{
    public class ScenePlayerName : SceneBase
    {
		/// <summary>
		/// An append that brings the name to exactly this length finishes editing and sets the
		/// ready-to-save flag.
		/// </summary>
		const int MAX_CHAR = 15;
        
        private WindowKeyEdit editWindow;
        private Sprite title;
        private WindowNameInput inputWindow;

        public override void LoadSceneContent()
        {
            this.title = new Sprite(Graphics.Background);
            this.title.Z = 0;
            this.title.Bitmap = Cache.Picture(Game.Data.System.TitleName);
            this.title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "Change Name", (int)AlignmentStyle.Center, true);
            this.editWindow = new WindowKeyEdit(MAX_CHAR);
            this.editWindow.IsVisible = false;
            this.inputWindow = new WindowNameInput();
            this.inputWindow.IsVisible = false;
            Graphics.Transition(40);
        }

        public override void Dispose()
        {
            this.editWindow.Dispose();
            this.inputWindow.Dispose();
            this.title.Dispose();
            Graphics.Freeze();
        }

        public override void Update()
        {
            // Visibility is set here rather than at load, so the windows stay hidden until the
            // scene's first Update.
            this.editWindow.IsVisible = true;
            this.inputWindow.IsVisible = true;
            this.editWindow.Update();
            this.inputWindow.Update();

            if (CustomInput1.Cancel)
            {
                Game.InGame.System.SoundPlay(Game.Data.System.BuzzerSoundEffect);
                // Cancel copies the stored name back before leaving, so the write in
                // CommandToOption leaves the player's name unchanged.
                editWindow.Name = Game.InGame.Temp.ChosenPlayer == Game.InGame.Player1 ? Game.InGame.System.Player1Name : Game.InGame.System.Player2Name;
                this.CommandToOption();
            }
            else if (CustomInput1.Confirm || CustomInput1.Action)
            {
                Game.InGame.System.SoundPlay(Game.Data.System.CursorSoundEffect);
                if (inputWindow.Character == "Ok")
                {
                    Game.InGame.Temp.IsReadyToSave = true;
                    this.CommandToOption();
                }
                else if (inputWindow.Character == "Out")
                {
                    editWindow.Name = Game.InGame.Temp.ChosenPlayer == Game.InGame.Player1 ? Game.InGame.System.Player1Name : Game.InGame.System.Player2Name;
                    this.CommandToOption();
                }
                else if (inputWindow.Character == "Del")
                {
                    // This guard stops Substring from getting a negative length when the name is
                    // empty.
                    if (editWindow.Name.Length > 0)
                        editWindow.Name = editWindow.Name.Substring(0, editWindow.Name.Length - 1);
                    editWindow.Refresh();
                }
                else
                {
                    editWindow.Name += inputWindow.Character;
                    editWindow.Refresh();
                    if (editWindow.Name.Length == MAX_CHAR)
                    {
                        Game.InGame.Temp.IsReadyToSave = true;
                        this.CommandToOption();
                    }
                }
            }
        }

        public void CommandToOption()
        {
            Game.InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
            // Any ChosenPlayer other than Player1 writes to the Player2 slot.
            if (Game.InGame.Temp.ChosenPlayer == Game.InGame.Player1)
                Game.InGame.System.Player1Name = editWindow.Name;
            else
                Game.InGame.System.Player2Name = editWindow.Name;
            Main.Scene = new SceneOptions();
        }
    }
}
