/*
 * Shows the awards screen. LoadSceneContent builds a title and a window once, drawing one tile per
 * award: a full-opacity icon with the award's name if it is unlocked, or a faded icon with
 * "LOCKED" if not. Update only waits for cancel or confirm to return to SceneOptions, and Dispose
 * frees both elements and freezes graphics for the scene change.
 */
using System;
using Galmelio.Run;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Play.Rpg.Game;
using Galmelio.Edit;

using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneAwards : SceneBase
    {
        const int FONT_SIZE = 14;
        const int AWARD_WIDTH = 256;
        const int AWARD_HEIGHT = 64;
        WindowBase window;
        Sprite title;

        // Load the scene
        public override void LoadSceneContent()
        {
            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture(Data.System.TitleName);
            title.Bitmap.DrawText(0, 0, GalmelioEdit.GameWindowWidth, 32, "Awards", 1, true);
            // The window grows 32 pixels per award plus AWARD_HEIGHT; it is then centred
            // horizontally and placed against the bottom of the screen.
            window = new WindowBase(32, 32, GalmelioEdit.GameWindowWidth - 64, InGame.Temp.AwardNb * 32 + AWARD_HEIGHT);
            window.Contents = new Bitmap(window.Width - 32, window.Height - 32);
            window.X = (GalmelioEdit.GameWindowWidth - window.Width) / 2;
            window.Y = GalmelioEdit.GameWindowHeight - window.Height;
            window.Contents.Font.Size = FONT_SIZE;

            for (int i = 0; i < InGame.Temp.AwardNb; i++)
            {
                window.Contents.Font.Color = Color.Yellow;
                // The tiles fill columns: rows per column = (GameWindowHeight - 196) / 64 with
                // integer division; with a height of 720 that is 8 rows, so award 10 lands in
                // column 1, row 2 (x 256, y 128). The last argument sets the icon opacity: 255 if
                // unlocked, 64 if not.
                window.Contents.Blit(i / ((GalmelioEdit.GameWindowHeight - 196) / AWARD_HEIGHT) * AWARD_WIDTH, i % ((GalmelioEdit.GameWindowHeight - 196) / AWARD_HEIGHT) * AWARD_HEIGHT, Cache.Icon("icon_success_empty"), new Rectangle(0, 0, AWARD_WIDTH, AWARD_HEIGHT), 
                InGame.System.Awards[i] ? (byte)255 : (byte)64);
                window.Contents.Font.Color = Color.White;
                // The text sits 64 pixels right of and 32 pixels below the tile origin; unlocked
                // names come from the Award enum name with underscores turned into spaces.
                window.Contents.DrawText(new Rectangle(i / ((GalmelioEdit.GameWindowHeight - 196) / AWARD_HEIGHT) * AWARD_WIDTH + AWARD_HEIGHT, i % ((GalmelioEdit.GameWindowHeight - 196) / AWARD_HEIGHT) * AWARD_HEIGHT + 32, AWARD_WIDTH, 32),
                InGame.System.Awards[i] ? InGame.System.Replace(((Award)i).ToString(), '_', ' ') : "LOCKED", 0, false);
            }
            Graphics.Transition(40);
        }

        // Dispose scene
        public override void Dispose()
        {
            window.Dispose();
            title.Dispose();

            // Freeze the graphics while the scene changes
            Graphics.Freeze();
        }

        // Update the scene
        public override void Update()
        {

            // Update stuff
            window.Update();

            // We go back to the main menu
            if (CustomInput1.Cancel)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
                // Cancel and confirm both return to SceneOptions; only the sound differs.
                Main.Scene = new SceneOptions();
            }
            if (CustomInput1.Confirm || CustomInput1.Action)
            {
                InGame.System.SoundPlay(Data.System.DecisionSoundEffect);
                Main.Scene = new SceneOptions();
            }
        }
    }
}
