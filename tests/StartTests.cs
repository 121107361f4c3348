/*
 * Press Start, the first-run screen adjustment, the title menu, and the settings kept
 * between runs.
 */
using System.IO;
using System.Reflection;
using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Galmelio.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Opens Press Start with no save (or with the one there) and presses Enter.
        /// </summary>
        internal static void PressStart()
        {
            // Three frames run before Enter and three after it, so callers that check Main.Scene
            // right after this returns see it only once those frames have passed.
            Harness.Open(new SceneStart());
            for (int i = 0; i < 3; i++)
                Harness.Frame();
            Harness.Press(Keys.Enter);
            for (int i = 0; i < 3; i++)
                Harness.Frame();
        }

        /// <summary>
        /// The command window is read by reflection on the runtime SceneTitle type, so Main.Scene
        /// must be a SceneTitle when this is called; on any other scene GetValue throws, and a
        /// renamed field leaves GetField null.
        /// </summary>
        internal static WindowCommand TitleMenu()
        {
            return (WindowCommand)typeof(SceneTitle).GetField("commandWindow", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.Scene);
        }

        [Fact]
        public void FirstStartAdjustsTheScreenSavesAndSecondStartGoesToTheTitle()
        {
            Harness.Run(() =>
            {
                // Deleting the save and clearing InGame.System makes this run a first run, which
                // is what sends Press Start to the screen adjustment with a safe area of 0.8.
                if (File.Exists(Harness.SaveFile))
                    File.Delete(Harness.SaveFile);
                InGame.System = null;
                PressStart();
                Assert.IsType<SceneAdjustScreen>(Main.Scene);
                Assert.Equal(0.8f, InGame.System.SafeArea, 3);

                // Up held for three frames zooms in by 0.01 a frame.
                for (int i = 0; i < 3; i++)
                    Harness.Frame(Keys.Up);
                // The result is 0.8 + 3 × 0.01 = 0.83. It is read from GalmelioEdit rather than
                // InGame.System, which shows the adjustment scene passes the value on as it
                // changes.
                Assert.Equal(0.83f, GalmelioEdit.SafeArea, 3);
                Harness.Frame();
                Harness.Press(Keys.Enter);
                Assert.IsType<SceneTitle>(Main.Scene);
                // Enter leaves for the title and writes the save; the value is checked as the
                // element text in the saved file.
                Assert.Contains("<SafeArea>0.83", File.ReadAllText(Harness.SaveFile));

                // The next start finds the save and goes straight to the title with its safe area.
                InGame.System = new GameSystem();
                // GalmelioEdit.SafeArea is reset to 1 so the 0.83 asserted after the second start
                // can only have come from the save.
                GalmelioEdit.SafeArea = 1f;
                PressStart();
                Assert.IsType<SceneTitle>(Main.Scene);
                Assert.Equal(0.83f, GalmelioEdit.SafeArea, 3);
            });
        }

        [Fact]
        public void SafeAreaStaysBetweenSixTenthsAndOne()
        {
            Harness.Run(() =>
            {
                // Starting at 0.62, five Down frames would give 0.62 − 0.05 = 0.57, so the 0.6
                // asserted next is the lower clamp.
                InGame.System.SafeArea = 0.62f;
                Harness.Open(new SceneAdjustScreen());
                for (int i = 0; i < 5; i++)
                    Harness.Frame(Keys.Down);
                Assert.Equal(0.6f, InGame.System.SafeArea, 3);
                // 0.98 + 5 × 0.01 would be 1.03; both the system value and GalmelioEdit's copy
                // stop at 1.
                InGame.System.SafeArea = 0.98f;
                for (int i = 0; i < 5; i++)
                    Harness.Frame(Keys.Up);
                Assert.Equal(1f, InGame.System.SafeArea, 3);
                Assert.Equal(1f, GalmelioEdit.SafeArea, 3);
            });
        }

        [Fact]
        public void TitleShowsTheTrialMenuAndTheCursorWraps()
        {
            Harness.Run(() =>
            {
                // With Trash mode on, the third entry reads "Trash Mode"; TitleTests shows it
                // reading "Cute Mode" when the mode is off.
                InGame.System.IsTrashModeOn = true;
                Harness.Open(new SceneTitle());
                WindowCommand menu = TitleMenu();
                Assert.Equal(new[] { "Buy", "Start Game", "Trash Mode", "Controls", "Options", "Tell a Friend", "Exit" }, menu.Commands.ToArray());
                Assert.Equal(0, menu.Index);
                Harness.Press(Keys.Down);
                Assert.Equal(1, menu.Index);
                // Up from index 1 reaches 0, and the second Up wraps to the last of the seven
                // entries, index 6; Down from there wraps back to 0.
                Harness.Press(Keys.Up);
                Harness.Press(Keys.Up);
                Assert.Equal(6, menu.Index);
                Harness.Press(Keys.Down);
                Assert.Equal(0, menu.Index);
            });
        }
    }
}
