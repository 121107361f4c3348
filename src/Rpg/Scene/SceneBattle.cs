/*
 * Shows a match setup menu over the title picture and starts a two-player match from the chosen
 * option. LoadSceneContent builds the title sprite and a six-option command window, then fades the
 * screen in. Update runs every frame on player-one input: Cancel or Back returns to SceneTitle,
 * and the other options store a point target in InGame.Temp.BattleMaxPoint before calling
 * CommandNewGame. CommandNewGame replaces the global game objects, loads the start map, places and
 * names both characters, and then switches to SceneMap. Dispose releases the window and the sprite
 * and freezes the graphics.
 */
using System;
using System.Collections.Generic;
using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework.GamerServices;

namespace Galmelio.Play.Rpg.Scene
{
    /// <summary>
    /// Handles the Death-Match Scene
    /// </summary>
    public class SceneBattle : SceneBase
    {
        //--------------------------------------------------------------------------
        //  * Window
        //--------------------------------------------------------------------------
        WindowCommand commandWindow;    //  Menu Commands Window

        //--------------------------------------------------------------------------
        //  * Sprite
        //--------------------------------------------------------------------------
        Sprite title;

        /// <summary>
        /// Load Scene Content
        /// </summary>
        public override void LoadSceneContent()
        {
            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture(Data.System.TitleName);
            // Writes the caption onto the loaded title bitmap in a 32-pixel-high band that spans
            // the full game window width at the top.
            title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "Death-Match", 1, true);


            // The order of this list sets the window index, so cases 0 to 5 in Update must be kept
            // in step with it.
            List<string> commands = new List<string>();
            commands.Add("100 points to Win");
            commands.Add("250 points to Win");
            commands.Add("500 points to Win");
            commands.Add("1000 points to Win");
            commands.Add("Play until Game Over");
            commands.Add("Back");
            commandWindow = new WindowCommand(256, commands);
            commandWindow.BackOpacity = 255;
            // Centers the window horizontally. For example, a 640-pixel game window and this
            // 256-pixel window give X = (640 - 256) / 2 = 192.
            commandWindow.X = (GalmelioEdit.GameWindowWidth - commandWindow.Width) / 2;
            // Places the window's bottom edge 32 pixels above the bottom of the game window.
            commandWindow.Y = GalmelioEdit.GameWindowHeight - commandWindow.Height - 32;
            // Z 500 draws the window above the title sprite, which sits at Z 0.
            commandWindow.Z = 500;
            Graphics.Transition(40);
        }


        /// <summary>
        /// Disposes Window
        /// </summary>
        public override void Dispose()
        {
            commandWindow.Dispose();
            title.Dispose();
            Graphics.Freeze();
        }


        /// <summary>
        /// Update Scene
        /// </summary>
        public override void Update()
        {
            // The window updates first, so Index already includes this frame's cursor movement
            // when the input checks below read it.
            commandWindow.Update();

            // This branch does not return, so the confirm check below still runs in the same
            // frame.
            if (CustomInput1.Cancel)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                Main.Scene = new SceneTitle();
            }


            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                InGame.System.SoundPlay(Data.System.DecisionSoundEffect);
                switch (commandWindow.Index)
                {
                    case 0://New Game
                        InGame.Temp.BattleMaxPoint = 100;
                        CommandNewGame();
                        break;
                    case 1://New Game
                        InGame.Temp.BattleMaxPoint = 250;
                        CommandNewGame();
                        break;
                    case 2://New Game
                        InGame.Temp.BattleMaxPoint = 500;
                        CommandNewGame();
                        break;
                    case 3://New Game
                        InGame.Temp.BattleMaxPoint = 1000;
                        CommandNewGame();
                        break;
                    case 4://New Game
                        // Setting the target to 999999999 makes the point limit so high that it is
                        // in practice never reached, which matches the "Play until Game Over"
                        // option.
                        InGame.Temp.BattleMaxPoint = 999999999;
                        CommandNewGame();
                        break;
                    // Back goes to the title with the decision sound played above, while Cancel
                    // plays the buzzer.
                    case 5://Back
                        Main.Scene = new SceneTitle();
                        break;
                }
            }
        }


        /// <summary>
        /// Start New Game
        /// </summary>
        private void CommandNewGame()
        {
            Graphics.Freeze();
            Audio.SoundEffectPlay(Data.System.DecisionSoundEffect);
            Graphics.FrameCount = 0;

            // New screen, party, map and HUD objects replace the previous match's state, so
            // nothing carries over. The map must exist before Setup is called on it.
            InGame.Screen = new Rpg.Game.GameScreen();
            InGame.Party = new Rpg.Game.GameParty();
            InGame.Map = new GameMap();
            InGame.Hud = new HeadUpDisplay();
            InGame.Map.Setup(Data.System.StartMapId);

            // X = 3 * 128 = 384 and Y = 3 * 32 = 96. Player 2 goes to 6 * 128 + 64 = 832 on the
            // same row, 448 pixels to the right.
            InGame.Player1.Moveto(3 * 128, 3 * 32); //384, 96,
            InGame.Player1.CharacterName = "Hop";
            InGame.Player2.Moveto(6 * 128 + 64, 3 * 32); //832, 96
            // Each player's Refresh comes after its CharacterName is set.
            InGame.Player1.Refresh();
            InGame.Player2.CharacterName = "Pop";
            InGame.Player2.Refresh();
            InGame.Map.Autoplay();
            // Both scores start at zero, whichever point target was picked.
            InGame.Player1.Points = 0;
            InGame.Player2.Points = 0;

            // The scene switches last, once all the shared state is ready.
            Main.Scene = new SceneMap();
        }
    }
}
