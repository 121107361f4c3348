/*
 * Shows a centred command menu that offers a store purchase in trial mode, then shutdown and a
 * return to the title. The option list is built once at load. Update maps the selected index back
 * to an action using the same trial-mode test, so each branch's case numbers must match the order
 * the choices were added.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Galmelio.Edit;
using Galmelio.Run;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneBuy : SceneBase
    {
        WindowCommand commandwindow;
        
        public override void LoadSceneContent()
        {
            Graphics.Background.Tone = Tone.Empty;

            InitializeWindows();
        }

        private void InitializeWindows()
        {
            List<string> choices = new List<string>();
            // Refreshes the trial flag before reading it, so the list built here matches the trial
            // test in Update.
            GamerServices.IsTrialModeRefresh();
            if (GamerServices.IsTrialMode)
                choices.Add("Buy");
            choices.Add("Shutdown");
            choices.Add("To Title");

            commandwindow = new WindowCommand(256, choices);
            commandwindow.Viewport = Graphics.Foreground;
            // Centres the window on both axes; for example, with a centre X of 400 and a width of
            // 256, X becomes 272.
            commandwindow.X = GalmelioEdit.GameWindowCenterX - commandwindow.Width / 2;
            commandwindow.Y = GalmelioEdit.GameWindowCenterY - commandwindow.Height / 2;
        }

        public override void Dispose()
        {
            commandwindow.Dispose();

            // Starts a transition with duration 60 once the window is disposed.
            Graphics.Transition(60);
        }
        
        public override void Update()
        {
            commandwindow.Update();
            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                if (GamerServices.IsTrialMode)
                {
                    // Trial list order: 0 Buy, 1 Shutdown, 2 To Title.
                    switch (commandwindow.Index)
                    {
                        case 0:
                            {
                                // After opening the store, the scene goes back to the title.
                                GamerServices.ShowMarketplace();
                                Main.Scene = new SceneTitle();
                                break;
                            }
                        case 1:
                            {
                                CommandShutdown();
                                break;
                            }
                        case 2:
                            {
                                CommandToTitle();
                                break;
                            }
                    }
                }

                else
                {
                    // The full list has no Buy entry, so every action shifts down one: 0 Shutdown,
                    // 1 To Title.
                    switch (commandwindow.Index)
                    {
                        case 0:
                            {
                                CommandShutdown();
                                break;
                            }
                        case 1:
                            {
                                CommandToTitle();
                                break;
                            }
                    }
                }
            }
        }
        private void CommandShutdown()
        {
            InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
            // Fades song, background sound and song effect over 800 each, then clears Main.Scene
            // instead of assigning a next scene.
            Audio.SongFadeOut(800);
            Audio.BackgroundSoundFadeOut(800);
            Audio.SongEffectFadeOut(800);
            Main.Scene = null;
        }

        public void CommandToTitle()
        {
            InGame.System.SoundPlay(Game.Data.System.DecisionSoundEffect);
            Main.Scene = new SceneTitle();
        }
    }
}
