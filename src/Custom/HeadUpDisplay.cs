/*
 * Draws and animates the in-game heads-up display: names and scores, level, next-picture countdown
 * and play time, both players' power icons and descriptions, a scrolling warning banner, the pause
 * menu and the game-over spin-in. The constructor builds all sprites once through the Initialize
 * methods. Update is then called every frame to clear and redraw the text bitmaps and move the
 * animated sprites, while UpdatePause and UpdateGameOver are driven separately for those game
 * states. Game state is read from InGame, and callers talk to the display through the public flags
 * IsWarning, IsLevelUp and IsGameOverDisplayed.
 */
using System.Collections.Generic;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Galmelio.Play.Rpg.Game;
using System;
using Galmelio.Play.Rpg.Scene;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Custom
{
    /// <summary>
    /// This class manages the Game Hud
    /// </summary>
    public class HeadUpDisplay
    {
        #region Constants
        private const string HUD_PICTURE = "Hud";
        private const int MAX_ITEM = 10;
        private const int TEXT_SIZE = 28;
        #endregion

        #region Fields
        private List<int> cosinus = new List<int>();

        private WindowDisplayKeys windowDisplayKeys;
        private bool isDisplayingKeys = false;

        private Sprite powerDescriptions = new Sprite(Graphics.Background);
        private Sprite levelSprite = new Sprite(Graphics.Background);
        private Sprite nextSprite = new Sprite(Graphics.Background);
        private Sprite p1Sprite = new Sprite(Graphics.Background);
        private Sprite p2Sprite = new Sprite(Graphics.Background);
        private Sprite warningSprite = new Sprite(Graphics.Background);
        private Sprite gameoverSprite = new Sprite(Graphics.Background);

        /// <summary>
        /// One icon slot per surprise position for each player; every slot shares the single Icons
        /// bitmap and picks its icon through SourceRect in UpdatePowers.
        /// </summary>
        private Sprite[] p1Powers = new Sprite[MAX_ITEM];
        private Sprite[] p2Powers = new Sprite[MAX_ITEM];

        /// <summary>
        /// Frames left in the level-up emphasis; UpdateLevel sets it to 120 and lowers it by one
        /// per call until it reaches 0.
        /// </summary>
        private int levelCounter = 0;
        /// <summary>
        /// Set by the caller; while true, UpdateWarning scrolls the banner upward, and when false
        /// it parks the banner below the screen.
        /// </summary>
        public bool IsWarning = false;
        public bool IsGameOverDisplayed = false;
        /// <summary>
        /// One-shot request that UpdateLevel consumes and clears on its next call.
        /// </summary>
        public bool IsLevelUp;

        private Bitmap Icons;
        /// <summary>
        /// Per-frame step of the pulsing zoom on each player's selected power icon; its sign flips
        /// when zoom leaves the 1.0 to 1.5 band.
        /// </summary>
        private float addZoom = 0.01f;
        private float zoom = 1.0f;

        private WindowCommand pauseWindow;
        #endregion

        #region Constructor
        public HeadUpDisplay()
        {
            InitializeLevel();
            InitializeNext();
            InitializePlayers();
            InitializeWarning();
            InitializePause();
            InitializeGameOver();
            InitializePowers();

            GamerServices.IsTrialModeRefresh();

            // Precomputes one 60-step cosine cycle of sizes around TEXT_SIZE: i=0 gives 28+8=36,
            // i=30 gives 28-8=20, and i=15 gives 28 because the tiny cosine of a quarter turn
            // truncates to 0.
            for (int i = 0; i < 60; i++)
            {
                cosinus.Add(TEXT_SIZE + (int)(8 * Math.Cos(i * MathHelper.TwoPi / 60f)));
            }
        }
        #endregion

        #region Initializers
        private void InitializeLevel()
        {
            levelSprite.Bitmap = new Bitmap(120, TEXT_SIZE);
            levelSprite.Bitmap.Font.Name = GalmelioEdit.DefaultFont;
            // The level label sits at a quarter of the screen width, between the player-1 block at
            // x=0 and the centred next/time block.
            levelSprite.X = (GalmelioEdit.GameWindowWidth / 4);
            levelSprite.Y = 0;
            levelSprite.Z = 999;
        }

        private void InitializeNext()
        {
            nextSprite.Bitmap = new Bitmap(240, TEXT_SIZE);
            nextSprite.Bitmap.Font.Name = GalmelioEdit.DefaultFont;
            nextSprite.Bitmap.Font.Color = Color.Yellow;
            nextSprite.Bitmap.Font.Size = TEXT_SIZE;
            nextSprite.X = (GalmelioEdit.GameWindowWidth / 2) - 32;
            nextSprite.Y = 0;
            nextSprite.Z = 999;
        }

        private void InitializePlayers()
        {
            // Player 1's bitmap is sized from the name, e.g. a 5-character name gives 5*28=140
            // pixels. Player 2's bitmap is at least 128 wide, so the score column still fits under
            // a short name.
            p1Sprite.Bitmap = new Bitmap(InGame.System.Player1Name.Length * TEXT_SIZE, TEXT_SIZE);
            p1Sprite.Bitmap.Font.Name = GalmelioEdit.DefaultFont;
            p1Sprite.Bitmap.Font.Color = Color.Yellow;
            p1Sprite.Bitmap.Font.Size = TEXT_SIZE;

            p2Sprite.Bitmap = new Bitmap(Math.Max(128, InGame.System.Player2Name.Length * TEXT_SIZE), TEXT_SIZE);
            p2Sprite.Bitmap.Font.Name = GalmelioEdit.DefaultFont;
            p2Sprite.Bitmap.Font.Color = Color.Yellow;
            p2Sprite.Bitmap.Font.Size = TEXT_SIZE;

            p1Sprite.X = 0;
            p1Sprite.Y = 0;
            p1Sprite.Z = 999;

            // Anchors player 2's block to the right screen edge by subtracting its own bitmap
            // width.
            p2Sprite.X = GalmelioEdit.GameWindowWidth - p2Sprite.Bitmap.Width;
            p2Sprite.Y = 0;
            p2Sprite.Z = 999;
        }

        private void InitializeWarning()
        {
            warningSprite.Bitmap = new Bitmap(256, 64);

            warningSprite.Bitmap.Font.Color = Color.Red;
            warningSprite.Bitmap.Font.Size = 36;
            // The warning text is drawn once here and never cleared, because Update only clears
            // the next, player and level bitmaps.
            warningSprite.Bitmap.DrawText(new Rectangle(0, 0, 256, 64), "Warning", 1, true);
            // With the origin at half the bitmap width, X=GameWindowCenterX centres the banner. Y
            // starts at the window height, the parked position below the visible area that
            // UpdateWarning tests against.
            warningSprite.Ox = warningSprite.Bitmap.Width / 2;
            warningSprite.Z = 1100;
            warningSprite.X = GalmelioEdit.GameWindowCenterX;
            warningSprite.Y = GalmelioEdit.GameWindowHeight;
        }

        /// <summary>
        /// Public so the menu can be rebuilt. Trial mode adds a leading "Buy" entry, which shifts
        /// every other entry down by one, so the two switch blocks in UpdatePause must keep to
        /// these exact orders.
        /// </summary>
        public void InitializePause()
        {
            if (GamerServices.IsTrialMode)
                pauseWindow = new WindowCommand(192, new List<string>() { "Buy", 
                                                                          "Resume",
                                                                          "Controls",
                                                                          (InGame.System.IsTutorialOn ? "Tutorial On" : "Tutorial Off"),
                                                                          "Quit" });
            else
                pauseWindow = new WindowCommand(192, new List<string>() { "Resume",
                                                                          "Controls",
                                                                          (InGame.System.IsTutorialOn ? "Tutorial On" : "Tutorial Off"),
                                                                          "Quit" });
            pauseWindow.BackOpacity = 160;
            pauseWindow.IsPausing = false;
            // Centres the pause window on screen. Z 500 places it under the HUD text sprites at
            // 999.
            pauseWindow.X = (GalmelioEdit.GameWindowWidth - pauseWindow.Width) / 2;
            pauseWindow.Y = (GalmelioEdit.GameWindowHeight - pauseWindow.Height) / 2;
            pauseWindow.Z = 500;
            pauseWindow.IsVisible = false;
        }

        private void InitializeGameOver()
        {
            gameoverSprite.Bitmap = Cache.Picture("GameOver");
            gameoverSprite.Z = 1200;
            gameoverSprite.Center();
            gameoverSprite.ScreenCenter();
            // Stays hidden until UpdateGameOver starts the spin-in.
            gameoverSprite.IsVisible = false;
        }

        private void InitializePowers()
        {
            Icons = Cache.Picture("PowerIcons");

            for (int i = 0; i < MAX_ITEM; i++)
            {
                p1Powers[i] = new Sprite(Graphics.Background);
                p2Powers[i] = new Sprite(Graphics.Background);
                
                p1Powers[i].Bitmap = Icons;
                p2Powers[i].Bitmap = Icons;

                // Slots are 32 pixels apart, and with Ox=16 slot i is centred at i*32+16: slot 0
                // at 16, slot 9 at 304. Player 2's row starts 320 pixels from the right edge, so
                // its ten slots fill the last 320 pixels.
                p1Powers[i].X = (i * 32) + 16;
                // Y is the screen bottom and Oy=32 draws each icon from 32 pixels above that
                // point, so the icon row rests on the bottom edge.
                p1Powers[i].Y = GalmelioEdit.GameWindowHeight;
                // Z falls with the index, so a zoomed icon overlaps its right-hand neighbour
                // rather than being covered by it.
                p1Powers[i].Z = 1000 - i;

                p2Powers[i].X = GalmelioEdit.GameWindowWidth - (320) + (i * 32) + 16;
                p2Powers[i].Y = GalmelioEdit.GameWindowHeight;
                p2Powers[i].Z = 1000 - i;

                p1Powers[i].Ox = 16;
                p2Powers[i].Ox = 16;
                p1Powers[i].Oy = 32;
                p2Powers[i].Oy = 32;

                p1Powers[i].IsVisible = false;
                p2Powers[i].IsVisible = false;
            }

            // A 640-wide strip at x=320: UpdatePowers writes player 1's text into its left half (0
            // to 320) and player 2's into its right half (320 to 640).
            powerDescriptions.Bitmap = new Bitmap(640, 32);
            powerDescriptions.X = 320;
            powerDescriptions.Y = GalmelioEdit.GameWindowHeight-32;
            powerDescriptions.Bitmap.Font.Color = Color.Yellow;
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            levelSprite.Dispose();
            nextSprite.Dispose();
            p1Sprite.Dispose();
            p2Sprite.Dispose();
            warningSprite.Dispose();
            gameoverSprite.Dispose();
            pauseWindow.Dispose();

            for (int i = 0; i < MAX_ITEM; i++)
            {
                p1Powers[i].Dispose();
                p2Powers[i].Dispose();
            }

            powerDescriptions.Dispose();
        }
        #endregion
        
        #region Updates
        /// <summary>
        /// Level and warning animate first, and the pause window's visibility mirrors the game's
        /// pause flag. The three text bitmaps are cleared before they are redrawn, so the previous
        /// frame's text does not pile up under the new values.
        /// </summary>
        public void Update()
        {
            UpdateLevel();
            UpdateWarning();

            pauseWindow.IsVisible = InGame.Temp.IsGamePausing;

            nextSprite.Bitmap.ClearTexts();
            p1Sprite.Bitmap.ClearTexts();
            p2Sprite.Bitmap.ClearTexts();

            UpdateNext();
            UpdatePoints();
            UpdatePowers();
        }

        /// <summary>
        /// Resets every slot to hidden, dimmed (opacity 150) and unscaled, then brings the slot at
        /// each player's PowerIndex to full opacity and the shared pulsing zoom. PowerIndex must
        /// lie in 0..MAX_ITEM-1, and a Surprises list may hold at most MAX_ITEM entries, or the
        /// array indexing throws.
        /// </summary>
        private void UpdatePowers()
        {
            for (int i = 0; i < MAX_ITEM; i++)
            {
                p1Powers[i].IsVisible = false;
                p2Powers[i].IsVisible = false;
                p1Powers[i].Opacity = 150;
                p2Powers[i].Opacity = 150;
                p1Powers[i].ZoomX = 1.0f;
                p1Powers[i].ZoomY = 1.0f;
                p2Powers[i].ZoomX = 1.0f;
                p2Powers[i].ZoomY = 1.0f;
            }

            p1Powers[InGame.Player1.PowerIndex].ZoomX = zoom;
            p1Powers[InGame.Player1.PowerIndex].Opacity = 255;
            p1Powers[InGame.Player1.PowerIndex].ZoomY = zoom;

            p2Powers[InGame.Player2.PowerIndex].ZoomX = zoom;
            p2Powers[InGame.Player2.PowerIndex].ZoomY = zoom;
            p2Powers[InGame.Player2.PowerIndex].Opacity = 255;

            // The flip happens after the add, so zoom briefly passes each bound. From 1.0, roughly
            // 51 frames later zoom exceeds 1.5, the step becomes -0.01, and it shrinks until it
            // drops under 1.0.
            zoom = zoom + addZoom;

            if (zoom < 1.0 || zoom > 1.5)
                addZoom = -addZoom;

            // Slot j follows the surprise's position in the list. Balloon entries keep their slot
            // but stay hidden.
            int j = 0;
            foreach (Surprise surp in InGame.Player1.Surprises)
            {
                p1Powers[j].Visible = (surp == Surprise.Balloon ? false : true);
                p1Powers[j].SourceRect = InGame.System.PowerIconRectangle(surp);
                j++;
            }

            j = 0;
            foreach (Surprise surp in InGame.Player2.Surprises)
            {
                // Player 2's icons also stay hidden in Single mode.
                p2Powers[j].Visible = (surp == Surprise.Balloon ? false : (InGame.Temp.GameMode == GameMode.Single ? false : true));
                p2Powers[j].SourceRect = InGame.System.PowerIconRectangle(surp);
                j++;
            }

            powerDescriptions.Bitmap.ClearTexts();
            powerDescriptions.Bitmap.Font.Size = 14;

            powerDescriptions.Bitmap.DrawText(0, 0, 320, 16, InGame.Player1.CurrentPower + "", 0);

            // Trash mode switches to the alternative description table; both tables are indexed by
            // CurrentPowerId.
            if (InGame.System.IsTrashModeOn)
                powerDescriptions.Bitmap.DrawText(0, 14, 320, 16, InGame.Temp.PowerDescTrash[InGame.Player1.CurrentPowerId], 0);
            else
                powerDescriptions.Bitmap.DrawText(0, 14, 320, 16, InGame.Temp.PowerDesc[InGame.Player1.CurrentPowerId], 0);


            // Player 2's name and description go in the right half of the strip and are written
            // only outside Single mode.
            if (InGame.Temp.GameMode != GameMode.Single)
            {
                powerDescriptions.Bitmap.DrawText(320, 0, 320, 16, InGame.Player2.CurrentPower + "", 2);

                if (InGame.System.IsTrashModeOn)
                    powerDescriptions.Bitmap.DrawText(320, 14, 320, 16, InGame.Temp.PowerDescTrash[InGame.Player2.CurrentPowerId], 2);
                else
                    powerDescriptions.Bitmap.DrawText(320, 14, 320, 16, InGame.Temp.PowerDesc[InGame.Player2.CurrentPowerId], 2);
            }
        }

        /// <summary>
        /// Draws the red "Level" label, then the level number. For the 120 frames after a level-up
        /// the number is red and enlarged by counter/5: counter 120 gives size 28+24=52, counter 60
        /// gives 40, and counter 0 gives the plain white 28.
        /// </summary>
        private void UpdateLevel()
        {
            if (IsLevelUp)
            {
                levelCounter = 120;
                IsLevelUp = false;
            }

            levelSprite.Bitmap.ClearTexts();

            levelSprite.Bitmap.Font.Color = Color.Red;
            levelSprite.Bitmap.Font.Size = TEXT_SIZE;
            levelSprite.Bitmap.DrawText(new Rectangle(0, 0, 120, TEXT_SIZE), "Level", 1, true);
            
            levelSprite.Bitmap.Font.Color = (levelCounter == 0 ? Color.White : Color.Red);
            levelSprite.Bitmap.Font.Size = TEXT_SIZE + levelCounter / 5;
            levelSprite.Bitmap.DrawText(new Rectangle(120, 4, 64, TEXT_SIZE), InGame.Map.Level.ToString(), 1, true);

            if (levelCounter != 0)
                levelCounter--;
        }

        /// <summary>
        /// While IsWarning is set, the banner rises 4 pixels per frame. The sound plays only on the
        /// frame that starts at the parked bottom position, so it plays once per pass.
        /// </summary>
        private void UpdateWarning()
        {
            if (IsWarning)
            {
                if (warningSprite.Y == GalmelioEdit.GameWindowHeight)
                    InGame.System.SoundPlay(new AudioFile("Warning", 100, 100));

                warningSprite.Y -= 4;

                // The wrap test is an exact equality, so it relies on the window height being a
                // multiple of 4. For example, a height of 720 reaches -64 after 196 steps, jumps
                // back to the bottom, and the next pass plays the sound again.
                if (warningSprite.Y == -warningSprite.Bitmap.Height)
                    warningSprite.Y = GalmelioEdit.GameWindowHeight;
            }
            else
                warningSprite.Y = GalmelioEdit.GameWindowHeight;
        }

        /// <summary>
        /// Player 1's red name goes on the top row and the yellow score at y=32. Player 2's block
        /// is hidden in Single mode, and its score is replaced by "-" unless the second pad is
        /// connected and the mode allows a second player.
        /// </summary>
        private void UpdatePoints()
        {
            p1Sprite.Bitmap.Font.Color = Color.Red;
            p1Sprite.Bitmap.Font.Size = TEXT_SIZE;
            p1Sprite.Bitmap.DrawText(new Rectangle(0, 0, p1Sprite.Bitmap.Width, TEXT_SIZE), InGame.System.Player1Name, 0, true);

            p1Sprite.Bitmap.Font.Color = Color.Yellow;
            p1Sprite.Bitmap.Font.Size = TEXT_SIZE;
            p1Sprite.Bitmap.DrawText(new Rectangle(0, 32, 128, TEXT_SIZE), InGame.Player1.Points.ToString(), 0, true);

            p2Sprite.IsVisible = (InGame.Temp.GameMode == GameMode.Single ? false : true);
            p2Sprite.Bitmap.Font.Color = Color.Red;
            p2Sprite.Bitmap.Font.Size = TEXT_SIZE;
            p2Sprite.Bitmap.DrawText(new Rectangle(0, 0, p2Sprite.Bitmap.Width, TEXT_SIZE), InGame.System.Player2Name, 2, true);
            p2Sprite.Bitmap.Font.Color = Color.Yellow;
            p2Sprite.Bitmap.Font.Size = TEXT_SIZE;

            if (Pad2.IsConnected && InGame.Temp.GameMode != GameMode.Single)
                p2Sprite.Bitmap.DrawText(new Rectangle(0, 32, p2Sprite.Bitmap.Width, 32), InGame.Player2.Points.ToString(), 2, true);
            else
                p2Sprite.Bitmap.DrawText(new Rectangle(0, 32, p2Sprite.Bitmap.Width, TEXT_SIZE), "-", 2, true);
        }

        /// <summary>
        /// Writes the labels, then the values. The next-picture count is 15 - Level%15: level 7
        /// shows 8, and level 15 shows 15, so the count never reaches 0. Play time is split by 60
        /// into two zero-padded fields, e.g. 125 becomes "02:05".
        /// </summary>
        private void UpdateNext()
        {
            nextSprite.Bitmap.ClearTexts();
            
            nextSprite.Bitmap.Font.Color = Color.Red;
            nextSprite.Bitmap.Font.Size = TEXT_SIZE;
            nextSprite.Bitmap.DrawText(new Rectangle(0, 0, 120, TEXT_SIZE), "Next Pic", 0, true);
            nextSprite.Bitmap.DrawText(new Rectangle(196, 0, 120, TEXT_SIZE), "Time", 0, true);

            nextSprite.Bitmap.Font.Color = Color.Yellow;
            nextSprite.Bitmap.Font.Size = TEXT_SIZE;
            nextSprite.Bitmap.DrawText(new Rectangle(0, 32, 64, TEXT_SIZE), ((15 - InGame.Map.Level % 15)).ToString(), 1, true);
            nextSprite.Bitmap.DrawText(new Rectangle(196, 32, 100, TEXT_SIZE), (InGame.Temp.PlayTime / 60).ToString("D2") + ":" + (InGame.Temp.PlayTime % 60).ToString("D2"), 0, true);
        }

        /// <summary>
        /// While the controls window is open, any key from either input closes and disposes it, and
        /// the menu takes no input. Otherwise Cancel resumes play and restarts the level music.
        /// Confirm or Action runs the selected entry, with index meanings depending on trial mode.
        /// Player 2's inputs count only outside Single mode.
        /// </summary>
        public void UpdatePause()
        {
            if (isDisplayingKeys)
            {
                if (CustomInput1.AnyKey || CustomInput2.AnyKey)
                {
                    isDisplayingKeys = false;
                    windowDisplayKeys.Dispose();
                }
            }
            else
            {
                pauseWindow.Update();

                if (CustomInput1.Cancel || (InGame.Temp.GameMode != GameMode.Single && CustomInput2.Cancel))
                {
                    InGame.Temp.IsGamePausing = false;
                    InGame.System.PlaySong(new AudioFile(InGame.System.MusicName, 100, 100));
                }
                else if (CustomInput1.Confirm || (InGame.Temp.GameMode != GameMode.Single && CustomInput2.Confirm) || CustomInput1.Action || (InGame.Temp.GameMode != GameMode.Single && CustomInput2.Action))
                {
                    InGame.System.SoundPlay(Data.System.DecisionSoundEffect);

                    if (GamerServices.IsTrialMode)
                    {
                        switch (pauseWindow.Index)
                        {
                            case 0: //Buy
                                GamerServices.ShowMarketplace();
                                break;
                            case 1: //Resume
                                InGame.Temp.IsGamePausing = false;
                                InGame.System.PlaySong(new AudioFile(InGame.System.MusicName, 100, 100));
                                break;
                            case 2: //Controls
                                isDisplayingKeys = true;
                                windowDisplayKeys = new WindowDisplayKeys();
                                windowDisplayKeys.Z = 1000;
                                windowDisplayKeys.Update();
                                break;
                            // The label is set to the opposite of the current value before the
                            // flag flips. Turning the tutorial off also ends any open tutorial
                            // message. IsReadyToSave marks the change for saving when the player
                            // quits.
                            case 3: //Tutorial
                                if (InGame.System.IsTutorialOn)
                                {
                                    pauseWindow.Commands[3] = "Tutorial Off";
                                    if (InGame.Temp.IsMessageWindowShowing)
                                        InGame.Temp.MessageWindow.TerminateMessage();
                                }
                                else
                                    pauseWindow.Commands[3] = "Tutorial On";
                            
                                InGame.Temp.IsReadyToSave = true;
                                pauseWindow.Refresh();
                                InGame.System.IsTutorialOn = !InGame.System.IsTutorialOn;
                                break;
                            // In trial mode Quit refreshes system data and top scores, then always
                            // starts a save before returning to the title.
                            case 4: //Quit
                                InGame.Temp.IsGamePausing = false;
                                InGame.System.UpdateData();
                                InGame.Map.UpdateTopScores();
                                InGame.Temp.IsReadyToSave = false;
                                Storage.StartSaving();
                                Main.Scene = new SceneTitle();
                                break;
                        }
                    }
                    else
                    {
                        switch (pauseWindow.Index)
                        {
                            case 0: //Resume
                                InGame.Temp.IsGamePausing = false;
                                InGame.System.PlaySong(new AudioFile(InGame.System.MusicName, 100, 100));
                                break;
                            case 1: //Controls
                                isDisplayingKeys = true;
                                windowDisplayKeys = new WindowDisplayKeys();
                                windowDisplayKeys.Z = 1000;
                                windowDisplayKeys.Update();
                                break;
                            case 2: //Tutorial
                                if (InGame.System.IsTutorialOn)
                                {
                                    pauseWindow.Commands[2] = "Tutorial Off";
                                    if (InGame.Temp.IsMessageWindowShowing)
                                        InGame.Temp.MessageWindow.TerminateMessage();
                                }
                                else
                                    pauseWindow.Commands[2] = "Tutorial On";

                                InGame.Temp.IsReadyToSave = true;
                                pauseWindow.Refresh();
                                InGame.System.IsTutorialOn = !InGame.System.IsTutorialOn;
                                break;
                            case 3: //Quit
                                    InGame.Temp.IsGamePausing = false;

                                    // UpdateTopScores is the left operand, so it runs every time;
                                    // a save starts if it reports a change or if settings changes
                                    // are pending.
                                    if (InGame.Map.UpdateTopScores() || InGame.Temp.IsReadyToSave)
                                    {
                                        InGame.Temp.IsReadyToSave = false;
                                        Storage.StartSaving();
                                    }

                                    Main.Scene = new SceneTitle();
                                break;
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Called once per frame during game over. In DeathMatch the winner text is redrawn on each
        /// call, with "Nobody" for a tie.
        /// </summary>
        public void UpdateGameOver()
        {
            warningSprite.IsVisible = false;
            if (InGame.Temp.GameMode == GameMode.DeathMatch)
            {
                gameoverSprite.Bitmap.ClearTexts();
                gameoverSprite.Bitmap.Font.Color = Color.Red;
                gameoverSprite.Bitmap.Font.Size = 24;
                gameoverSprite.Bitmap.DrawText(new Rectangle(0, 0, gameoverSprite.Bitmap.Width, gameoverSprite.Bitmap.Height / 2), "The Winner is", 1, true);
                string name = "Nobody";

                if (InGame.Player1.Points > InGame.Player2.Points)
                    name = InGame.System.Player1Name;
                if (InGame.Player1.Points < InGame.Player2.Points)
                    name = InGame.System.Player2Name;

                // Centres the name assuming 32 pixels per character, e.g. a 5-character name on a
                // 400-wide bitmap starts at (400-160)/2=120.
                int xName = (gameoverSprite.Bitmap.Width - (name.Length * 32)) / 2;
                InGame.System.SinusText(name, gameoverSprite.Bitmap, new Rectangle(xName, (gameoverSprite.Bitmap.Height * 3) / 4, name.Length * 32, 32), 24, 8);
            }

            gameoverSprite.IsVisible = true;

            // The sprite turns 4 degrees per frame and scales with angle/360, so starting from 0
            // it reaches full size at 360 after 90 frames. The exact test relies on Angle
            // advancing only in steps of 4. Once it gets there, the scores are drawn and
            // IsGameOverDisplayed tells the caller the animation is done.
            if (gameoverSprite.Angle == 360)
            {
                UpdatePoints();
                IsGameOverDisplayed = true;
            }
            else
            {
                gameoverSprite.Angle += 4;
                gameoverSprite.ZoomX = gameoverSprite.Angle / 360.0f;
                gameoverSprite.ZoomY = gameoverSprite.ZoomX;
            }
        }
        #endregion
    }
}
