/*
 * The title menu's entries (Trash/Cute mode, Controls, Start Game's party window, Tell a
 * Friend, Buy, Exit), chosen with the keyboard as a player chooses them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Galmelio.Tests
{
    /// <summary>
    /// Each title entry is reached by moving the cursor and pressing Enter, as a player would. The
    /// internal static helpers here read a scene's private fields, choose menu entries and capture
    /// console text.
    /// </summary>
    public class TitleTests
    {
        /// <summary>
        /// A private field of the current scene (the first commit's scenes keep their windows and
        /// sprites to themselves).
        /// </summary>
        internal static T Field<T>(string name)
        {
            // Reflection uses the runtime type of Main.Scene, so the field must belong to
            // whichever scene is current. A missing field makes GetField return null, and a field
            // of another type fails the cast.
            return (T)Main.Scene.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.Scene);
        }

        /// <summary>
        /// Chooses the entry at index of a menu whose cursor is on its first entry: Down, then Enter.
        /// </summary>
        internal static void Choose(int index)
        {
            // The cursor must start on the first entry: Choose(3) presses Down three times and
            // then Enter, and Choose(0) presses Enter alone. From any other start the same presses
            // land elsewhere.
            for (int i = 0; i < index; i++)
                Harness.Press(Keys.Down);
            Harness.Press(Keys.Enter);
        }

        /// <summary>
        /// What the stand-ins print while action runs.
        /// </summary>
        internal static string Output(Action action)
        {
            // Console.Out is put back in finally, so an assertion failing inside action still
            // leaves later tests writing to the real console.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        [Fact]
        public void TrashModeEntryTogglesTheModeAndTheNextStartKeepsIt()
        {
            Harness.Run(() =>
            {
                InGame.System.IsTrashModeOn = true;
                InGame.System.SafeArea = 0.9f;
                Harness.Open(new SceneTitle());
                // The same sprite object is checked after each toggle, so the scene shows and
                // hides this sprite rather than replacing it.
                Sprite splat = Field<Sprite>("splat");
                Assert.True(splat.IsVisible);

                // Entry 2 toggles the mode. Turning Trash off renames the entry, switches the
                // title name to Cute01, hides the splat, changes the title picture's text and
                // marks the system ready to save.
                Choose(2);
                Assert.False(InGame.System.IsTrashModeOn);
                Assert.Equal("Cute Mode", StartTests.TitleMenu().Commands[2]);
                Assert.Equal("Cute01", Data.System.TitleName);
                Assert.False(splat.IsVisible);
                Assert.Contains("Some Fun for Smart People", Field<Sprite>("title").Bitmap.Texts);
                Assert.True(InGame.Temp.IsReadyToSave);

                // After a choice the cursor stays on entry 2, so Enter alone toggles the mode
                // back.
                Harness.Press(Keys.Enter);
                Assert.True(InGame.System.IsTrashModeOn);
                Assert.Equal("Trash Mode", StartTests.TitleMenu().Commands[2]);
                Assert.Equal("Trash01", Data.System.TitleName);
                Assert.True(splat.IsVisible);

                // Cute again, then through Options and back: leaving Options saves the change.
                Harness.Press(Keys.Enter);
                // Here the cursor is on entry 2, not 0, so Choose(2) moves Down twice to index 4,
                // "Options"; Choose's rule about the first entry does not hold here.
                Choose(2);
                Assert.IsType<SceneOptions>(Main.Scene);
                Harness.Press(Keys.Escape);
                // The saved XML shows the Cute mode set before entering Options.
                Assert.Contains("<IsTrashModeOn>false</IsTrashModeOn>", File.ReadAllText(Harness.SaveFile));

                // A fresh GameSystem holds default settings, so the Cute mode seen after Press
                // Start must come from the save.
                InGame.System = new GameSystem();
                StartTests.PressStart();
                Assert.IsType<SceneTitle>(Main.Scene);
                Assert.False(InGame.System.IsTrashModeOn);
                Assert.Equal("Cute Mode", StartTests.TitleMenu().Commands[2]);
                // Press Start leads to a new title scene, so the splat is fetched again instead of
                // reusing the earlier reference.
                Assert.False(Field<Sprite>("splat").IsVisible);
            });
        }

        [Fact]
        public void ControlsShowsBothPlayersButtonsAndEscapeOrEnterGoBack()
        {
            Harness.Run(() =>
            {
                Harness.Open(new SceneTitle());
                Choose(3);
                Assert.IsType<SceneCommands>(Main.Scene);
                // The texts are the key window's contents in drawing order, so the first three are
                // the column headings.
                string[] texts = Field<WindowKeys>("commandKeys").Contents.Texts.ToArray();
                Assert.Equal(new[] { "Buttons", "Player1", "Player2" }, texts.Take(3));
                // Eight rows of three: the action, player one's button, player two's.
                Assert.Equal(3 + 8 * 3, texts.Length);
                Assert.Contains("Start/Pause", texts);
                Assert.Contains("Shout", texts);
                // Exactly two cells read "Y"; the assertion counts them rather than locating them.
                Assert.Equal(2, texts.Count(t => t == "Y"));

                // Escape and Enter both return to the title. The second Choose(3) reaching
                // Controls again shows the returned title has its cursor back on the first entry.
                Harness.Press(Keys.Escape);
                Assert.IsType<SceneTitle>(Main.Scene);
                Choose(3);
                Assert.IsType<SceneCommands>(Main.Scene);
                Harness.Press(Keys.Enter);
                Assert.IsType<SceneTitle>(Main.Scene);
            });
        }

        [Fact]
        public void StartGameOpensThePartyWindowAndBackToTitleOrEscapeCloseIt()
        {
            Harness.Run(() =>
            {
                Harness.Open(new SceneTitle());
                // The title instance is kept so the test can later show that "Back to Title"
                // closes the window without replacing the scene.
                SceneBase title = Main.Scene;
                WindowCommand party = Field<WindowCommand>("partyWindow");
                Assert.False(party.IsVisible);

                Choose(1);
                Assert.True(party.IsVisible);
                Assert.False(StartTests.TitleMenu().IsVisible);
                Assert.Equal(new[] { "1 Player Quest", "2 Players", "Death-Match", "Back to Title" }, party.Commands.ToArray());

                Harness.Press(Keys.Escape);
                Assert.False(party.IsVisible);
                Assert.True(StartTests.TitleMenu().IsVisible);

                // After Escape the title cursor is still on "Start Game", so Enter alone reopens
                // the party window.
                Harness.Press(Keys.Enter);
                Assert.True(party.IsVisible);
                // The party window opens on index 0, and Up wraps to its last entry, 3, "Back to
                // Title".
                Harness.Press(Keys.Up);
                Assert.Equal(3, party.Index);
                Harness.Press(Keys.Enter);
                Assert.False(party.IsVisible);
                Assert.True(StartTests.TitleMenu().IsVisible);
                Assert.Same(title, Main.Scene);
            });
        }

        [Fact]
        public void TellAFriendWarnsThatNobodyIsSignedInAndTheTitleGoesOn()
        {
            Harness.Run(() =>
            {
                Harness.Open(new SceneTitle());
                SceneBase title = Main.Scene;
                // Index 5 is "Tell a Friend". Only the console text is checked: a privileges
                // warning appears and no Guide message is sent.
                string output = Output(() => Choose(5));
                Assert.Contains("Warning!: A Problem occured while checking your Profile Privileges", output);
                Assert.DoesNotContain("[Guide] Message from", output);
                Harness.Frame();
                Assert.Same(title, Main.Scene);
                // Nobody made or joined a network session.
                Assert.False(new GamerServices(Main.GameRef).IsSessionActive);
            });
        }

        [Fact]
        public void BuyAsksToSignInStaysInTrialAndGoesBackToPressStart()
        {
            Harness.Run(() =>
            {
                Harness.Open(new SceneTitle());
                Assert.Equal("Buy", StartTests.TitleMenu().Commands[0]);
                // "Buy" is index 0, so Choose(0) is a single Enter.
                string output = Output(() => Choose(0));
                Assert.Contains("Please Sign in with a Live Enabled profile", output);
                Assert.DoesNotContain("[Guide] Marketplace", output);
                // The program stays in trial mode and returns to Press Start instead of the title.
                Assert.True(GamerServices.IsTrialMode);
                Assert.IsType<SceneStart>(Main.Scene);
            });
        }

        [Fact]
        public void ExitShowsTheNagScreenYGoesToTheMarketplaceAnyOtherKeyEndsTheProgram()
        {
            Harness.Run(() =>
            {
                Harness.Open(new SceneTitle());
                // Up from the first entry wraps to index 6, "Exit".
                Harness.Press(Keys.Up);
                Harness.Press(Keys.Enter);
                Assert.IsType<SceneEnd>(Main.Scene);
                Assert.NotNull(Field<Sprite>("nagScreen").Bitmap);

                // On the nag screen, Y prints the sign-in request and returns to Press Start.
                string output = Output(() => Harness.Press(Keys.Y));
                Assert.Contains("Please Sign in with a Live Enabled profile", output);
                Assert.IsType<SceneStart>(Main.Scene);

                // A fresh end scene is opened because Y has already left the first one. Space, a
                // key other than Y, sets Main.Scene to null.
                Harness.Open(new SceneEnd());
                Harness.Press(Keys.Space);
                Assert.Null(Main.Scene);

                // The harness's game goes on for the other tests.
                Harness.Open(new SceneTitle());
            });
        }
    }
}
