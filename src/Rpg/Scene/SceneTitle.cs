using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Galmelio.Run;
using Galmelio.Play.Rpg.Spriting;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Rpg.Game;
using Galmelio.Edit;
using System.Collections.Generic;
using Galmelio.Play.Custom;

/// \file SceneTitle.cs
/// \brief This screen manages the game selection screen: Buy, Start Game (1 Player, 2 Players, Death-Match), Trash/Cute Mode, Controls, Options, Tell a Friend, Exit
namespace Galmelio.Play.Rpg.Scene
{
    /// <summary>
    /// This class shows initial title screen of the game and command window.
    /// </summary>
#if WINDOWS || XBOX
    [System.Reflection.Obfuscation(Exclude = true)]
#endif
    public class SceneTitle : SceneBase
    {
        #region Constant

        const string BUY = "Buy";
        const string START = "Start Game";
        const string TRASH = "Trash Mode";
        const string CUTE = "Cute Mode";
        const string CONTROL = "Controls";
        const string OPTIONS = "Options";
        const string INVITE = "Tell a Friend";
        const string EXIT = "Exit";

        #endregion

        #region Private Variables

        Sprite title; // title sprite
        WindowCommand commandWindow; // command window
        Sprite splat;
        WindowCommand partyWindow; // start game choice window

        #endregion

        #region Public Methods

        /// <summary>
        /// Loads scene content.
        /// </summary>
        public override void LoadSceneContent()
        {
            GamerServices.IsTrialModeRefresh();

            Data.Animations = Cache.AnimationData("animations");

            // temp data
            InGame.Temp = new GameTemp();

            GamerServices.IsTrialModeRefresh();

            InGame.Player1 = new GamePlayer();
            InGame.Player2 = new GamePlayer();

            Data.System.TitleName = "Title";

            #region Create Background and Title Sprite

            // create title sprite
            title = new Sprite(Graphics.Background);
            title.Z = 0;

            Data.System.TitleName = InGame.System.IsTrashModeOn ? "Trash01" : "Cute01";

            title.Bitmap = Cache.Picture(Data.System.TitleName);

            title.Bitmap.Font.Size = 24;
            title.Bitmap.Font.Color = Color.White;
            title.Bitmap.DrawText(0, 32 * 6, GalmelioEdit.GameWindowWidth, 32, "Some Fun for Smart People", 1, true);

            #endregion

            #region Pop Occasional Heads

            splat = new Sprite(Graphics.Background);
            splat.Bitmap = Cache.Animation("Animation_Death");
            splat.IsVisible = InGame.System.IsTrashModeOn;
            splat.SourceRect = new Rectangle(InGame.Rnd.Next(0, 5) * 192, InGame.Rnd.Next(0, 5) * 192, 192, 192);
            splat.X = InGame.Rnd.Next(300, 980);
            splat.Y = InGame.Rnd.Next(32 * 2, 32 * 4);
            splat.Z = 400;

            #endregion

            // load windows
            LoadGameWindow();
            LoadPartyWindow();

            GalmelioEdit.SafeArea = InGame.System.SafeArea;

            InGame.System.PlaySong(new AudioFile(InGame.System.MusicName, 100, 100));

            // stop all sounds
            Audio.SongEffectStop();
            Audio.BackgroundSoundStop();

            InGame.Temp.GameMode = GameMode.Single;

            // transition scene
            Graphics.Transition(40, "transition");

            // reset game flag
            InGame.Temp.IsReadyToSave = false;
        }

        #endregion

        #region Private Methods

        private void LoadGameWindow()
        {
            // load commands
            List<string> commands = new List<string>();
            if (GamerServices.IsTrialMode)
                commands.Add(BUY);
            commands.Add(START);
            if (InGame.System.IsTrashModeOn)
                commands.Add(TRASH);
            else
                commands.Add(CUTE);
            commands.Add(CONTROL);
            commands.Add(OPTIONS);
            commands.Add(INVITE);
            commands.Add(EXIT);

            // create commandWindow
            commandWindow = new WindowCommand(256, commands);
            commandWindow.BackOpacity = 255;

            // center window
            commandWindow.X = (GalmelioEdit.GameWindowWidth - commandWindow.Width) / 2;
            commandWindow.Y = GalmelioEdit.GameWindowHeight - commandWindow.Height - 32;
            commandWindow.Z = 500;
        }

        private void LoadPartyWindow()
        {
            // load commands
            List<string> commands = new List<string>();
            commands.Add("1 Player Quest");
            commands.Add("2 Players");
            commands.Add("Death-Match");
            commands.Add("Back to Title");

            // create commandWindow
            partyWindow = new WindowCommand(256, commands);

            // center window
            partyWindow.X = (GalmelioEdit.GameWindowWidth - partyWindow.Width) / 2;
            partyWindow.Y = GalmelioEdit.GameWindowHeight - partyWindow.Height - 32;
            partyWindow.IsVisible = false;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Releases scene resources.
        /// </summary> 
        public override void Dispose()
        {
            commandWindow.Dispose();
            title.Dispose();
            splat.Dispose();
            partyWindow.Dispose();
            Graphics.Freeze();
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates title screen.
        /// </summary>
        public override void Update()
        {
            InGame.System.Update();
            InGame.System.SinusText("Hop and Pop", title.Bitmap, new Rectangle(300, 32 * 2, 680, 32 * 2), 48, 12);

            if (commandWindow.IsVisible)
            {
                UpdateGameWindow();
                return;
            }

            UpdatePartyWindow();

        }

        private void UpdatePartyWindow()
        {
            commandWindow.IsVisible = false;
            partyWindow.Update();

            if (CustomInput1.Cancel)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                partyWindow.IsVisible = false;
                commandWindow.IsVisible = true;
                return;
            }
            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                InGame.System.SoundPlay(Data.System.DecisionSoundEffect);
                switch (partyWindow.Index)
                {
                    case 0:
                        InGame.Temp.GameMode = GameMode.Single;
                        CommandNewGame();
                        break;

                    case 1:
                        InGame.Temp.GameMode = GameMode.TwoPlayer;
                        CommandNewGame();
                        break;

                    case 2:
                        InGame.Temp.GameMode = GameMode.DeathMatch;
                        Main.Scene = new SceneBattle();
                        break;

                    case 3:
                        partyWindow.IsVisible = false;
                        commandWindow.IsVisible = true;
                        break;
                }
            }
        }

