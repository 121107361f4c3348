/*
 * Runs the music options menu. It draws a heading onto the title picture, builds six commands, and
 * lets the player toggle music or pick one of four themes. The choice is written into
 * InGame.System and played straight away. Every change sets InGame.Temp.IsReadyToSave, which
 * CommandToTitle consumes by starting a save and clearing the flag. Cancel and the last command
 * both go back to SceneOptions. Whenever the music state changes, entry 0's label is rewritten in
 * place and the window is redrawn with Refresh.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Galmelio.Edit;
using Galmelio.Run;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Scene;

namespace Galmelio.Play.Rpg.Scene
{
	public class SceneMusic : SceneBase
	{

        WindowCommand commandwindow;
        Sprite title;

        public override void LoadSceneContent()
        {
            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture(Game.Data.System.TitleName);
            // The heading is drawn across the full window width at the top of the bitmap returned
            // by the cache.
            title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "Music Selection", 1, true);
            List<string> commands = new List<string>();
            // Entry 0 starts with a label matching the current music state.
            if (InGame.System.IsMusicOn)
            {
                commands.Add("Music On");
            }
            else
            {
                commands.Add("Music Off");
            }
            commands.Add("Original Theme");
            commands.Add("Techno Theme");
            commands.Add("Rock Theme");
            commands.Add("Lounge Theme");
            commands.Add("Back to Options");
            // With six commands, this passes 6 * 32 + 32 = 224.
            commandwindow = new WindowCommand(commands.Count * 32 + 32, commands);
            commandwindow.X = GalmelioEdit.GameWindowCenterX - commandwindow.Width / 2;
            commandwindow.Y = GalmelioEdit.GameWindowCenterY - commandwindow.Height / 2;

            // Dispose freezes the screen on the way out; this transition of 40 runs once the new
            // content exists.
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
            // Cancel plays the buzzer and returns to options. Changes already made stay in
            // InGame.System.
            if (CustomInput1.Cancel)
            {
                InGame.System.SoundPlay(Game.Data.System.BuzzerSoundEffect);
                Main.Scene = new SceneOptions();
            }
            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
                // Indexes follow the order the commands were added: 0 is the toggle, 1 to 4 are
                // themes, 5 is back.
                switch (commandwindow.Index)
                {
                    case 0:
                        {
                            InGame.Temp.IsReadyToSave = true;
                            // Toggling off stops the current song. Toggling on replays the stored
                            // MusicName, so the last chosen theme resumes.
                            if (InGame.System.IsMusicOn)
                            {
                                InGame.System.IsMusicOn = false;
                                commandwindow.Commands[0] = "Music Off";
                                InGame.System.StopSong();
                                InGame.Temp.IsReadyToSave = true;
                            }
                            else
                            {
                                InGame.System.IsMusicOn = true;
                                commandwindow.Commands[0] = "Music On";
                                InGame.System.PlaySong(new AudioFile(InGame.System.MusicName));
                                InGame.Temp.IsReadyToSave = true;
                            }
                            // Refresh redraws the window so the changed label in Commands[0]
                            // becomes visible.
                            commandwindow.Refresh();
                            break;
                        }
                    case 1:
                        {
                            // Picking a theme also turns music on, so entry 0 is relabelled to
                            // match before the song starts.
                            InGame.System.MusicName = "Main Theme";
                            InGame.System.IsMusicOn = true;
                            commandwindow.Commands[0] = "Music On";
                            if(InGame.System.IsMusicOn)
                                InGame.System.PlaySong(new AudioFile(InGame.System.MusicName));
                            InGame.Temp.IsReadyToSave = true;
                            commandwindow.Refresh();
                            break;
                        }
                    case 2:
                        {
                            InGame.System.MusicName = "Techno";
                            InGame.System.IsMusicOn = true;
                            commandwindow.Commands[0] = "Music On";
                            if (InGame.System.IsMusicOn)
                                InGame.System.PlaySong(new AudioFile(InGame.System.MusicName));
                            InGame.Temp.IsReadyToSave = true;
                            commandwindow.Refresh();
                            break;
                        }
                    case 3:
                        {
                            InGame.System.MusicName = "Rock";
                            InGame.System.IsMusicOn = true;
                            commandwindow.Commands[0] = "Music On";
                            if(InGame.System.IsMusicOn)
                                InGame.System.PlaySong(new AudioFile(InGame.System.MusicName));

                            InGame.Temp.IsReadyToSave = true;
                            commandwindow.Refresh();
                            break;
                        }
                    case 4:
                        {
                            InGame.System.MusicName = "Lounge";
                            InGame.System.IsMusicOn = true;
                            commandwindow.Commands[0] = "Music On";
                            if (InGame.System.IsMusicOn)
                                InGame.System.PlaySong(new AudioFile(InGame.System.MusicName));
                            InGame.Temp.IsReadyToSave = true;
                            commandwindow.Refresh();
                            break;
                        }
                    case 5:
                        {
                            InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
                            Main.Scene = new SceneOptions();

                            break;
                        }
                }
            }
        }

        public void CommandToTitle()
        {
            // Saves only when a setting changed since the last save, then clears the flag so a
            // repeat call does not save again.
            if (InGame.Temp.IsReadyToSave)
            {
                Storage.StartSaving();
                InGame.Temp.IsReadyToSave = false;
            }

            InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
            Main.Scene = new SceneTitle();
        }
	}
}
