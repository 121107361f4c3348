/*
 * Runs a falling-balloon puzzle on a grid of 64-pixel cells, and also keeps tile-map state
 * (tileset tables, fog, scrolling, events). Update is the per-frame entry point. It refreshes
 * events when flagged, runs the game through UpdateEvents, then advances the fog scroll, tone and
 * opacity. UpdateEvents updates the surviving balloons, rebuilds same-colour neighbour links, pops
 * groups, moves and collects balloons, drops new ones on a timer, and handles pushes, item use,
 * levels, game over, the tutorial, input and awards. All of this shares the Balloons list and the
 * static InGame object (players, system flags, the pause timer, the game mode), so the order of
 * those calls matters. Setup fills the tileset and fog state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmelio.Run;
using Galmelio.Edit;
using Microsoft.Xna.Framework;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Game
{
    public class GameMap
    {
        /// <summary>
        /// Number of UpdateTutorial calls to wait between most tutorial steps (420); steps 9 to 11
        /// wait twice as long.
        /// </summary>
        private const int TUTO_TIME = 7 * 60;
        private const int TUTO_SIZE = 20;
        /// <summary>
        /// Every seventh balloon pushed off a border comes back as a mummy surprise instead of
        /// re-dropping in its own colour; Pushing counts these in CountBalloonPush.
        /// </summary>
        private const int PENALTY_FOR_MUMMY = 7;
        /// <summary>
        /// Pop checks compare joinedCount, the number of balloons found beyond the starting one,
        /// with this value minus one, so a group pops once it holds four balloons in all.
        /// </summary>
        private const int MAX_BALLOON_TO_POP = 4;
        private const float REGRESSION_LEVEL_INCREASE = 0.5f;
        /// <summary>
        /// UntilNextLevel starts at 24 and is topped up by 24 each time UpdateNextLevel finds it at
        /// zero or below.
        /// </summary>
        private const int BALLOONS_TO_NEXT_LEVEL = 4 * 6;
        #region Variables
        private Color TUTO_COLOR = Color.Yellow;
        /// <summary>
        /// Counts drop ticks in UpdateDropNewItem; a stone drops when it equals 12 - 3 * Difficulty
        /// and then restarts at zero, so at difficulty 1 a stone falls on every tenth tick.
        /// </summary>
        private int dropAStoneCounter;
        /// <summary>
        /// Counts balloons pushed off a border; reset to zero when it reaches PENALTY_FOR_MUMMY.
        /// </summary>
        private int CountBalloonPush;
        /// <summary>
        /// Starts at 8 rather than 0, so at difficulty 0 (target 10) the first surprise drops on
        /// the third drop tick instead of the eleventh.
        /// </summary>
        private int dropSurpriseCounter = 8;
        /// <summary>
        /// Index of the current tutorial step in UpdateTutorial's switch; it only moves forward.
        /// </summary>
        private int tutorialCounter;
        /// <summary>
        /// Countdown of UpdateTutorial calls; while above zero the current message stays up and no
        /// step runs.
        /// </summary>
        private int waitUntilNextTutorial;
        public int IdCounter;
        /// <summary>
        /// Incremented on every UpdateDropNewItem call outside a pause; a drop tick happens once it
        /// exceeds timeBetweenBalloons.
        /// </summary>
        private int timeCounter;
        private Surprise[] Powers = new Surprise[]{ Surprise.Bomb,
        Surprise.Mummy, Surprise.Fireball, Surprise.Ice, Surprise.Lightning, Surprise.NewLine, Surprise.Pause,
        Surprise.Dizzy, Surprise.Speed, Surprise.Star, Surprise.Swap, Surprise.Multiplicator, Surprise.Red,
        Surprise.Green, Surprise.Blue, Surprise.Yellow, Surprise.Stone};
        /// <summary>
        /// Indexed by balloon colour minus one, so colours 1 to 4 map to red, green, blue and
        /// yellow, the same order PlayBalloon uses.
        /// </summary>
        private Color[] Colors = new Color[] { Color.Red, Color.Green, Color.Blue, Color.Yellow };
         // Variable
        public List<GameBalloon> Balloons = new List<GameBalloon>();
        /// <summary>
        /// Balloons left to pop before the next level; UpdateNextLevel keeps any overshoot, so -2
        /// becomes 22.
        /// </summary>
        public int UntilNextLevel = BALLOONS_TO_NEXT_LEVEL;
        /// <summary>
        /// Added, cast to int, to RealY when UpdateMoveBalloons tests a player pickup one step
        /// lower; UpdateNextLevel sets it to min(8, 1 + Level / 20), so level 10 gives 1.5, which
        /// is used as 1.
        /// </summary>
        public float GameSpeed = 1.0F;
        /// <summary>
        /// Update calls between drop ticks. It starts at 180 and shrinks with level to a floor of
        /// 30. The pop score also multiplies by 180 / this value in integer division.
        /// </summary>
        private int timeBetweenBalloons = 180;
        public string ChipsetName;
        /// <summary>
        /// Passage and terrain-tag tables filled by SetupTileset, one entry per tile of the
        /// tileset.
        /// </summary>
        private byte[] passages;
        private byte[] terrainTags;
        public int Level = 1;
        private int tilesetID = 1;

        public int MapId; // map id
        public short[] EncounterList; // encounter list
        public short EncounterStep; // encounter step size
        /// <summary>
        /// Map size in tiles; the scroll methods clamp against this minus the editor's default
        /// size.
        /// </summary>
        public short Width = GalmelioEdit.GameMapWidth; // width
        public short Height = GalmelioEdit.GameMapHeight; // height
        private byte[] ObstacleBit =
            new byte[]{0x00,0x00,0x01,0x00,0x02,0x00,0x04,0x00,0x08,0x00,0x00};
        public int PanoramaHue; // panorama hue
        public int FogHue; // fog hue
        public short FogBlendType; // fog blend type
        public int FogSx; // fog scroll X
        public int FogSy; // fog scroll Y
        public string PanoramaName = string.Empty; // panorama file name
        public string FogName = string.Empty; // fog file name
        public float FogZoom = 1.0f; // fog zoom
        public byte FogOpacity = 0xFF; // fog opacity
        public string BattlebackName = string.Empty; // battle background file name
        public int DisplayX; // display X coordinate
        public int DisplayY; // display Y coordinate
        /// <summary>
        /// Set to request a Refresh of map events; UpdateRefresh checks it on InGame.Map, and
        /// Refresh clears it.
        /// </summary>
        public bool IsNeedRefresh; // refresh request
        /// <summary>
        /// Same length and indexes as the map's event array given to SetupEvents; slots for empty
        /// events are null, and Refresh skips them.
        /// </summary>
        public GameEvent[] Events; // events
        public List<GameParticle> Particles = new List<GameParticle>();
        public float FogOx; // fog X
        public float FogOy; // fog Y
        /// <summary>
        /// fogTone eases toward fogToneTarget over fogToneDuration calls of UpdateFogColour; the
        /// opacity pair below works the same way in UpdateFog.
        /// </summary>
        private Tone fogTone; // fog tone
        private Tone fogToneTarget;
        private int fogToneDuration;
        private int fogOpacityDuration;
        private byte fogOpacityTarget;
        /// <summary>
        /// Scroll request set by StartScroll; scrollRest is in pixels, and IsScrolling reports it
        /// being above zero.
        /// </summary>
        private short scrollDirection;
        private int scrollRest;
        private short scrollSpeed;

        /// <summary>
        /// Audio that Autoplay starts again when the matching auto flag is set.
        /// </summary>
        private AudioFile MusicLoop;
        private AudioFile SoundLoop;
        private bool isAutoMusicLoop;
        private bool isAutoSoundLoop;
        #endregion
        #region Generate Map
        /// <summary>
        /// Fills the bottom 2 + Level rows of the window with random-coloured balloons, one per
        /// 64-pixel column. If the window is 10 cells high and Level is 1, i runs 10, 9, 8, so
        /// balloons go into rows 9, 8 and 7. It uses its own Random rather than InGame.Rnd.
        /// </summary>
        public void InitiateMap()
        {
            Random rand = new Random();
            for (int i = GalmelioEdit.GameWindowHeight / 64; i > GalmelioEdit.GameWindowHeight / 64 - 2 - Level; i--)
            {
                for (int j = 0; j < GalmelioEdit.GameWindowWidth / 64; j++)
                {
                    // rand.Next(1, 5) yields colours 1 to 4; i - 1 converts the loop counter into
                    // a zero-based row.
                    Balloons.Add(new GameBalloon(j, i - 1, rand.Next(1, 5)));
                }

            }
        }
        #endregion


        #region Update

        #region Update Balloons
        /// <summary>
        /// Moves resting balloons down and lets players pick up balloons that are erased but not
        /// popping. Everything freezes while the pause timer runs. Player1 is tested first, so when
        /// both players touch the same balloon, Player1 gets it.
        /// </summary>
        public void UpdateMoveBalloons()
        {
            if (InGame.System.IsTimerWorking)
                return;
            foreach (GameBalloon balloon in Balloons)
            {
                // The test uses the position one GameSpeed step lower, so the pickup happens just
                // before the balloon would land on the player.
                if (!balloon.IsPopping && balloon.IsErased && balloon.IsCollidingWithPlayer(InGame.Player1, balloon.RealX, balloon.RealY + (int)GameSpeed))
                {
                    // A stone makes the player dizzy and vanishes, a plain balloon just vanishes,
                    // and a mummy is left alone. Every other surprise goes into the player's
                    // inventory.
                    if (balloon.SpecialItem == Surprise.Stone)
                    {
                        InGame.Player1.StartDizzy();
                        balloon.Terminate();
                    }
                    else if (balloon.SpecialItem == Surprise.Balloon)
                        balloon.Terminate();
                    else if (balloon.SpecialItem != Surprise.Mummy)
                    {
                        InGame.Player1.PushItem(balloon.SpecialItem);
                        balloon.KilledByItem(InGame.Player1);
                    }
                }
                else if (!balloon.IsPopping && balloon.IsErased && balloon.IsCollidingWithPlayer(InGame.Player2, balloon.RealX, balloon.RealY + (int)GameSpeed))
                {
                    if (balloon.SpecialItem == Surprise.Stone)
                    {
                        InGame.Player2.StartDizzy();
                        balloon.Terminate();
                    }
                    else if (balloon.SpecialItem == Surprise.Balloon)
                        balloon.Terminate();
                    else if (balloon.SpecialItem != Surprise.Mummy)
                    {
                        InGame.Player2.PushItem(balloon.SpecialItem);
                        balloon.KilledByItem(InGame.Player2);
                    }
                }
                else if(!balloon.IsMoving)
                {
                    // Only balloons that are not already moving get a new 8-pixel downward step,
                    // so a move in progress is never restarted.
                    balloon.MoveDown(false, 8);
                }
            }
        }

        /// <summary>
        /// Handles level-up and the clean-board bonus. Both can happen in the same call, and then
        /// two full lines drop.
        /// </summary>
        private void UpdateNextLevel()
        {
            if (UntilNextLevel <= 0)
            {
                // Adding rather than resetting keeps the overshoot from several pops in one frame.
                UntilNextLevel += BALLOONS_TO_NEXT_LEVEL;
                Level++;
                InGame.Hud.IsLevelUp = true;
                GameSpeed = Math.Min(8, 1 + (Level / 20F));
                // Interval drops by (Difficulty + 1) per level with a floor of 30. At difficulty 2
                // and level 10 it is 180 - 30 = 150; from level 50 on it stays at 30.
                timeBetweenBalloons = Math.Max(30,180 - Level * (InGame.System.Difficulty + 1));
                // The level-up jingle plays only when neither player has a star counter running.
                if (InGame.Player1.StarCounter == 0 && InGame.Player2.StarCounter == 0)
                {
                    InGame.System.MusicEffectPlay(new AudioFile("LevelUp", 100, 100));
                }
                
                DropAFullLine();
            }
            // Fewer than two balloons left and no pause running gives each active player 250
            // points and a fresh line.
            if (InGame.Map.Balloons.Count < 2 && InGame.Temp.Timer == 0)
            {
                InGame.Player1.Points += 250;
                InGame.System.Tag(InGame.Player1, "Clean +250", "", 120, true, false, Color.Red, 0, 16);
                if (InGame.Temp.GameMode != GameMode.Single)
                {
                    InGame.Player2.Points += 250;
                    InGame.System.Tag(InGame.Player2, "Clean +250", "", 120, true, false, Color.Red, 0, 16);
                }
                DropAFullLine();
            }
        }
        #endregion

        #region Drop New Balloons And Surprises
        /// <summary>
        /// Adds one random-coloured balloon to every top-row column whose spawn box is free;
        /// columns that are blocked are skipped. Nothing happens during a pause.
        /// </summary>
        private void DropAFullLine()
        {
            if (InGame.System.IsTimerWorking)
                return;
            for (int i = 0; i < GalmelioEdit.GameWindowWidth / 64; i++)
            {
                // Column i is tested at its pixel centre i * 64 + 32 at y 0, while the balloon
                // constructor takes the column index itself.
                if (!CollideWithAnyBalloon(i * 64 + 32, 0))
                    Balloons.Add(new GameBalloon(i, 0, InGame.Rnd.Next(1, 5)));
            }
        }
        /// <summary>
        /// Drops one stone into the first free top-row column, starting at a random column and
        /// moving right with wraparound. If every column is blocked, no stone drops.
        /// </summary>
        private void DropStone()
        {
            if (InGame.System.IsTimerWorking)
                return;
            int col = InGame.Rnd.Next(0, GalmelioEdit.GameWindowWidth / 64);
            for (int i = 0; i < GalmelioEdit.GameWindowWidth / 64; i++)
            {
                // The modulo wraps the pixel centre; with a 640-pixel window, col + i = 10 gives
                // 672 % 640 = 32, the centre of column 0.
                if (!CollideWithAnyBalloon(((col + i) * 64 + 32) % GalmelioEdit.GameWindowWidth, 0))
                {
                    Balloons.Add(new GameBalloon((col + i) % (GalmelioEdit.GameWindowWidth / 64), 0, Surprise.Stone));
                    break;
                }
            }
        }
        /// <summary>
        /// Timer-driven drops. Once timeCounter passes timeBetweenBalloons, a tick may add a stone
        /// and a surprise and always tries to add one normal balloon. The counter restarts at 0 and
        /// is then incremented, so ticks come every timeBetweenBalloons + 1 calls. During a pause
        /// the counter itself stops.
        /// </summary>
        private void UpdateDropNewItem()
        {
            if (InGame.System.IsTimerWorking)
                return;
            if (timeCounter > timeBetweenBalloons)
            {
                timeCounter = 0;
                // With the counter compared before it is incremented, a stone falls every (13 - 3
                // * Difficulty) ticks; at difficulty 4 the target is 0, so a stone falls every
                // tick.
                if (dropAStoneCounter == (12 - InGame.System.Difficulty * 3))
                {
                    dropAStoneCounter = 0;
                    DropStone();
                }
                else
                    dropAStoneCounter++;
                // A surprise falls when the counter reaches 10 * (Difficulty + 1), then the count
                // restarts from zero.
                if (dropSurpriseCounter == 10 * (InGame.System.Difficulty+1))
                {
                    dropSurpriseCounter = 0;
                    this.DropNewSurprise(GetRandomPower());
                }
                else
                    dropSurpriseCounter++;
                DropNewBalloon(0);
            }
            timeCounter++;
        }

        /// <summary>
        /// Picks the kind of surprise to drop. With odds of 1 in (4 - Difficulty) it takes a random
        /// entry of Temp.BadSurprises, so at difficulty 3 it always does. Otherwise it takes one of
        /// seven base kinds, plus one extra kind for each power award already unlocked.
        /// </summary>
        private Surprise GetRandomPower()
        {
            if (InGame.Rnd.Next(0,4- InGame.System.Difficulty) == 0)
            {
                return InGame.Temp.BadSurprises[InGame.Rnd.Next(0, InGame.Temp.BadSurprises.Count)];
            }
            List<Surprise> ValidSurprises = new List<Surprise>() { Surprise.Red,
        Surprise.Green, Surprise.Blue, Surprise.Yellow, Surprise.Bullet, Surprise.Bomb, Surprise.Ice };
            if (InGame.System.Awards[(int)Award.Fireball])
                ValidSurprises.Add(Surprise.Fireball);
            if (InGame.System.Awards[(int)Award.Lightning])
                ValidSurprises.Add(Surprise.Lightning);
            if (InGame.System.Awards[(int)Award.Pause])
                ValidSurprises.Add(Surprise.Pause);
            if (InGame.System.Awards[(int)Award.Speed])
                ValidSurprises.Add(Surprise.Speed);
            if (InGame.System.Awards[(int)Award.Star])
                ValidSurprises.Add(Surprise.Star);
            if (InGame.System.Awards[(int)Award.Multiply])
                ValidSurprises.Add(Surprise.Multiplicator);
            if (InGame.System.Awards[(int)Award.Air_Strike])
                ValidSurprises.Add(Surprise.AirStrike);
            if (InGame.System.Awards[(int)Award.Fifty_Points])
                ValidSurprises.Add(Surprise.Fifty);
            return ValidSurprises[InGame.Rnd.Next(0, ValidSurprises.Count)];
        }
        #endregion

        #region Update Tutorial
        /// <summary>
        /// Step-by-step tutorial. Each call that is not waiting or blocked by a dizzy player clears
        /// the message and runs the current step. Unconditional steps post text, advance and set a
        /// wait. Steps 1, 4, 5, 7 and 8 post nothing until their condition holds, and recheck on
        /// every call. Steps 5 and 6 set no wait, so the next step runs on the following call. Step
        /// 16 is terminal and only keeps closing the message window.
        /// </summary>
        private void UpdateTutorial()
        {
            if (!InGame.System.IsTutorialOn)
                return;
            if (waitUntilNextTutorial > 0)
            {
                waitUntilNextTutorial--;
                return;
            }
            if (InGame.Player1.DizzyCounter > 0 || InGame.Player2.DizzyCounter > 0)
                return;
            // Cleared on every active call, so a message posted by a step lasts only through its
            // own wait countdown.
            InGame.System.MessagePosition = 0;
            InGame.Temp.MessageText = null;
            string Name;
            // Trash mode swaps the word used in every message.
            if (InGame.System.IsTrashModeOn)
                Name = "Zombie";
            else
                Name = "Balloon";
            switch (tutorialCounter)
            {
                case 0:InGame.Temp.MessageText = "\\c[1]Welcome in the Tutorial\\c[0]\nPop "+Name+"s by pushing and gathering "+
                    GameMap.MAX_BALLOON_TO_POP + " or more of the\nSame-color. You may also use more than 18 Surprises \nTo help you reaching High Scores.\nHop and Pop is 'Some fun for Smart People'";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME;
                    break;
                case 1:
                InGame.Temp.MessageWindow.TerminateMessage();
                    // Advances only once Player1 is moving.
                    if (InGame.Player1.IsMoving)
                    {
                        InGame.Temp.MessageText = "To Open Pause Menu and Turn Tutorial off:\n" + CustomInput1.GameButtons[0].ToString();
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME;
                    }
                    break;
                case 2:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "Move around using your Left Stick";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME;
                    break;
                case 3:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "To jump use\n" + CustomInput1.GameButtons[2].ToString();
                    tutorialCounter++;
                    waitUntilNextTutorial = 180;
                    break;
                case 4:
                InGame.Temp.MessageWindow.TerminateMessage();
                    // Needs a jump press to advance; step 5 then needs a second jump press.
                    if (CustomInput1.Jump || CustomInput2.Jump)
                    {
                        InGame.Temp.MessageText = "To push " + Name + "s and make color-combo, use\n" + CustomInput1.GameButtons[3].ToString();
                        tutorialCounter++;
                        waitUntilNextTutorial = TUTO_TIME;
                    }
                    break;
                case 5:
                InGame.Temp.MessageWindow.TerminateMessage();
                    if (CustomInput1.Jump || CustomInput2.Jump)
                    {
                    InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "Combine Jump and Push to push Rows at different Height";
                        tutorialCounter++;
                    }
                    break;
                case 6: 
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "To Pop "+Name+"s\nGather at least" + MAX_BALLOON_TO_POP + " same-color "+Name+"s";
                    tutorialCounter++;
                    break;
                case 7:
                InGame.Temp.MessageWindow.TerminateMessage();
                    // Waits until exactly one balloon is left before the next level.
                    if (InGame.Map.UntilNextLevel == 1)
                    {
                        InGame.Temp.MessageText = "Every " + BALLOONS_TO_NEXT_LEVEL.ToString() + "  "+Name+
                            "s popped you raise-up a Level\nA new line is dropped then\nThe Better you get, the Faster it goes";
                        tutorialCounter++;
                        waitUntilNextTutorial = TUTO_TIME;
                    }
                    break;
                case 8:
                InGame.Temp.MessageWindow.TerminateMessage();
                    // Advances once either player holds at least one surprise.
                    if (InGame.Player1.Surprises.Count > 0 || InGame.Player2.Surprises.Count > 0)
                    {
                        InGame.Temp.MessageText = "Collected Surprises to add Powers down below\nTo use the first one hit\n" + CustomInput1.GameButtons[4].ToString();
                        tutorialCounter++;
                        waitUntilNextTutorial = TUTO_TIME;
                    }
                    break;
                case 9:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "You can unlock new Powers when you level-up\n";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME * 2;
                    break;
                case 10:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "Mummies can't be moved but they\npop if they reach the bottom\nYou can also get rid of them using Surprises";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME * 2;
                    break;
                case 11:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "You can Shout a Message with\n" + CustomInput1.GameButtons[7].ToString();
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME * 2;
                    break;
                case 12:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "Warning! When a  "+Name+" reaches the Top\n\\c[2]It's Game Over\\c[0]";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME;
                    break;
                case 13:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "If you push a  " + Name + " against the border\nIt will re-appear on the top";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME;
                    break;
                case 14:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "Powers are the Keys to High-Score\nAnd to help you in bad situation\n";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME;
                    break;
                case 15:
                InGame.Temp.MessageWindow.TerminateMessage();
                    InGame.Temp.MessageText = "Turn-off the Tutorial in the Pause Menu\nYour choices will be saved when game is over";
                    tutorialCounter++;
                    waitUntilNextTutorial = TUTO_TIME;
                    break;
                case 16:
                    InGame.Temp.MessageWindow.TerminateMessage();
                    break;
            }
        }
        #endregion

        // Drop balloon on top of the screen, if balloon is colliding others are checked
        private void DropNewBalloon(int forceColor)
        {
            // The constructor gets a random column. A positive forceColor re-drops a balloon
            // pushed off a border in its old colour and marks it with animation 3; zero means a
            // random colour from 1 to 4.
            GameBalloon balloon = new GameBalloon(InGame.Rnd.Next(0, GalmelioEdit.GameWindowWidth / 64), 0, 
                forceColor > 0 ? forceColor : InGame.Rnd.Next(1,5));
            if (forceColor > 0)
                balloon.AnimationId = 3;
            for (int i = 0; i < GalmelioEdit.GameWindowWidth / 64; i++)
            {
                // X is shifted one column right before each test, so the random column is tried
                // last. From 608 on a 640-pixel window, the next try is (608 + 64) % 640 = 32. If
                // every column is blocked, the balloon is never added.
                balloon.X = (balloon.X + 64) % GalmelioEdit.GameWindowWidth;
                if (!CollideWithAnyBalloon(balloon.X, balloon.Y))
                {
                    Balloons.Add(balloon);
                    break;
                }
            }
        }

        // Drop Surprise on top of the screen, if Surprise is colliding others are checked
        private void DropNewSurprise(Surprise power)
        {
            // Same placement scan as DropNewBalloon, but the balloon carries the given surprise;
            // if every top cell is blocked, the surprise is dropped silently.
            GameBalloon surpriseBalloon = new GameBalloon(InGame.Rnd.Next(0, GalmelioEdit.GameWindowWidth / 64), 0, power);
            for (int i = 0; i < GalmelioEdit.GameWindowWidth / 64; i++)
            {
                surpriseBalloon.X = (surpriseBalloon.X + 64) % GalmelioEdit.GameWindowWidth;
                if (!CollideWithAnyBalloon(surpriseBalloon.X, surpriseBalloon.Y))
                {
                    Balloons.Add(surpriseBalloon);
                    break;
                }
            }
        }

        public bool IsScrolling
        {
            get { return scrollRest > 0; }
        }
        #region POP
        /// <summary>
        /// Runs the same same-colour flood fill as CheckPopConditions. Unlike it, this one also
        /// counts moving balloons, awards nothing, and always clears the IsPopping flags again. It
        /// returns true if any group of four or more exists.
        /// </summary>
        private bool IsCheckPopConditions()
        {
            bool canPop = false;
            int joinedCount = 0;
            List<GameBalloon> PopList = new List<GameBalloon>();
            int P1PopCount = 0;
            int P2PopCount = 0;
            foreach (GameBalloon first in Balloons)
            {
                if (first != null && first.SpecialItem == Surprise.Balloon && !first.IsPopping && !first.IsErased)
                {
                    PopList.Clear();
                    PopList.Add(first);
                    first.IsPopping = true;
                    int j = 0;
                    joinedCount = 0;
                    P1PopCount = P2PopCount = 0;
                    while (PopList.Count > j)
                    {
                        foreach (GameBalloon neighbour in PopList[j].Surrounded)
                        {
                            if (neighbour != null && neighbour.SpecialItem == Surprise.Balloon && !neighbour.IsPopping)
                            {
                                joinedCount++;
                                neighbour.IsPopping = true;
                                PopList.Add(neighbour);
                                if (neighbour.LastPlayerPush == 1)
                                    P1PopCount++;
                                if (neighbour.LastPlayerPush == 2)
                                    P2PopCount++;
                            }
                        }
                        j++;
                    }
                    if (joinedCount >= MAX_BALLOON_TO_POP - 1)
                    {
                        canPop = true;
                    }
                    foreach (GameBalloon popped in PopList)
                    {
                        popped.IsPopping = false;
                    }
                }
            }
            return canPop;
        }
        /// <summary>
        /// Finds and pops groups. For each resting, plain, unvisited balloon it does a
        /// breadth-first walk over the Surrounded links, using IsPopping as the visited mark.
        /// Groups of four or more score and are terminated. Smaller groups get their flags cleared
        /// so they can be found again from another balloon. UpdateSurroundingBalloons must run
        /// first, or the links are stale.
        /// </summary>
        private void CheckPopConditions()
        {
            int joinedCount = 0;
            List<GameBalloon> PopList = new List<GameBalloon>();
            int P1PopCount = 0;
            int P2PopCount = 0;
            int comboCount=0;
            foreach (GameBalloon first in Balloons)
            {
                if (first != null && first.SpecialItem == Surprise.Balloon && !first.IsMoving && !first.IsPopping && !first.IsErased)
                {
                    PopList.Clear();
                    PopList.Add(first);
                    first.IsPopping = true;
                    int j = 0;
                    joinedCount = 0;
                    // Counts which player last pushed each group member; in multiplayer the player
                    // with more pushes in the group gets the points.
                    P1PopCount = first.LastPlayerPush == 1 ? 1 : 0; // the first one counts for its pusher too
                    P2PopCount = first.LastPlayerPush == 2 ? 1 : 0;
                    while (PopList.Count > j)
                    {
                        foreach (GameBalloon neighbour in PopList[j].Surrounded)
                        {
                            if (neighbour != null && neighbour.SpecialItem == Surprise.Balloon && !neighbour.IsMoving && !neighbour.IsPopping)
                            {
                                joinedCount++;
                                neighbour.IsPopping = true;
                                PopList.Add(neighbour);
                                if (neighbour.LastPlayerPush == 1)
                                    P1PopCount++;
                                if (neighbour.LastPlayerPush == 2)
                                    P2PopCount++;
                            }
                        }
                        j++;
                    }
                    // joinedCount excludes the starting balloon, so 3 here means a group of four.
                    if (joinedCount >= MAX_BALLOON_TO_POP - 1)
                    {
                        // comboCount counts the groups popped in this call. The second group in
                        // the same frame is credited twice its Pts, the third three times; the tag
                        // shows Pts without that factor.
                        comboCount++;

                        // Integer arithmetic: a four-group has n = 3, so 3 * 3 * 2 = 18. That is
                        // multiplied by 180 / timeBetweenBalloons (1 at 180 or 100, 2 at 90), plus
                        // 3 * Difficulty. A five-group gives 4 * 4 * 3 = 48 before the factor.
                        int Pts = joinedCount* joinedCount * (joinedCount-1) * (180/timeBetweenBalloons) + InGame.System.Difficulty * 3;
                        if (InGame.Temp.GameMode != GameMode.Single)
                        {
                            // When both players pushed the same number of the group's balloons,
                            // neither branch runs, and the group pops without awarding points.
                            if (P1PopCount > P2PopCount)
                            {
                                // joinedCount 4 and 5 mean groups of five and six, which unlock
                                // Combo_5 and Combo_6.
                                if (joinedCount == 4 && !InGame.System.Awards[(int)Award.Combo_5])
                                    UnLock(Award.Combo_5, InGame.Player1);
                                if (joinedCount == 5 && !InGame.System.Awards[(int)Award.Combo_6])
                                    UnLock(Award.Combo_6, InGame.Player1);
                                // An active multiplicator counter quadruples the group's score.
                                Pts *=  (InGame.Player1.MultiplicatorCounter > 0 ? 4 : 1);
                                InGame.Player1.Points += Pts* comboCount;
                                InGame.System.Tag(first,"+"+Pts.ToString(), "", 120, true, false,Colors[first.color-1],0,(GalmelioEdit.DefaultFontSize+joinedCount*4));
                            }
                            if (P1PopCount < P2PopCount)
                            {
                                if (joinedCount == 4 && !InGame.System.Awards[(int)Award.Combo_5])
                                    UnLock(Award.Combo_5, InGame.Player2);
                                if (joinedCount == 5 && !InGame.System.Awards[(int)Award.Combo_6])
                                    UnLock(Award.Combo_6, InGame.Player2);
                                Pts *= (InGame.Player2.MultiplicatorCounter > 0 ? 4 : 1);
                                InGame.Player2.Points += Pts* comboCount;
                                InGame.System.Tag(first, "+" + Pts.ToString(), "", 120, true, false, Colors[first.color - 1], 0, (GalmelioEdit.DefaultFontSize + joinedCount * 4));
                            }
                        }
                        else
                        {
                            if (joinedCount == 4 && !InGame.System.Awards[(int)Award.Combo_5])
                                UnLock(Award.Combo_5, InGame.Player1);
                            if (joinedCount == 5 && !InGame.System.Awards[(int)Award.Combo_6])
                                UnLock(Award.Combo_6, InGame.Player1);
                            Pts *= (InGame.Player1.MultiplicatorCounter > 0 ? 4 : 1);
                            InGame.Player1.Points += Pts* comboCount;
                            InGame.System.Tag(first, "+" + Pts.ToString(), "", 120, true, false,Colors[first.color - 1], 0, (GalmelioEdit.DefaultFontSize + joinedCount * 4));
                        }
                        // Popped balloons keep IsPopping true, so later iterations of the outer
                        // loop skip them.
                        foreach (GameBalloon popped in PopList)
                        {
                            popped.Terminate();
                        }
                        continue;
                    }
                    foreach (GameBalloon popped in PopList)
                    {
                        popped.IsPopping = false;
                    }
                }
            }
        }
        #endregion
        #region Player Control
        /// <summary>
        /// Copies input into the player movement flags each frame. A shout shows one of seven
        /// random lines and then blocks further shouts for 180 frames. While a swap counter runs,
        /// left and right input are exchanged. Player2 is handled only outside single-player mode.
        /// </summary>
        public void UpdatePlayers()
        {
            if (CustomInput1.Shout && InGame.Player1.ShoutWaitCounter == 0)
            {
                InGame.Player1.ShoutWaitCounter = 3 * 60;
                // Next(0, 7) picks indexes 0 to 6, so the shout list needs at least seven entries.
                InGame.System.Tag(InGame.Player1, InGame.System.ShoutPlayer1[InGame.Rnd.Next(0, 7)], "", 3 * 60, true,
                    false,Color.LightBlue
                    ,0,GalmelioEdit.DefaultFontSize);
            }
                InGame.Player1.GoLeft = (InGame.Player1.SwapCounter == 0 ? CustomInput1.Left : CustomInput1.Right);
                InGame.Player1.GoRight = (InGame.Player1.SwapCounter == 0 ? CustomInput1.Right : CustomInput1.Left);
                InGame.Player1.GoJump = CustomInput1.Jump;
            if (InGame.Temp.GameMode != GameMode.Single)
            {
                if (CustomInput2.Shout && InGame.Player2.ShoutWaitCounter == 0)
                {
                    InGame.Player2.ShoutWaitCounter = 3 * 60;
                    InGame.System.Tag(InGame.Player2, InGame.System.ShoutPlayer2[InGame.Rnd.Next(0, 7)], "", 3 * 60, true,
                        false, Color.PaleVioletRed,
                        0, GalmelioEdit.DefaultFontSize);
                }
                InGame.Player2.GoLeft = InGame.Player2.SwapCounter == 0 ? CustomInput2.Left : CustomInput2.Right;
                InGame.Player2.GoRight = InGame.Player2.SwapCounter == 0 ? CustomInput2.Right : CustomInput2.Left;
                InGame.Player2.GoJump = CustomInput2.Jump;
            }
        }
        #endregion

        /// <summary>
        /// Applies item use for each active player. It then syncs IsTimerWorking with Temp.Timer,
        /// which is what freezes drops and movement during a pause.
        /// </summary>
        private void UpdateSpecialItem()
        {
            if(CustomInput1.SpecialItem)
                UsingItem(InGame.Player1);
            if (InGame.Temp.GameMode != GameMode.Single && CustomInput2.SpecialItem)
            {
                UsingItem(InGame.Player2);
            }
            InGame.System.IsTimerWorking = InGame.Temp.Timer > 0;
        }

        /// <summary>
        /// Uses the surprise at the player's PowerIndex and removes it from the inventory through
        /// PopItem. The four colour cases return early, because PlayBalloon calls PopItem itself
        /// only when the drop succeeds; a blocked drop keeps the item. Kinds without a case here
        /// are simply removed.
        /// </summary>
        public void UsingItem(GamePlayer player)
        {
            if (player.Surprises.Count == 0)
                return;
            switch (player.Surprises[player.PowerIndex])
            {
                case Surprise.Balloon:
                    InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                    break;
                case Surprise.Bomb:
                    PlayBomb(player);
                    break;
                case Surprise.Fireball:
                    PlayFireball(player);
                    break;
                case Surprise.Ice:
                    PlayIce(player);
                    break;
                case Surprise.Lightning:
                    PlayLightning(player);
                    break;
                case Surprise.NewLine:
                    DropAFullLine();
                    break;
                case Surprise.Pause:
                    PlayPause(player);
                    break;
                case Surprise.Dizzy:
                    PlayDizzy(player);
                    break;
                case Surprise.Speed:
                    PlaySpeed(player);
                    break;
                case Surprise.Star:
                    PlayStar(player);
                    break;
                case Surprise.Swap:
                    PlaySwap(player);
                    break;
                case Surprise.Multiplicator:
                    PlayMultiplicator(player);
                    break;
                case Surprise.Red:
                    PlayBalloon(player, 1);
                    return;
                case Surprise.Green:
                    PlayBalloon(player, 2);
                    return;
                case Surprise.Blue:
                    PlayBalloon(player, 3);
                    return;
                case Surprise.Yellow:
                    PlayBalloon(player, 4);
                    return;
                case Surprise.Bullet:
                    PlayBullet(player);
                    break;
                case Surprise.AirStrike:
                    PlayAirStrike(player);
                    break;
            }
            player.PopItem();
        }

        /// <summary>
        /// Fires a bullet projectile with direction value 4 when the player faces left and 6
        /// otherwise.
        /// </summary>
        private void PlayBullet(GamePlayer player)
        {
            InGame.Screen.StartShake(2, 2, 30);
            InGame.System.SoundPlay(new AudioFile("Speed",100,50));
            InGame.Party.Ranged.Add(new Custom.GameRanged(player, "Bullet", player.IsLeft?4:6));
        }

        /// <summary>
        /// Launches one projectile per column at x = i * 64. The second number starts at 60 and
        /// falls by 3 for each column to the right.
        /// </summary>
        private void PlayAirStrike(GamePlayer player)
        {
            InGame.System.SoundPlay(new AudioFile("Rocket", 100, 100));
            InGame.Screen.StartShake(5, 9, 30);
            for (int i = 0; i < GalmelioEdit.GameWindowWidth / 64; i++)
                InGame.Party.Ranged.Add(new Custom.GameRanged(player, i* 64,60-i*3, "AirStrike", 2));
        }

        /// <summary>
        /// Starts a 1800-count pause timer. While it runs, drops, balloon movement and game-over
        /// checks are skipped. It is refused with a buzzer when a pause is already running or the
        /// board is empty.
        /// </summary>
        private void PlayPause(GamePlayer player)
        {
            if (InGame.Temp.Timer > 0 || Balloons.Count == 0)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            int pauseDuration = 30 * 60;
            InGame.Temp.Timer = pauseDuration;
            InGame.System.IsTimerWorking = true;
            InGame.System.MusicEffectPlay(new AudioFile("Pause", 100, 100));
            InGame.System.Tag(player, "", "pause", pauseDuration,true,false);
        }

        /// <summary>
        /// Turns on four-times scoring for 1800 counts; refused while it is already active.
        /// </summary>
        private void PlayMultiplicator(GamePlayer player)
        {
            if (player.MultiplicatorCounter>0)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            InGame.System.Tag(player, "x4", "", 30 * 60, true, false);
            player.MultiplicatorCounter= 30 * 60;
        }

        /// <summary>
        /// Starts a 600-count star effect; while it runs, UpdateNextLevel does not play the
        /// level-up jingle.
        /// </summary>
        private void PlayStar(GamePlayer player)
        {
            if (player.StarCounter > 0)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            InGame.System.Tag(player, "", "star", 10*60, true, false);
            InGame.System.MusicEffectPlay(new AudioFile("Star", 100, 100));
            player.StarCounter= 10 * 60;
        }

        /// <summary>
        /// Places a balloon of the given colour one cell ahead of the player, credited to that
        /// player for pop scoring.
        /// </summary>
        private void PlayBalloon(GamePlayer player, int color)
        {
            // Drop Balloon in Front of Player
            // If colliding do nothing
            int distanceAhead = (player.IsLeft ? (-64 - player.CollisionWidth / 2) :
                (64 + player.CollisionWidth / 2));
            // The target is snapped to its column centre. With X 200, a collision width of 32 and
            // facing right, the offset is 64 + 16 = 80, and 280 / 64 * 64 + 32 = 288.
            if (player.IsColliding((player.X + distanceAhead) / 64 * 64 + 32, player.Y))
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            GameBalloon balloon = new GameBalloon((player.X + distanceAhead) / 64, player.Y / 64, color);
            balloon.LastPlayerPush = (player == InGame.Player1 ? 1 : 2);
            Balloons.Add(balloon);
            balloon.AnimationId = 1;
            player.PopItem();
        }
        /// <summary>
        /// Adds four thunder projectiles with values 2, 4, 6 and 8, plus a white flash.
        /// </summary>
        private void PlayLightning(GamePlayer player)
        {
            InGame.System.SoundPlay(new AudioFile("Thunder", 100, 100));
            InGame.Screen.StartFlash(Color.White, 10);
            InGame.Party.Ranged.Add(new Custom.GameRanged(player, "Thunder", 2));
            InGame.Party.Ranged.Add(new Custom.GameRanged(player, "Thunder", 4));
            InGame.Party.Ranged.Add(new Custom.GameRanged(player, "Thunder", 6));
            InGame.Party.Ranged.Add(new Custom.GameRanged(player, "Thunder", 8));
        }

        private void PlayIce(GamePlayer player)
        {
            player.AnimationId = 8;
            InGame.Screen.StartShake(3, 5, 30);
            InGame.System.SoundPlay(new AudioFile("Ice", 100, 100));
            InGame.Party.Ranged.Add(new Custom.GameRanged(player, "Ice", 2));
        }

        private void PlayFireball(GamePlayer player)
        {
            player.AnimationId = 7;
            InGame.Screen.StartShake(3, 9, 30);
            InGame.System.SoundPlay(new AudioFile("Fireball", 100, 100));
            InGame.Party.Ranged.Add(new Custom.GameRanged(player, "Fireball", (player.IsLeft?4:6)));
        }

        #region Update Awards
        /// <summary>
        /// Unlocks awards from thresholds; it runs every frame for each active player. Power awards
        /// open every 3000 total points, up to 24000, adding kinds to GetRandomPower. UnLock
        /// ignores awards that are already held, so each one is credited to whichever player is
        /// checked first (Player1).
        /// </summary>
        private void UpdateAwards(GamePlayer player)
        {
            if (!InGame.System.Awards[(int)Award.Speed] && InGame.System.TotalPoints >= 3000)
                UnLock(Award.Speed, player);
            if (!InGame.System.Awards[(int)Award.Multiply] && InGame.System.TotalPoints >= 6000)
                UnLock(Award.Multiply, player);
            if (!InGame.System.Awards[(int)Award.Fireball] && InGame.System.TotalPoints >= 9000)
                UnLock(Award.Fireball, player);
            if (!InGame.System.Awards[(int)Award.Lightning] && InGame.System.TotalPoints >= 12000)
                UnLock(Award.Lightning, player);
            if (!InGame.System.Awards[(int)Award.Pause] && InGame.System.TotalPoints >= 15000)
                UnLock(Award.Pause, player);
            if (!InGame.System.Awards[(int)Award.Air_Strike] && InGame.System.TotalPoints >= 18000)
                UnLock(Award.Air_Strike, player);
            if (!InGame.System.Awards[(int)Award.Fifty_Points] && InGame.System.TotalPoints >= 21000)
                UnLock(Award.Fifty_Points, player);
            if (!InGame.System.Awards[(int)Award.Star] && InGame.System.TotalPoints >= 24000)
                UnLock(Award.Star, player);
            if (!InGame.System.Awards[(int)Award.Level_100] && InGame.Map.Level >= 100)
                UnLock(Award.Level_100, player);
            if (!InGame.System.Awards[(int)Award.Level_200] && InGame.Map.Level >= 200)
                UnLock(Award.Level_200, player);
            if (!InGame.System.Awards[(int)Award.Points_2000] && player.Points >= 2000)
                UnLock(Award.Points_2000, player);
            if (!InGame.System.Awards[(int)Award.Points_5000] && player.Points >= 5000)
                UnLock(Award.Points_5000, player);
            if (!InGame.System.Awards[(int)Award.Addicted] && InGame.System.TotalPlayTime >= 60 * 10)
                UnLock(Award.Addicted, player);
            if (!InGame.System.Awards[(int)Award.Super_Addicted] && InGame.System.TotalPlayTime >= 50 * 60)
                UnLock(Award.Super_Addicted, player);
            if (!InGame.System.Awards[(int)Award.Collector] && InGame.System.TotalPoints >= 50000)
                UnLock(Award.Collector, player);
            if (!InGame.System.Awards[(int)Award.Super_Collector] && InGame.System.TotalPoints >= 100000)
                UnLock(Award.Super_Collector, player);
        }
        /// <summary>
        /// Applies KilledByItem to every balloon on behalf of the given player.
        /// </summary>
        private void CleanAllBalloons(GamePlayer player)
        {
            foreach (GameBalloon balloon in Balloons)
            {
                balloon.KilledByItem(player);
            }
        }

        /// <summary>
        /// Sets the award flag once, shows its name with an icon above the player, and asks for a
        /// save; a repeat call for a held award does nothing.
        /// </summary>
        private void UnLock(Award award, GamePlayer player)
        {
            int id = (int)award;
            if (!InGame.System.Awards[id])
            {
                InGame.System.Tag(player, award.ToString(), "icon_success_empty", 3 * 60, true, false,Color.White,0,14);
                InGame.System.Awards[id] = true;
                InGame.Temp.IsReadyToSave = true;
            }
        }
        #endregion

        /// <summary>
        /// Bomb: a 180 by 180 square centred on the player kills every balloon it overlaps. In
        /// DeathMatch, an opponent inside it becomes dizzy. With the player at (300, 400), the
        /// square spans x 210 to 390 and y 310 to 490.
        /// </summary>
        private void PlayBomb(GamePlayer player)
        {
            player.AnimationId = 5;
            player.AnimationZoom = 100;
            InGame.Screen.StartShake(7, 8, 30);
            int BsizeX = 180, BsizeY = 180;
            Rectangle Bsurface = new Rectangle(player.X-BsizeX/2, player.Y-BsizeY/2,BsizeX, BsizeY);
            foreach (GameBalloon balloon in Balloons)
            {
                // Balloon boxes extend up from Y and are centred on X, so a balloon's X is its
                // horizontal centre and its Y is its bottom edge.
                Rectangle balloonRect = new Rectangle(balloon.X - balloon.CollisionWidth / 2,
                                    balloon.Y - balloon.CollisionHeight, balloon.CollisionWidth,
                                    balloon.CollisionHeight);
                if (Bsurface.Intersects(balloonRect))
                    balloon.KilledByItem(player);
            }
            if (InGame.Temp.GameMode == GameMode.DeathMatch)
            {
                // Each conditional here picks the opponent, whose box is built the same
                // bottom-anchored way as the balloon boxes.
                Rectangle BsurfaceP =
                    new Rectangle((player != InGame.Player1 ? InGame.Player1:InGame.Player2).X -
                        (player == InGame.Player1 ? InGame.Player2 : InGame.Player1).CollisionWidth / 2,
                        (player == InGame.Player1 ? InGame.Player2 : InGame.Player1).Y -
                        (player == InGame.Player1 ? InGame.Player2 : InGame.Player1).CollisionHeight,
                        (player == InGame.Player1 ? InGame.Player2 : InGame.Player1).CollisionWidth,
                        (player == InGame.Player1 ? InGame.Player2 : InGame.Player1).CollisionHeight);
                if (BsurfaceP.Intersects(Bsurface))
                {
                    (player != InGame.Player1 ? InGame.Player1 : InGame.Player2).StartDizzy();
                }
            }
        }

        /// <summary>
        /// Makes the user of the item dizzy; refused while a dizzy counter is already running.
        /// </summary>
        private void PlayDizzy(GamePlayer player)
        {
            if (player.DizzyCounter>0)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            player.StartDizzy();
        }

        /// <summary>
        /// Starts an 1800-count speed effect; refused while one is already running.
        /// </summary>
        private void PlaySpeed(GamePlayer player)
        {
            if (player.SpeedCounter > 0)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            InGame.System.SoundPlay(new AudioFile("Speed", 100, 100));
            InGame.System.Tag(player,"", "speed", 30 * 60, true, false);
            player.SpeedCounter= 30 * 60;
        }

        /// <summary>
        /// Swaps left and right input for 600 counts through UpdatePlayers; refused while a swap is
        /// already active.
        /// </summary>
        private void PlaySwap(GamePlayer player)
        {
            if (player.SwapCounter > 0)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            InGame.System.Tag(player, "", "swap", 10 * 60, true, false);
            player.SwapCounter = 10 * 60;
         }

        /// <summary>
        /// Rebuilds the neighbour links used by the pop flood fill. Slot 0 is below, slot 1 left,
        /// slot 2 right and slot 3 above, each matched by exact pixel position and colour. Moving
        /// balloons and special items get no links, so they can neither start nor join a group.
        /// </summary>
        private void UpdateSurroundingBalloons()
        {
            foreach (GameBalloon balloon in Balloons)
            {
                if (!balloon.IsMoving && balloon.SpecialItem == Surprise.Balloon)
                {
                    // This lookup ignores whether the neighbour is moving or special, so
                    // CheckPopConditions tests those flags again when it walks the links.
                    balloon.Surrounded[0] = FindBalloonAt(balloon.X, balloon.Y + 64, balloon.color);
                    balloon.Surrounded[1] = FindBalloonAt(balloon.X - 64, balloon.Y, balloon.color);
                    balloon.Surrounded[2] = FindBalloonAt(balloon.X + 64, balloon.Y, balloon.color);
                    balloon.Surrounded[3] = FindBalloonAt(balloon.X, balloon.Y - 64, balloon.color);
                }
                else
                {
                    balloon.Surrounded[0] = null;
                    balloon.Surrounded[1] = null;
                    balloon.Surrounded[2] = null;
                    balloon.Surrounded[3] = null;
                }
            }
        }

        #region Game Over
        /// <summary>
        /// Ends the game, unless a pause is running. In DeathMatch it ends when either score
        /// reaches BattleMaxPoint. Otherwise it ends when a resting balloon at RealY 48 has every
        /// cell below it filled. The warning flag is recomputed from scratch each call.
        /// </summary>
        private void DetermineGameOver()
        {
            if (InGame.Temp.Timer > 0)
                return;
            InGame.Hud.IsWarning = false;
            if (InGame.Temp.GameMode == GameMode.DeathMatch)
            {
                if (InGame.Player1.Points >= InGame.Temp.BattleMaxPoint || InGame.Player2.Points >= InGame.Temp.BattleMaxPoint)
                {
                    Audio.SongPlay(new AudioFile("GameOver", 100, 100));

                    InGame.Temp.IsGameover = true;
                    return;
                }
            }
            foreach (GameBalloon balloon in Balloons)
            {
                // The warning comes on when a resting balloon at RealY 176 has another balloon
                // directly below it.
                if (!balloon.IsMoving && balloon.RealY == 176 && FindBalloonAt(balloon.RealX, balloon.RealY+64) != null)
                    InGame.Hud.IsWarning = true;
                if (!balloon.IsMoving && balloon.RealY == 48)
                {
                    bool isColumnFull = true;
                    // Checks the cells at 48 + i * 64 for i from 1 to GameWindowHeight / 64 - 3.
                    // On a 640-pixel-high window that is y 112 to 496; a single gap means no game
                    // over.
                    for (int i = 1; i < GalmelioEdit.GameWindowHeight / 64-2; i++)
                    {
                        if (FindBalloonAt(balloon.RealX, 48+i*64) == null)
                            isColumnFull = false;
                    }
                    if (!isColumnFull)
                        continue;
                    Audio.SongPlay(new AudioFile("GameOver", 100, 100));
                    InGame.Temp.IsGameover = true;
                    break;
                }
            }
                
        }

        /// <summary>
        /// Inserts each player's score into the descending TopScores table at the first entry it
        /// beats. The entries below shift down one place, and the last entry is lost. Player1 is
        /// inserted first, so Player2 may land above or below the new entry. Returns true if either
        /// player entered the table.
        /// </summary>
        public bool UpdateTopScores()
        {
            bool hasHighscore1 = false;
            bool hasHighscore2 = false;
            for (int k = 0; k < InGame.System.TopScores.Length; k++)
            {
                if (!hasHighscore1 && InGame.System.TopScores[k].Points < InGame.Player1.Points)
                {
                    for (int j = InGame.System.TopScores.Length - 2; j >= k; j--)
                    {
                        InGame.System.TopScores[j + 1] = InGame.System.TopScores[j];
                    }
                    hasHighscore1 = true;
                    InGame.System.TopScores[k] = new Score(InGame.System.Player1Name, InGame.Player1.Points,
                        InGame.Map.Level, (InGame.Temp.PlayTime / 60).ToString("D2") + ":" + (InGame.Temp.PlayTime % 60).ToString("D2"));
                }
                if (InGame.Temp.GameMode != GameMode.Single)
                {
                    if (!hasHighscore2 && InGame.System.TopScores[k].Points < InGame.Player2.Points)
                    {
                        for (int j = InGame.System.TopScores.Length - 2; j >= k; j--)
                        {
                            InGame.System.TopScores[j + 1] = InGame.System.TopScores[j];
                        }
                        hasHighscore2 = true;
                        InGame.System.TopScores[k] = new Score(InGame.System.Player2Name, InGame.Player2.Points,
                            InGame.Map.Level, (InGame.Temp.PlayTime / 60).ToString("D2") + ":" + (InGame.Temp.PlayTime % 60).ToString("D2"));
                    }
                }
            }
            if (!hasHighscore1)
                return hasHighscore2;
            return true;
        }

        #endregion

        #endregion

        #region Misc Methods
        /// <summary>
        /// Returns the first balloon in list order sitting exactly at that pixel position with that
        /// colour, or null.
        /// </summary>
        private GameBalloon FindBalloonAt(int x, int y,int c)
        {
            foreach (GameBalloon balloon in Balloons)
            {
                if (balloon.X == x && balloon.Y == y && balloon.color == c)
                    return balloon;
            }
            return null;
        }
        /// <summary>
        /// Same lookup without the colour test; Pushing and DetermineGameOver use it for occupancy.
        /// </summary>
        private GameBalloon FindBalloonAt(int x, int y)
        {
            foreach (GameBalloon balloon in Balloons)
            {
                if (balloon.X == x && balloon.Y == y)
                    return balloon;
            }
            return null;
        }

        /// <summary>
        /// True if the balloon overlaps Player1, Player2 outside single mode, or any other balloon.
        /// </summary>
        private bool IsThereABalloonThere(GameBalloon balloon)
        {
            if (balloon.IsCollidingWithPlayer(InGame.Player1))
            {
                return true;
            }
            if (InGame.Temp.GameMode != GameMode.Single)
            {
                if (balloon.IsCollidingWithPlayer(InGame.Player2))
                {
                    return true;
                }
            }
            foreach (GameBalloon other in Balloons)
            {
                if (other != balloon && other.IsCollidingWithBalloon(balloon))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Treats each balloon as a 58 by 60 box centred on X and ending at Y. A spawn at (288, 0)
        /// covers y -60 to 0, so a balloon at Y 48 (y -12 to 48) blocks it. Boxes in neighbouring
        /// columns are 64 apart and never overlap.
        /// </summary>
        private bool CollideWithAnyBalloon(int x, int y)
        {
            foreach (GameBalloon balloon in Balloons)
            {
                if (Rectangle.Intersect(new Rectangle(balloon.X - 29, balloon.Y - 60, 58, 60), new Rectangle(x - 29, y - 60, 58, 60)) != Rectangle.Empty)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Setup
        // Setup
        public void Setup(int id)
        {
            SetupParticles();
            SetupMapId(id);
            SetupLoad();
            SetupDisplay();
            SetupRefresh();
            SetupFog();
            SetupScroll();
        }

        public void SetupMapId(int id)
        {
            // updated ID 
            MapId = id;
        }

        // Setup Load-Up
        private void SetupLoad()
        {
            // RPG Maker assumes you read from the LMU file, 
            // Galmelio Defaults to Map Width/Height in GalmelioEdit -- Can be modified though
            Width = GalmelioEdit.GameMapWidth; // Read width
            // SetupTileset runs after the size is set and fills the passage, terrain and priority
            // tables.
            Height = GalmelioEdit.GameMapHeight; // Read height
            SetupTileset();
        }

        // Setup Tileset
        private void SetupTileset()
        {
            //read tileset file
            Tileset data = Cache.TilesetData("tileset"+tilesetID);

            // load file name
            ChipsetName = data.TilesetName;
            // TileManager's tables are static, so loading a tileset here replaces them for every
            // map.
            TileManager.AutotileAnimations = data.AutotileAnimations;

            // create passage table
            passages = new byte[data.Passages.Length];
            terrainTags = new byte[data.Passages.Length];
            TileManager.Priorities = new byte[data.Passages.Length];
            #region Setup Tileset Pass
            // TerrainTags and Priorities are read at the same indexes as Passages, so they need at
            // least as many entries.
            for (int i = 0; i < data.Passages.Length; i++)
            { passages[i] = (byte)data.Passages[i];
              terrainTags[i] = (byte)data.TerrainTags[i];
              TileManager.Priorities[i] = (byte)data.Priorities[i]; }
            #endregion

            #region Setup Panoramas / Fogs / Battleback
            // load panorama file name and hue
            PanoramaName = data.PanoramaName;
            PanoramaHue = data.PanoramaHue;

            // load fog file name and hue
            FogName = data.FogName;
            FogHue = data.FogHue;
            FogOpacity = data.FogOpacity;
            FogBlendType = data.FogBlendType;
            // The tileset stores zoom as a percentage; 150 becomes 1.5.
            FogZoom = data.FogZoom / 100.0F;
            FogSx = data.FogSx;
            FogSy = data.FogSy;

            // load battle background file name
            BattlebackName = data.BattlebackName;
            #endregion
        }

        // Setup / Initiate Display
        private void SetupDisplay()
        {
            // Get Coordinates
            DisplayX = 0;
            DisplayY = 0;
        }

        // Setup refresh
        private void SetupRefresh()
        {
            IsNeedRefresh = false;
        }

        // Setup Events
        private void SetupEvents(Galmelio.Run.Event[] mapEvents)
        {
            // Prepare events
            Events = new GameEvent[mapEvents.Length];

            // Copy all events that exit on current map
            for (int i = 0; i < mapEvents.Length; i++)
            {
                // If event is not empty (it exists)
                if (!mapEvents[i].IsEmpty)
                {
                    // Switch Event to GameEvent Class
                    Events[i] = new GameEvent(mapEvents[i]);
                }
                else
                {
                    // Event is empty
                    Events[i] = null;
                }
            }
        }

        // Setup Fog
        private void SetupFog()
        {
            // Resets the fog offset and puts the tone and opacity transitions at rest; the zero
            // durations stop UpdateFogColour and UpdateFog.
            FogOx = 0;
            FogOy = 0;
            fogTone = new Tone(0, 0, 0, 0);
            fogToneTarget = new Tone(0, 0, 0, 0);
            fogToneDuration = 0;
            fogOpacityDuration = 0;
            fogOpacityTarget = 0;
        }

        private void SetupScroll()
        {
            // A scrollRest of 0 means no scroll is in progress.
            scrollDirection = 2;
            scrollRest = 0;
            scrollSpeed = 4;
        }

        // Setup Size of Event
        private void SetupEventsSize()
        {
            // Applies the configured collision size to Player1 only.
            InGame.Player1.CollisionWidth = GameOptions.GamePlayerWidth;
            InGame.Player1.CollisionHeight = GameOptions.GamePlayerHeight;
        }
        #endregion

        private void SetupParticles()
        {
            Particles = new List<GameParticle>();
        }

        public void Refresh()
        {
            // Events are refreshed only for a positive map id, but the refresh flag is cleared in
            // either case.
            if (MapId > 0)
            {
                // Reload all events on the map
                foreach (GameEvent gameevent in Events)
                {
                    if (gameevent != null)
                    {
                        gameevent.Refresh();
                    }
                }
            }
            IsNeedRefresh = false;
        }

        /// <summary>
        /// Restarts the stored music and sound loops when their auto flags are set.
        /// </summary>
        public void Autoplay()
        {
            if (isAutoMusicLoop)
            {
                InGame.System.PlaySong(MusicLoop);
            }
            if (isAutoSoundLoop)
            {
                InGame.System.SoundLoopPlay(SoundLoop);
            }
        }

        public void ScrollDown(int distance)
        {
            // Clamped to (Height - GameMapHeight) * 32 pixels. With Height 20 against a default of
            // 15, the limit is 160; while SetupLoad keeps them equal, the limit is 0.
            DisplayY = Math.Min(DisplayY + distance, Math.Max(0, Height - GalmelioEdit.GameMapHeight) * 32);
        }
        public void ScrollLeft(int distance)
        {
            // Never scrolls left past 0.
            DisplayX = Math.Max(DisplayX - distance, 0);
        }
        public void ScrollRight(int distance)
        {
            // Same clamp as ScrollDown, using the width.
            DisplayX = Math.Min(DisplayX + distance, Math.Max(0, Width - GalmelioEdit.GameMapWidth) * 32);
        }
        public void ScrollUp(int distance)
        {
            // Never scrolls up past 0.
            DisplayY = Math.Max(DisplayY - distance, 0);
        }


        public bool IsValid(float x, float y)
        {
            // x must lie in [0, window width); y may go up to 32 pixels short of the window
            // height, inclusive.
            return x >= 0 && x < GalmelioEdit.GameWindowWidth && y >= 0 && y <= GalmelioEdit.GameWindowHeight -32;
        }
        public void StartScroll(short direction, int distance, short speed)
        {
            scrollDirection = direction;
            // Distance is given in tiles and stored in pixels, so 3 tiles become 96.
            scrollRest = distance * 32;
            scrollSpeed = speed;
        }

        public void StartFogToneChange(Tone tone, int duration)
        {
            fogToneTarget = tone.Clone;
            fogToneDuration = duration;
            // A zero duration applies the target tone at once; otherwise UpdateFogColour eases
            // toward it.
            if (fogToneDuration == 0)
            {
                fogTone = fogToneTarget.Clone;
            }
        }

        public void StartFogOpacityChange(byte opacity, int duration)
        {
            fogOpacityTarget = opacity;
            fogOpacityDuration = duration;
            // A zero duration sets the opacity at once; otherwise UpdateFog eases toward it.
            if (fogOpacityDuration == 0)
            {
                FogOpacity = fogOpacityTarget;
            }
        }

        public void Update()
        {
            // Refresh first, then game logic, then the three fog steps.
            UpdateRefresh();
            UpdateEvents();
            UpdateFogScroll();
            UpdateFogColour();
            UpdateFog();
        }

        private void UpdateRefresh()
        {
            // Refresh map if necessary
            if (InGame.Map.IsNeedRefresh)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Updates only balloons that are not erased and are on screen or have anti-lag off. The
        /// Balloons list itself keeps erased entries, which UpdateMoveBalloons still uses for
        /// pickups. Afterwards it runs the game steps, in an order where links are rebuilt before
        /// pops and pops run before movement.
        /// </summary>
        private void UpdateEvents()
        {
            //We must Remove dead balls before Update and after Update to avoid Sorting issues wthout using LinkedHashMap
            List<GameBalloon> BalloonsSurvived = new List<GameBalloon>();
            foreach (GameBalloon balloon in Balloons)
            {
                if (balloon != null && !balloon.IsErased)
                {
                    if (balloon.IsOnScreen || !balloon.IsAntilag)
                        BalloonsSurvived.Add(balloon);
                }
            }

            // Event update
            foreach (GameBalloon balloon in BalloonsSurvived)
            {
                balloon.Update();
            }
            UpdateSurroundingBalloons();
            CheckPopConditions();
            UpdateMoveBalloons();
            UpdateDropNewItem();
            UpdatePush();
            UpdateSpecialItem();
            UpdateNextLevel();
            DetermineGameOver();
            UpdateTutorial();
            UpdatePlayers();
            UpdateAwards(InGame.Player1);
            if (InGame.Temp.GameMode != GameMode.Single)
            {
                UpdateAwards(InGame.Player2);
            }
        }

        /// <summary>
        /// Triggers a push for each active player whose push input is set this frame.
        /// </summary>
        private void UpdatePush()
        {
            if (CustomInput1.Push)
            {
                Pushing(InGame.Player1);
            }
            if (InGame.Temp.GameMode != GameMode.Single)
            {
                if (CustomInput2.Push)
                {
                    Pushing(InGame.Player2);
                }
            }
        }

        /// <summary>
        /// Pushes the row of touching balloons in front of the player by one cell. Any mummy in the
        /// row cancels the push with a buzzer. If the farthest balloon sits in a border column, it
        /// is removed and re-dropped at the top in its colour, or as a mummy on every seventh
        /// removal.
        /// </summary>
        private void Pushing(GamePlayer player)
        {
            player.IsPushing = true;
            player.AnimeCount = 0;
            int distanceAhead = (player.IsLeft ? -64 : 64);
            List<GameBalloon> Avance = new List<GameBalloon>();
            // Balloon Y values sit at row * 64 + 48, the same grid as DetermineGameOver's 48 and
            // 176. With the player at (200, 300) facing right, the target is x 288 and y 4 * 64 +
            // 48 = 304.
            GameBalloon first = FindBalloonAt((player.X + distanceAhead) / 64 *
                64 + 32, player.Y / 64 * 64 + 64 - 16);
            if (first == null)
            {
                return;
            }
            else if (first.SpecialItem == Surprise.Mummy)
            {
                // can't push mummies
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                return;
            }
            else
            {
                // Check if surrounding balls can be pushed too

                Avance.Add(first);
            }

            // The chain grows from the last balloon while it is resting and another balloon sits
            // one cell further on; a moving balloon ends the chain.
            while (!Avance[Avance.Count-1].IsMoving && FindBalloonAt(Avance[Avance.Count - 1].X + distanceAhead, Avance[Avance.Count-1].Y) != null)
            {
                Avance.Add(FindBalloonAt(Avance[Avance.Count - 1].X + distanceAhead, Avance[Avance.Count - 1].Y));
                if (Avance[Avance.Count - 1].SpecialItem == Surprise.Mummy)
                {
                    // can't push mummies
                    InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                    return;
                }
            }
            // After reversing, index 0 is the farthest balloon, which is the one that must not run
            // into a player.
            Avance.Reverse();
                //Check if first one is not colliding -- Failsafe in case
                if (Avance[0].IsCollidingWithPlayer(InGame.Player1, Avance[0].X + distanceAhead, Avance[0].Y)
                    || Avance[0].IsCollidingWithPlayer(InGame.Player2, Avance[0].X + distanceAhead, Avance[0].Y))
                {
                    InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                    return;
                }
            int color = 0;
            if (!Avance[0].IsErased && !Avance[0].IsPopping)
            {
                // X 32 and width - 32 are the centres of the outer columns; a balloon there is
                // pushed off the board rather than moved.
                if (Avance[0].X == 32 || Avance[0].X == GalmelioEdit.GameWindowWidth - 32)
                {
                    Avance[0].AnimationId = 3;
                    Avance[0].Remove();
                    color = Avance[0].color;
                    Avance.RemoveAt(0); 
                }
            }
            // Each remaining balloon records the pusher for pop scoring and moves one cell in the
            // facing direction.
            foreach (GameBalloon balloon in Avance)
            {
                if (player == InGame.Player1)
                    balloon.LastPlayerPush = 1;
                if (player == InGame.Player2)
                    balloon.LastPlayerPush = 2;
                if (player.IsLeft)
                {
                    balloon.MoveLeft(false, 64);
                }
                else
                {
                    balloon.MoveRight(false, 64);
                }
            }
            // color stays 0 unless a balloon was pushed off the border.
            if (color > 0)
            {
                CountBalloonPush++;
                if (CountBalloonPush == PENALTY_FOR_MUMMY)
                {
                    CountBalloonPush = 0;
                    DropNewSurprise(Surprise.Mummy);
                }
                else
                {
                    DropNewBalloon(color);
                }
            }
        }

        private void UpdateFogScroll()
        {
            // Update fog scroll
            FogOx -= this.FogSx/8.0F;
            FogOy -= this.FogSy/8.0F;
        }

        private void UpdateFogColour()
        {
            // Update fog colour tone
            if (fogToneDuration >= 1)
            {
                // Each call closes 1/d of the remaining gap, so the target is reached exactly when
                // d is 1. Red going from 0 to 100 with d 4 steps through 25, 50, 75 and 100.
                int d = fogToneDuration; // Divisor d
                Tone target = fogToneTarget;
                fogTone.Red = (fogTone.Red * (d - 1) + target.Red) / d;
                fogTone.Green = (fogTone.Green * (d - 1) + target.Green) / d;
                fogTone.Blue = (fogTone.Blue * (d - 1) + target.Blue) / d;
                fogTone.Gray = (fogTone.Gray * (d - 1) + target.Gray) / d;
                fogToneDuration--;
            }
        }
        private void UpdateFog()
        {
            // Update fog opacity level
            if (fogOpacityDuration >= 1)
            {
                // Same easing for opacity; 255 to 0 over 3 calls gives 170, 85, 0.
                int d = fogOpacityDuration; // Divisor d
                FogOpacity = (byte)((FogOpacity * (d - 1) + fogOpacityTarget) / d);
                fogOpacityDuration--;
            }
        }
    }
}
