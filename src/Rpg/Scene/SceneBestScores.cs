/*
 * Shows the high-score screen. LoadSceneContent draws everything once: a title sprite over the
 * background, then yellow column headers and one white row per entry of InGame.System.TopScores
 * into a centered window's bitmap, before starting a 40-frame transition. Update runs every frame,
 * polling input: Cancel, Confirm or Action return to SceneOptions, and Shout shares the first
 * score entry through GamerServices.TellAFriend. Dispose releases the sprite and window and then
 * freezes the graphics.
 */
using System;
using Galmelio.Run;
using Galmelio.Play.Rpg;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Window;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Spriting;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Utils;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneBestScores : SceneBase
    {
        /// <summary>
        /// Row pitch in pixels: headers sit at y 0 and entry c at (c + 1) * 24, so c = 0 lands at
        /// 24 and c = 2 at 72.
        /// </summary>
        private const int FONT_SIZE = 24;

        WindowBase windowScores;
        Sprite title;

        public override void LoadSceneContent()
        {
            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture(Data.System.TitleName);
            title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "High Scores", 1, true);

            // The colour is changed only after the first line is drawn, so the heading keeps the
            // bitmap's prior colour and only the hint line is yellow.
            title.Bitmap.Font.Color = Color.Yellow;
            title.Bitmap.DrawText(0, 48, GalmelioEdit.GameWindowWidth, 32, "Press Y to share your best score with a Friend", 1, true);

            windowScores = new WindowBase(0, 0, 872, 536);
            // The contents bitmap is 32 pixels smaller on each axis (840 by 504), leaving room for
            // the window border.
            windowScores.Contents = new Bitmap(windowScores.Width - 32, windowScores.Height - 32);
            windowScores.X = (GalmelioEdit.GameWindowWidth - windowScores.Width) / 2;
            windowScores.Y = (GalmelioEdit.GameWindowHeight - windowScores.Height) / 2;

            windowScores.Contents.Font.Size = 22;
            windowScores.Contents.Font.Color = Color.Yellow;

            windowScores.Contents.DrawText(new Rectangle(96, 0, 288, FONT_SIZE), "Name", 0, true);
            windowScores.Contents.DrawText(new Rectangle(408, 0, 120, FONT_SIZE), "Points", 0, true);
            windowScores.Contents.DrawText(new Rectangle(552, 0, 72, FONT_SIZE), "Level", 0, true);
            windowScores.Contents.DrawText(new Rectangle(720, 0, 72, FONT_SIZE), "Time", 0, true);

            windowScores.Contents.Font.Color = Color.White;
            // Below the header row, 504 / 24 leaves room for 20 entries in the bitmap.
            for (int c = 0; c < InGame.System.TopScores.Length; c++)
            {
                windowScores.Contents.DrawText(new Rectangle(0, c * FONT_SIZE + FONT_SIZE, 48, FONT_SIZE), "#" + (c + 1), 0, true);
                windowScores.Contents.DrawText(new Rectangle(96, c * FONT_SIZE + FONT_SIZE, 288, FONT_SIZE), InGame.System.TopScores[c].Name, 0, true);
                windowScores.Contents.DrawText(new Rectangle(408, c * FONT_SIZE + FONT_SIZE, 120, FONT_SIZE), InGame.System.TopScores[c].Points.ToString(), 0, true);
                windowScores.Contents.DrawText(new Rectangle(552, c * FONT_SIZE + FONT_SIZE, 72, FONT_SIZE), InGame.System.TopScores[c].Level.ToString(), 0, true);
                // A score with no stored time is shown as "00:00".
                windowScores.Contents.DrawText(new Rectangle(720, c * FONT_SIZE + FONT_SIZE, 72, FONT_SIZE), InGame.System.TopScores[c].Time == null ? "00:00":InGame.System.TopScores[c].Time, 0, true);
            }

            Graphics.Transition(40);
        }

        public override void Dispose()
        {
            title.Dispose();
            windowScores.Dispose();

            Graphics.Freeze();
        }

        public override void Update()
        {
            windowScores.Update();
            
            // These checks do not exclude each other; if several inputs fire in one frame, the
            // last scene assignment wins.
            if (CustomInput1.Cancel)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                Main.Scene = new SceneOptions();
            }

            if (CustomInput1.Shout)
            {
                // Entry 0 is taken as the best score.
                GamerServices.TellAFriend("Hello. I am playing Hop and Pop \n" +
                                            "I made " + InGame.System.TopScores[0].Points.ToString() + " Points.\n" +
                                            "I reached level " + InGame.System.TopScores[0].Level + ".\n" +
                                            "I survived " + InGame.System.TopScores[0].Time + ".\n" +
                                            "Can you beat this? ;-)");
            }
            

            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                InGame.System.SoundPlay(Data.System.DecisionSoundEffect);
                Main.Scene = new SceneOptions();
            }
        }
    }
}
