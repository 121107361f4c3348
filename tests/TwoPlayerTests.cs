/*
 * Two players (player two joins with Enter and plays on NumPad4/NumPad6, Delete, End,
 * PageDown, NumPad5) and the Death-Match, from the title as a player reaches them.
 */
using System.Linq;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Run;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Galmelio.Tests
{
    public class TwoPlayerTests
    {
        [Fact]
        public void PlayerTwoJoinsWithEnterAndBothScoresShow()
        {
            Harness.Run(() =>
            {
                // Pad2 is unassigned and the tutorial is off, so player two must join with Enter.
                Pad2.IsAssigned = false;
                InGame.System = new GameSystem();
                InGame.System.IsTutorialOn = false;
                // Index 1 matches the party window's "2 Players" entry, and the mode asserted next
                // is TwoPlayer.
                Play.FromTitle(1);
                Assert.Equal(GameMode.TwoPlayer, InGame.Temp.GameMode);
                Play.EndTransition();

                // Until a pad is held, player two's tag asks in turn.
                Play.Frames(240);
                Assert.Contains("To join", Play.TagTexts());
                Assert.Contains("Hit Start", Play.TagTexts());
                // Enter assigns player two's pad and gives Player2 a tag reading "Pop".
                Harness.Press(Keys.Enter);
                Assert.True(Pad2.IsAssigned);
                Assert.Contains(InGame.Tags.TagList, t => t.Character == InGame.Player2 && t.Text == "Pop");
                // Enter is also Start: the game pauses; Escape goes back to it.
                Assert.True(InGame.Temp.IsGamePausing);
                Harness.Press(Keys.Escape);
                Assert.False(InGame.Temp.IsGamePausing);
                // Once player two has joined, another 240 frames show no join prompt.
                Play.Frames(240);
                Assert.DoesNotContain("To join", Play.TagTexts());

                // Player two walks on NumPad6 while player one stands.
                int x1 = InGame.Player1.X, x2 = InGame.Player2.X;
                Play.Frames(10, Keys.NumPad6);
                Assert.True(InGame.Player2.X > x2);
                Assert.Equal(x1, InGame.Player1.X);

                // Points are set directly; one frame lets the HUD redraw both scores, with player
                // two's name beside his.
                InGame.Player1.Points = 12;
                InGame.Player2.Points = 34;
                Harness.Frame();
                Sprite p2 = Play.Hud<Sprite>("p2Sprite");
                Assert.True(p2.IsVisible);
                Assert.Contains("Pop", p2.Bitmap.Texts);
                Assert.Contains("34", p2.Bitmap.Texts);
                Assert.Contains("12", Play.Hud<Sprite>("p1Sprite").Bitmap.Texts);
            });
        }

        [Fact]
        public void APoppedGroupGoesToThePlayerWhoPushedMoreOfIt()
        {
            Harness.Run(() =>
            {
                Play.Start(1, 19 * 64 + 32);
                // Positions here are written as column × 64 + 32; column 5 gives 352 and column 19
                // gives 1248.
                InGame.Player2.Moveto(5 * 64 + 32, Play.Floor);
                InGame.Player2.Points = 0;
                // Player two pushes a green into three others: the group is his.
                Play.Put(6, 0, 2);
                Play.Put(8, 0, 2);
                Play.Put(9, 0, 2);
                Play.Put(8, 1, 2);
                Play.Put(12, 0, 1);
                Play.Put(13, 0, 3);
                Play.Frames(2);
                // End makes player two push. The 70 frames give the push time to pop the group,
                // and all 18 points go to him.
                Harness.Press(Keys.End);
                Play.Frames(70);
                Assert.Equal(18, InGame.Player2.Points);
                Assert.Equal(0, InGame.Player1.Points);

                // A group nobody pushed scores for nobody.
                for (int col = 14; col < 18; col++)
                    Play.Put(col, 0, 4);
                Play.Frames(2);
                Assert.Equal(18, InGame.Player2.Points);
                Assert.Equal(0, InGame.Player1.Points);
                Assert.Equal(24 - 8, InGame.Map.UntilNextLevel);

                // Both scores go into the top scores, the best first.
                InGame.Player1.Points = 300;
                InGame.Player2.Points = 500;
                InGame.System.TopScores[0] = new Score("Ann", 400, 4, "04:00");
                Assert.True(InGame.Map.UpdateTopScores());
                Assert.Equal(new[] { "Pop", "Ann", "Hop" }, InGame.System.TopScores.Take(3).Select(t => t.Name));
            });
        }

        [Fact]
        public void ASurpriseBothPlayersTouchInOneFrameGoesToPlayerOneAlone()
        {
            Harness.Run(() =>
            {
                // Each player stands within a step of the bomb, facing it.
                Play.Start(1, 360);
                // 360 and 472 lie 56 on either side of 416, which is 6 × 64 + 32. Player two faces
                // left, toward the bomb.
                InGame.Player2.Moveto(472, Play.Floor);
                InGame.Player2.IsLeft = true;
                Play.Put(6, 0, Surprise.Bomb);
                Play.Put(18, 0, 1);
                Play.Put(19, 0, 3);
                Harness.Frame();
                Assert.Equal(new[] { Surprise.Bomb }, InGame.Player1.Surprises);
                Assert.Empty(InGame.Player2.Surprises);
            });
        }

        [Fact]
        public void DeathMatchEndsAtItsTargetAndNamesTheWinnerInWavingLetters()
        {
            Harness.Run(() =>
            {
                InGame.System = new GameSystem();
                InGame.System.IsTutorialOn = false;
                // Index 2 is "Death-Match", which opens the battle scene first. Escape returns to
                // the title after one frame.
                Play.FromTitle(2);
                Assert.IsType<SceneBattle>(Main.Scene);
                Harness.Press(Keys.Escape);
                Harness.Frame();
                Assert.IsType<SceneTitle>(Main.Scene);

                Play.FromTitle(2);
                Harness.Press(Keys.Enter);
                Harness.Frame();
                // Enter starts the match. The map scene is identified by its type name, and the
                // target is 100 points.
                Assert.Equal("SceneMap", Main.Scene.GetType().Name);
                Assert.Equal(GameMode.DeathMatch, InGame.Temp.GameMode);
                Assert.Equal(100, InGame.Temp.BattleMaxPoint);
                Play.EndTransition();
                Harness.Frame();
                InGame.Player1.Points = 60;
                // Player two reaching the target of 100 ends the game on the next frame.
                InGame.Player2.Points = 100;
                Harness.Frame();
                Assert.True(InGame.Temp.IsGameover);
                // The bitmap is captured before the two frames pass. Its first text is the
                // heading, and each later text is one letter of the winner's name.
                Bitmap picture = Play.Hud<Sprite>("gameoverSprite").Bitmap;
                Play.Frames(2);
                Assert.Contains("The Winner is", picture.Texts);
                Assert.Equal(new[] { "P", "o", "p" }, picture.Texts.Skip(1));
            });
        }

        [Fact]
        public void ATieNamesNobody()
        {
            Harness.Run(() =>
            {
                // Both players reach the target of 250 together, so the letters spell "Nobody"
                // instead of a name.
                Play.Start(2, 96);
                InGame.Temp.BattleMaxPoint = 250;
                InGame.Player1.Points = 250;
                InGame.Player2.Points = 250;
                Play.Frames(2);
                Assert.True(InGame.Temp.IsGameover);
                Assert.Equal("Nobody", string.Concat(Play.Hud<Sprite>("gameoverSprite").Bitmap.Texts.Skip(1)));
            });
        }

        [Fact]
        public void AShotOrABombThatHitsTheRivalStunsHimAndMovesUpToTwentyPoints()
        {
            Harness.Run(() =>
            {
                // The target is raised to 1000 so the points moved by hits cannot end the match.
                Play.Start(2, 3 * 64 + 32);
                InGame.Temp.BattleMaxPoint = 1000;
                Play.Put(18, 0, 1);
                Play.Put(19, 0, 3);
                InGame.Player2.Moveto(8 * 64 + 32, Play.Floor);
                InGame.Player1.Points = 0;
                InGame.Player2.Points = 50;
                InGame.Player1.PushItem(Surprise.Bullet);
                // V fires player one's bullet. Player two drops from 50 to 30 and player one rises
                // from 0 to 20, so 20 points move.
                Harness.Press(Keys.V);
                Play.Frames(30);
                Assert.True(InGame.Player2.DizzyCounter > 0);
                Assert.Equal(30, InGame.Player2.Points);
                Assert.Equal(20, InGame.Player1.Points);

                // Stunned, player two's keys do nothing.
                int x = InGame.Player2.X;
                // NumPad4 is player two's left key; while his DizzyCounter is above zero he does
                // not move.
                Play.Frames(10, Keys.NumPad4);
                Assert.Equal(x, InGame.Player2.X);

                // Player two's bomb next to player one: he has 12 points, 12 go across.
                InGame.Player2.DizzyCounter = 0;
                InGame.Player1.Points = 12;
                InGame.Player1.Moveto(7 * 64 + 32, Play.Floor);
                Play.Frames(2);
                InGame.Player2.PushItem(Surprise.Bomb);
                // PageDown sets off player two's bomb. Player one has only 12 points, below the 20
                // limit, so 12 move: player two ends on 30 + 12 = 42.
                Harness.Press(Keys.PageDown);
                Assert.True(InGame.Player1.DizzyCounter > 0);
                Assert.Equal(0, InGame.Player1.Points);
                Assert.Equal(30 + 12, InGame.Player2.Points);
            });
        }
    }
}
