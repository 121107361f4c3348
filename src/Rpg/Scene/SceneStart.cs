/*
 * Opening scene: it loads system data, adds the Storage component and creates the game system once,
 * and loads every bitmap in the content root, Pictures and Particles folders. Each frame it
 * redraws a waving, multicolored "Press Start". When a pad claims the player, it moves on to
 * either the screen-adjust scene or the title, depending on the stored safe area. While a claimed
 * pad waits for Storage, updates stop early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Galmelio.Run;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Custom;

namespace Galmelio.Play.Rpg.Scene
{
    public class SceneStart : SceneBase
    {
        List<int> cosinus = new List<int>();
        Sprite Logo;
        string startText = "Press Start";

        public override void LoadSceneContent()
        {
            //Reset the pads assignment
            Pad2.IsAssigned = false;
            Pad.IsAssigned = false;

            Data.System = Cache.SystemData("system");
            if (!Main.GameRef.Components.OfType<Storage>().Any())
                Main.GameRef.Components.Add(new Storage(Main.GameRef));

            //Create the game system
            if (InGame.System == null)
            {
                InGame.System = new GameSystem();
            }

            /*Load the bitmap*/
            Storage.StartLoading();

            string[] folders = { "", "Pictures/", "Particles/" };
            foreach (string folder in folders)
            {
                // Each folder name is appended to the content root after a slash, and every
                // file is loaded under that folder by its name without extension.
                System.IO.DirectoryInfo dir = new DirectoryInfo(Cache.content.RootDirectory + "/" + folder);
                
                foreach (FileInfo fi in dir.GetFiles())
                {
                    string name = Path.GetFileNameWithoutExtension(fi.Name);
                    Cache.LoadBitmap(folder, name, 0);
                }
            }

            /*Enter the start processing*/
            Logo = new Sprite();
            // The bitmap is 32 pixels per letter, so the 11 letters of "Press Start" give a 352 by
            // 32 bitmap.
            Logo.Bitmap = new Bitmap(startText.Length * 32, 32);
            Logo.Center();
            Logo.ScreenCenter();

            for (int i = 0; i < 60; i++)
            {
                // Builds 60 font sizes from 24 + 8 cos: 32 at i = 0, 24 at i = 15, 16 at i = 30.
                cosinus.Add(24 + (int)(8 * Math.Cos(i * MathHelper.TwoPi / 60)));
            }

            //fade in
            Graphics.Transition(20 * 2);
        }

        public override void Dispose()
        {
            Logo.Dispose();
            Galmelio.Run.Graphics.Freeze();
        }

        public override void Update()
        {
            // Once a pad is assigned, the scene waits here until Storage is idle.
            if (Pad.IsAssigned && Custom.Storage.Status != Custom.Storage.StorageGameStatus.Idle)
                return;

            for (int i = 0; i < startText.Length; i++)
            {
                // Letters sample the table evenly: with 11 letters, letter 1 uses entry 60 / 11 =
                // 5 and letter 10 uses entry 54.
                Logo.Bitmap.Font.Size = cosinus[i * cosinus.Count / startText.Length];
                switch (i % 4)
                {
                    case 0:
                        Logo.Bitmap.Font.Color = Color.Red;
                        break;
                    case 1:
                        Logo.Bitmap.Font.Color = Color.Green;
                        break;
                    case 2:
                        Logo.Bitmap.Font.Color = Color.Blue;
                        break;
                    case 3:
                        Logo.Bitmap.Font.Color = Color.Yellow;
                        break;
                }
                Logo.Bitmap.DrawText(new Rectangle(i * 32, 0, 32, 32), startText[i].ToString(),1);
            }

            //Turn the table around
            int a = cosinus[0]; for (int i = 0; i < 60 - 1; i++) cosinus[i] = cosinus[i + 1]; cosinus[59] = a;

            // The table was just rotated left by one, so the wave moves each frame and repeats
            // every 60 frames; a confirmation sound plays when SetPlayerIndex returns true.
            if (Pad.SetPlayerIndex())
            {
                Audio.SoundEffectPlay(new AudioFile("Confirmation", 100, 100));
                // A stored safe area of exactly 0.888f is replaced by 0.8f, flagged for saving and
                // followed by SceneAdjustScreen; any other value is applied to GalmelioEdit before the
                // title.
                if (InGame.System.SafeArea == 0.888f)
                {
                    InGame.System.SafeArea = 0.8f;
                    InGame.Temp.IsReadyToSave = true;
                    Main.Scene = new SceneAdjustScreen();
                }
                else
                {
                    Edit.GalmelioEdit.SafeArea = InGame.System.SafeArea;
                    Main.Scene = new SceneTitle();
                }
            }
        }
    }
}