        private void UpdateGameWindow()
        {
            partyWindow.IsVisible = false;
            commandWindow.Update();


            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                switch (commandWindow.Commands[commandWindow.Index])
                {
                    case BUY:
                        CommandBuy();
                        break;

                    case START:
                        partyWindow.IsVisible = true;
                        commandWindow.IsVisible = false;
                        break;

                    case TRASH:
                        InGame.System.IsTrashModeOn = !InGame.System.IsTrashModeOn;
                        commandWindow.Commands[Galmelio.Play.Custom.GamerServices.IsTrialMode ? 2 : 1] = CUTE;
                        CheckSplat();
                        Data.System.TitleName = InGame.System.IsTrashModeOn ? "Trash01" : "Cute01";
                        title.Bitmap = Cache.Picture(Data.System.TitleName);
                        title.Bitmap.Font.Size = 24;
                        title.Bitmap.Font.Color = Color.White;
                        title.Bitmap.DrawText(0, 32 * 6, GalmelioEdit.GameWindowWidth, 32, "Some Fun for Smart People", 1, true);
                        commandWindow.Refresh();
                        InGame.Temp.IsReadyToSave = true;
                        break;

                    case CUTE:
                        InGame.System.IsTrashModeOn = !InGame.System.IsTrashModeOn;
                        commandWindow.Commands[Galmelio.Play.Custom.GamerServices.IsTrialMode ? 2 : 1] = TRASH;
                        CheckSplat();
                        Data.System.TitleName = InGame.System.IsTrashModeOn ? "Trash01" : "Cute01";                         
                        title.Bitmap = Cache.Picture(Data.System.TitleName);
                        title.Bitmap.Font.Size = 24;
                        title.Bitmap.Font.Color = Color.White;
                        title.Bitmap.DrawText(0, 32 * 6, GalmelioEdit.GameWindowWidth, 32, "Some Fun for Smart People", 1, true);
                        commandWindow.Refresh();
                        InGame.Temp.IsReadyToSave = true;
                        break;
                    case INVITE:
                        GamerServices.TellAFriend("Hello, I am playing Hop and Pop, and I thought you'd love it. You may use Bing to search it. Have fun");
                        break;

                    case CONTROL:
                        CommandKeys();
                        break;

                    case OPTIONS:
                        CommandOptions();
                        break;

                    case EXIT:
                        Main.Scene = new SceneEnd();
                        break;
                }
                return;
            }
            
        }

        private void CheckSplat()
        {
            splat.IsVisible = InGame.System.IsTrashModeOn;
            splat.SourceRect = new Rectangle(InGame.Rnd.Next(0, 5) * 192, InGame.Rnd.Next(0, 5) * 192, 192, 192);
            splat.X = InGame.Rnd.Next(300, 980);
            splat.Y = InGame.Rnd.Next(32 * 2, 32 * 4);
            if (InGame.System.IsTrashModeOn)
                InGame.System.SoundPlay(new AudioFile("Splash", 100, 100));
            else 
                InGame.System.SoundPlay(new AudioFile("plop", 100, 100));
        }

        private void CommandBuy()
        {
            GamerServices.ShowMarketplace();
            Main.Scene = new SceneStart(); // back to start screen
        }

        private void CommandKeys()
        {
            Audio.SoundEffectPlay(Data.System.DecisionSoundEffect);
            Main.Scene = new SceneCommands();
        }

        private void CommandOptions()
        {
            Audio.SoundEffectPlay(Data.System.DecisionSoundEffect);
            Main.Scene = new SceneOptions();
        }

        /// <summary>
        /// Creates new game and goes to map scene.
        /// </summary>
        private void CommandNewGame()
        {
            Graphics.Freeze();
            Audio.SoundEffectPlay(Data.System.DecisionSoundEffect);

            Graphics.FrameCount = 0; // reset frame counter

            // create game objects
            InGame.Screen = new GameScreen();
            InGame.Party = new GameParty();
            InGame.Map = new GameMap();
            InGame.Hud = new Custom.HeadUpDisplay();

            InGame.Map.Setup(Data.System.StartMapId);

            InGame.Player1.Moveto(32*12, 32*3);
            InGame.Player1.CharacterName = "Hop";
            InGame.Player2.Moveto(32*26, 32*3);
            InGame.Player1.Refresh();
            InGame.Player2.CharacterName = "Pop";
            InGame.Player2.Refresh();
            
            InGame.Player1.Points = 0;
            InGame.Player2.Points = 0;

            InGame.Map.Autoplay(); // auto start map music and ambience

            Main.Scene = new SceneMap();
        }

        #endregion
    }
}
