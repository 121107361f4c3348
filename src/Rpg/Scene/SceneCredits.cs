// ********************************************
// ** This class was created to display Credits
// ********************************************

using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Spriting;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galmelio.Play.Rpg.Scene
{
    /// <summary>
    /// This class shows the credits screen.
    /// </summary>
#if WINDOWS || XBOX
    [System.Reflection.Obfuscation(Exclude = true)]
#endif
    public class SceneCredits : SceneBase
    {
        const int FONT_SIZE = 24;

        WindowBase windowCredits; // credits window
        Sprite title; // title sprite

        /// <summary>
        /// Loads scene content.
        /// </summary>
        public override void LoadSceneContent()
        {
            
            // create title sprite
            title = new Sprite(Graphics.Background);
            title.Z = 0;
            title.Bitmap = Cache.Picture("Credits");
            title.Center();
            title.ScreenCenter();

            windowCredits = new WindowBase(0, 0, 800, 296);
            windowCredits.Contents = new Bitmap(windowCredits.Width - 32, windowCredits.Height - 32);
            windowCredits.Opacity = 196;
            windowCredits.X = (GalmelioEdit.GameWindowWidth - windowCredits.Width) / 2;
            windowCredits.Y = (GalmelioEdit.GameWindowHeight - windowCredits.Height) / 2;
            windowCredits.Contents.Font.Size = 20;

            windowCredits.Contents.Font.Color = Color.White;
            windowCredits.Contents.DrawText(new Rectangle(0, 0, windowCredits.Width, FONT_SIZE), "Hop and Pop made with Galmelio Engine", 0, true);
            windowCredits.Contents.DrawText(new Rectangle(0, FONT_SIZE, windowCredits.Width, FONT_SIZE), "- Code & Design : Alex Morel", 0, true);
            windowCredits.Contents.DrawText(new Rectangle(0, 2 * FONT_SIZE, windowCredits.Width, FONT_SIZE), "- Hop and Pop Sprites : Sam Ketter", 0, true);
            windowCredits.Contents.DrawText(new Rectangle(0, 3 * FONT_SIZE, windowCredits.Width, FONT_SIZE), "- Zombie's Heads : Lee Darrow", 0, true);

            windowCredits.Contents.DrawText(new Rectangle(0, 5 * FONT_SIZE, windowCredits.Width, FONT_SIZE), "Contact / Suggest Updates or Win a PC Copy", 0, true);
            windowCredits.Contents.DrawText(new Rectangle(0, 6 * FONT_SIZE, windowCredits.Width, FONT_SIZE), "www.studio-site.example/contact", 0, true);

            windowCredits.Contents.Font.Color = Color.Yellow;
            windowCredits.Contents.DrawText(new Rectangle(0, 8 * FONT_SIZE, windowCredits.Width, FONT_SIZE), "Search our others Games on XBLIG:", 0, true);

            windowCredits.Contents.Font.Color = Color.White;
            windowCredits.Contents.DrawText(new Rectangle(0, 9 * FONT_SIZE, windowCredits.Width, FONT_SIZE), "The Fall of Gods - 2D Action RPG - 80 MS", 0, true);
            windowCredits.Contents.DrawText(new Rectangle(0, 10 * FONT_SIZE, windowCredits.Width, FONT_SIZE), "Insane Zombie Carnage - Fast Paced Platformer - 80 MS", 0, true);
             

            Graphics.Transition(40);
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public override void Dispose()
        {
            title.Dispose();
            windowCredits.Dispose();
            Graphics.Freeze();
        }

        /// <summary>
        /// Updates screen.
        /// </summary>
        public override void Update()
        {
            windowCredits.Update();

            if (CustomInput1.Cancel)
            {
                InGame.System.SoundPlay(Data.System.BuzzerSoundEffect);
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
