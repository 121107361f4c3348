/*
 * Options and every screen it opens, reached from the title as a player reaches them, and
 * the rules under them: the on-screen keyboard, the difficulty cycle, what is saved and read back.
 */
using System.IO;
using System.Linq;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Galmelio.Tests
{
    /// <summary>
    /// Every test runs its body through Harness.Run on the one game that stays up for the whole
    /// run, so InGame.System and the save folder carry over from test to test; each test therefore
    /// first sets the fields it later checks.
    /// </summary>
    public class OptionsTests
    {
        /// <summary>
        /// Title, then Options (the title's fifth entry in trial), then the entry at index.
        /// </summary>
        private static void OpenOptions(int index)
        {
            Harness.Open(new SceneTitle());
            TitleTests.Choose(4);
            // Checked before the second Choose, so a changed title menu fails here and not later
            // on some unrelated screen.
            Assert.IsType<SceneOptions>(Main.Scene);
            TitleTests.Choose(index);
        }

        /// <summary>
        /// The music, options and shout screens are all read through the same field name, so this
        /// one helper serves every menu check below.
        /// </summary>
        private static WindowCommand Menu()
        {
            return TitleTests.Field<WindowCommand>("commandwindow");
        }

        /// <summary>
        /// Each key gets two frames, held then released, so repeated keys such as Enter, Enter
        /// reach the screen as two separate presses.
        /// </summary>
        private static void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
                Harness.Press(key);
        }

        [Fact]
        public void MusicSelectionTurnsTheMusicOffAndOnAndPicksTheSong()
        {
            Harness.Run(() =>
            {
                // Set first because an earlier test may have left the music off or another song
                // picked; the first command's text follows IsMusicOn.
                InGame.System.IsMusicOn = true;
                InGame.System.MusicName = "Main Theme";
                OpenOptions(0);
                Assert.IsType<SceneMusic>(Main.Scene);
                Assert.Equal("Music On", Menu().Commands[0]);

                // Enter on the first entry only flips IsMusicOn and renames the entry; turning it
                // back on plays the stored MusicName.
                Press(Keys.Enter);
                Assert.False(InGame.System.IsMusicOn);
                Assert.Equal("Music Off", Menu().Commands[0]);
                Press(Keys.Enter);
                Assert.True(InGame.System.IsMusicOn);
                Assert.Equal("Main Theme", InGame.System.PlayingSong.Name);

                // A theme turns the music back on and plays that song.
                Press(Keys.Enter, Keys.Down, Keys.Down, Keys.Enter);
                // The sequence turns the music off, then Down twice from the first entry reaches
                // the third, Techno, and choosing it turns the music back on.
                Assert.Equal("Techno", InGame.System.MusicName);
                Assert.True(InGame.System.IsMusicOn);
                Assert.Equal("Music On", Menu().Commands[0]);
                Assert.Equal("Techno", InGame.System.PlayingSong.Name);
                // The cursor stays on the song just chosen, so each Down, Enter plays the next
                // one: Techno, Rock, Lounge.
                Press(Keys.Down, Keys.Enter);
                Assert.Equal("Rock", InGame.System.PlayingSong.Name);
                Press(Keys.Down, Keys.Enter);
                Assert.Equal("Lounge", InGame.System.PlayingSong.Name);
                Assert.True(InGame.Temp.IsReadyToSave);

                // The entry after Lounge, the sixth, leads back to Options.
                Press(Keys.Down, Keys.Enter);
                Assert.IsType<SceneOptions>(Main.Scene);
            });
        }

        [Fact]
        public void DifficultyCyclesCoolChillThrill()
        {
            Harness.Run(() =>
            {
                // Choosing the Difficulty entry is itself the first press, so opening it from 0
                // already gives 1. The cycle then runs 1 Chill, 2 Thrill, and wraps to 0 Cool.
                InGame.System.Difficulty = 0;
                OpenOptions(1);
                Assert.Equal(1, InGame.System.Difficulty);
                Assert.Equal("Difficulty : Chill", Menu().Commands[1]);
                Assert.True(InGame.Temp.IsReadyToSave);
                Press(Keys.Enter);
                Assert.Equal(2, InGame.System.Difficulty);
                Assert.Equal("Difficulty : Thrill", Menu().Commands[1]);
                Press(Keys.Enter);
                Assert.Equal(0, InGame.System.Difficulty);
                Assert.Equal("Difficulty : Cool", Menu().Commands[1]);
            });
        }

        [Fact]
        public void HighScoresListTheTwentyRowsAndTheShoutKeySharesTheBest()
        {
            Harness.Run(() =>
            {
                InGame.System.TopScores[0] = new Score("Ann", 1234, 7, "02:03");
                OpenOptions(2);
                Assert.IsType<SceneBestScores>(Main.Scene);
                // The window's texts come in drawing order. Every rank text starts with "#", and
                // only those twenty are kept for the check.
                string[] texts = TitleTests.Field<WindowBase>("windowScores").Contents.Texts.ToArray();
                Assert.Equal(Enumerable.Range(1, 20).Select(i => "#" + i), texts.Where(t => t.StartsWith("#")));
                // Four texts come before the first row. The first row's five texts then follow in
                // the order the Score was built with.
                Assert.Equal(new[] { "#1", "Ann", "1234", "7", "02:03" }, texts.Skip(4).Take(5));

                // Nobody is signed in: the stand-in warns instead of composing the message.
                string output = TitleTests.Output(() => Press(Keys.B));
                Assert.Contains("Profile Privileges", output);
                // B writes a warning to the output and leaves the scores screen open; only Escape
                // leaves it.
                Assert.IsType<SceneBestScores>(Main.Scene);
                Press(Keys.Escape);
                Assert.IsType<SceneOptions>(Main.Scene);
            });
        }

        [Fact]
        public void SurprisesListHasOneRowPerPowerWithItsIconNameAndDescription()
        {
            Harness.Run(() =>
            {
                OpenOptions(3);
                Assert.IsType<ScenePowers>(Main.Scene);
                string[] texts = TitleTests.Field<WindowBase>("window").Contents.Texts.ToArray();
                // The first entry of both PowerNames and PowerDesc is skipped. The window holds
                // two texts per power, name then description, so row i is texts 2i and 2i+1.
                string[] rows = InGame.Temp.PowerNames.Skip(1).Zip(InGame.Temp.PowerDesc.Skip(1), (n, d) => n + ": " + d).ToArray();
                Assert.Equal(20, rows.Length);
                Assert.Equal(rows, Enumerable.Range(0, 20).Select(i => texts[2 * i] + ": " + texts[2 * i + 1]));
                Press(Keys.Enter);
                Assert.IsType<SceneOptions>(Main.Scene);
            });
        }

        [Fact]
        public void ShoutTextsAreTypedKeptOnOkOrTheTwelfthLetterRestoredOnOutOrEscapeAndStored()
        {
            Harness.Run(() =>
            {
                // Kept so the end of the test can show that editing player two's phrases left
                // player one's untouched.
                string[] shouts1 = InGame.System.ShoutPlayer1.ToArray();
                InGame.System.ShoutPlayer2 = new[] { "a", "b", "c", "d", "e", "f", "g" };
                OpenOptions(4);
                Assert.IsType<SceneShoutMenu>(Main.Scene);
                Press(Keys.Down, Keys.Enter);
                Assert.IsType<SceneShoutPlayer>(Main.Scene);
                // Down, Enter on the shout menu picks its second entry, which edits player two's
                // phrases.
                Assert.Same(InGame.Player2, InGame.Temp.ChosenPlayer);
                WindowCommand list = Menu();
                // Rows 0 to 6 are the seven phrases, and row 7 leaves the screen.
                Assert.Equal("Back to Shout Menu", list.Commands[7]);

                // "B", then Ok (six rows down from B lands on Ok).
                Press(Keys.Enter, Keys.Right, Keys.Enter);
                // Enter opens the editor on phrase one, the keyboard starts on A, and Right moves
                // to B.
                Assert.Equal("B", TitleTests.Field<WindowKeyEdit>("editWindow").Name);
                Press(Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                // Ok writes the typed text into the phrase row and marks the settings to be saved.
                Assert.Equal("B", list.Commands[0]);
                Assert.True(InGame.Temp.IsReadyToSave);

                // "Z" then Escape, and "Z" then Out, bring "B" back.
                Press(Keys.Enter, Keys.Up, Keys.Enter, Keys.Escape);
                // Escape drops the typed "Z" and leaves the row's text as it was.
                Assert.Equal("B", list.Commands[0]);
                Press(Keys.Enter, Keys.Enter, Keys.Down, Keys.Left, Keys.Enter);
                Assert.Equal("B", list.Commands[0]);

                // On phrase two, the twelfth letter keeps it at once.
                Press(Keys.Down, Keys.Enter, Keys.Up);
                for (int i = 0; i < 11; i++)
                    Press(Keys.Enter);
                // Up from the start key lands on ")" on this keyboard. Eleven letters leave the
                // editor open.
                Assert.Equal(")))))))))))", TitleTests.Field<WindowKeyEdit>("editWindow").Name);
                // The twelfth letter stores the phrase and closes the keyboard without any Ok.
                Press(Keys.Enter);
                Assert.Equal("))))))))))))", list.Commands[1]);
                Assert.False(TitleTests.Field<WindowNameInput>("inputWindow").IsVisible);

                // Closing the screen stores the phrases for that player alone.
                Press(Keys.Up, Keys.Up, Keys.Enter);
                Assert.IsType<SceneShoutMenu>(Main.Scene);
                // Only rows 0 and 1 changed. The stored array is player two's, in the same order
                // as the rows.
                Assert.Equal(new[] { "B", "))))))))))))", "c", "d", "e", "f", "g" }, InGame.System.ShoutPlayer2);
                Assert.Equal(shouts1, InGame.System.ShoutPlayer1);
            });
        }

        [Fact]
        public void ChangeNameStoresOnOkOrTheFifteenthLetterAndKeepsTheOldOnEscapeOrOut()
        {
            Harness.Run(() =>
            {
                InGame.System.Player1Name = "Hop";
                InGame.System.Player2Name = "Pop";
                OpenOptions(5);
                Assert.IsType<ScenePlayerName>(Main.Scene);
                WindowKeyEdit edit = TitleTests.Field<WindowKeyEdit>("editWindow");

                // Del on the empty name does nothing; then "CD", Del, Ok.
                Press(Keys.Up, Keys.Right, Keys.Enter);
                Assert.Equal("", edit.Name);
                // Down from Del lands on C, the third column. Right then moves to D.
                Press(Keys.Down, Keys.Enter, Keys.Right, Keys.Enter);
                Assert.Equal("CD", edit.Name);
                // Up from D, in the fourth column, hits a blank key and lands on Del.
                Press(Keys.Up, Keys.Enter);
                Assert.Equal("C", edit.Name);
                // Left from Del skips the blank to Ok, which stores "C" and returns to Options.
                Press(Keys.Left, Keys.Enter);
                Assert.Equal("C", InGame.System.Player1Name);
                Assert.True(InGame.Temp.IsReadyToSave);
                Assert.IsType<SceneOptions>(Main.Scene);
                Assert.Equal("Change Name:C", Menu().Commands[5]);

                // Player two: Escape and Out keep "Pop"; fifteen letters store the name at once.
                TitleTests.Choose(6);
                Press(Keys.Enter, Keys.Escape);
                Assert.Equal("Pop", InGame.System.Player2Name);
                TitleTests.Choose(6);
                // Enter types "A", Up wraps to Ok, and Left from Ok wraps round to Out, which
                // leaves without storing.
                Press(Keys.Enter, Keys.Up, Keys.Left, Keys.Enter);
                Assert.Equal("Pop", InGame.System.Player2Name);
                Assert.IsType<SceneOptions>(Main.Scene);
                TitleTests.Choose(6);
                // Fourteen letters keep the name screen open; the fifteenth, below, stores the
                // name and returns at once.
                for (int i = 0; i < 14; i++)
                    Press(Keys.Enter);
                Assert.IsType<ScenePlayerName>(Main.Scene);
                Press(Keys.Enter);
                Assert.Equal("AAAAAAAAAAAAAAA", InGame.System.Player2Name);
                Assert.Equal("Change Name:AAAAAAAAAAAAAAA", Menu().Commands[6]);
                Assert.Equal("C", InGame.System.Player1Name);
            });
        }

        [Fact]
        public void KeyboardCursorWrapsRoundAndSkipsTheBlankKeysOfTheLastRow()
        {
            Harness.Run(() =>
            {
                OpenOptions(5);
                WindowNameInput keys = TitleTests.Field<WindowNameInput>("inputWindow");
                // The expected keys, one after each move. Worked out from them, the grid is five
                // columns wide, and its last row holds Ok, Del and Out under the first, third and
                // fifth columns with blank keys between them. So Down from "!" (second column)
                // lands on Ok, Down from "(" (fourth) on Del, Right from Ok skips to Del, and Up
                // from Ok reaches Z.
                string[] path =
                {
                    "A", "E", "A", "Ok", "Del", "Out", "Ok", "Out", "Del", "Ok", "A",
                    "B", "G", "L", "Q", "V", "!", "Ok", "Z", "!", "?", "(", "Del", "Out", "E"
                };
                Keys[] moves =
                {
                    Keys.Left, Keys.Right, Keys.Up, Keys.Right, Keys.Right, Keys.Right, Keys.Left, Keys.Left, Keys.Left, Keys.Down,
                    Keys.Right, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Down, Keys.Up, Keys.Right, Keys.Right,
                    Keys.Right, Keys.Down, Keys.Right, Keys.Down
                };
                Assert.Equal(path[0], keys.Character);
                for (int i = 0; i < moves.Length; i++)
                {
                    Press(moves[i]);
                    // The message names the failing move and the key reached, since a single wrong
                    // step would shift every key after it.
                    Assert.True(path[i + 1] == keys.Character, "after move " + i + " (" + moves[i] + "): " + keys.Character);
                }
                // Escape closes the name screen without storing anything, since nothing was typed.
                Press(Keys.Escape);
            });
        }

        [Fact]
        public void AwardsShowTheNameWhereUnlockedAndLockedElsewhere()
        {
            Harness.Run(() =>
            {
                // A fresh array of 25, all false, with only index 6 unlocked.
                InGame.System.Awards = new bool[25];
                InGame.System.Awards[6] = true;
                OpenOptions(7);
                Assert.IsType<SceneAwards>(Main.Scene);
                string[] texts = TitleTests.Field<WindowBase>("window").Contents.Texts.ToArray();
                // The window shows 19 texts, and the unlocked award's name sits at the same index
                // 6. Every other text reads LOCKED.
                Assert.Equal(19, texts.Length);
                Assert.Equal("Air Strike", texts[6]);
                Assert.Equal(18, texts.Count(t => t == "LOCKED"));
                Press(Keys.Escape);
                Assert.IsType<SceneOptions>(Main.Scene);
            });
        }

        [Fact]
        public void CreditsShowAndGoBackToOptions()
        {
            Harness.Run(() =>
            {
                OpenOptions(8);
                Assert.IsType<SceneCredits>(Main.Scene);
                Assert.Contains("- Code & Design : Alex Morel", TitleTests.Field<WindowBase>("windowCredits").Contents.Texts);
                // Enter, not Escape, closes the credits.
                Press(Keys.Enter);
                Assert.IsType<SceneOptions>(Main.Scene);
            });
        }

        [Fact]
        public void AdjustScreenFromOptionsSavesTheAreaAndGoesToTheTitle()
        {
            Harness.Run(() =>
            {
                InGame.System.SafeArea = 0.9f;
                OpenOptions(9);
                Assert.IsType<SceneAdjustScreen>(Main.Scene);
                // One frame with Down held, then a released frame, lowers the area by one step:
                // from 0.9 the saved value reads 0.89.
                Harness.Frame(Keys.Down);
                Harness.Frame();
                Press(Keys.Enter);
                // Enter here saves and goes to the title, not back to Options.
                Assert.IsType<SceneTitle>(Main.Scene);
                Assert.Contains("<SafeArea>0.89", File.ReadAllText(Harness.SaveFile));
            });
        }

        [Fact]
        public void BackToTitleSavesOnlyAfterAChangeAndTheNextStartReadsTheSettingsBack()
        {
            Harness.Run(() =>
            {
                // Removed so that the file existing later can only come from this test's own
                // saves.
                if (File.Exists(Harness.SaveFile))
                    File.Delete(Harness.SaveFile);
                OpenOptions(10);
                Assert.IsType<SceneTitle>(Main.Scene);
                // Back to Title with nothing changed writes no file.
                Assert.False(File.Exists(Harness.SaveFile));

                InGame.System.Difficulty = 1;
                InGame.System.Player1Name = "Ann";
                InGame.System.Player2Name = "Bob";
                InGame.System.ShoutPlayer1 = new[] { "1", "2", "3", "4", "5", "6", "7" };
                InGame.System.MusicName = "Rock";
                InGame.System.IsMusicOn = false;
                InGame.System.IsTrashModeOn = false;
                InGame.System.SafeArea = 0.75f;
                // Opening the Difficulty entry cycles it from 1 to 2 and marks the settings to be
                // saved, so Escape from Options writes the file.
                OpenOptions(1);
                Press(Keys.Escape);
                Assert.IsType<SceneTitle>(Main.Scene);
                Assert.True(File.Exists(Harness.SaveFile));

                // A new GameSystem drops everything held in memory, so the checks below pass only
                // if the start screen read the file back.
                InGame.System = new GameSystem();
                StartTests.PressStart();
                Assert.IsType<SceneTitle>(Main.Scene);
                GameSystem system = InGame.System;
                // Expected 2, not the 1 set above, because opening the Difficulty entry cycled it
                // once before the save.
                Assert.Equal(2, system.Difficulty);
                Assert.Equal("Ann", system.Player1Name);
                Assert.Equal("Bob", system.Player2Name);
                Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7" }, system.ShoutPlayer1);
                Assert.Equal(7, system.ShoutPlayer2.Length);
                Assert.Equal("Rock", system.MusicName);
                Assert.False(system.IsMusicOn);
                Assert.False(system.IsTrashModeOn);
                Assert.Equal(0.75f, system.SafeArea, 3);
                // The loaded area is checked in GalmelioEdit as well as in the system, within
                // three decimal places.
                Assert.Equal(0.75f, Galmelio.Edit.GalmelioEdit.SafeArea, 3);
                TitleTests.Choose(4);
                Assert.Equal("Difficulty : Thrill", Menu().Commands[1]);
                Assert.Equal("Change Name:Ann", Menu().Commands[5]);
            });
        }
    }
}
