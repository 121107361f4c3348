/*
 * The one-player game, reached from the title as a player reaches it (Start Game, 1 Player
 * Quest), and the rules under it: stacking, pushing, the pop rule and its points, level up, the
 * powers, game over and the top-score table.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Play.Rpg.Spriteset;
using Galmelio.Play.Rpg.Spriting;
using Galmelio.Play.Rpg.Window;
using Galmelio.Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Galmelio.Tests
{
    // Starts games from the title and lays out boards for the game tests.
    internal static class Play
    {
        public const int Floor = 688;
        private static readonly MethodInfo draw = typeof(Microsoft.Xna.Framework.Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);

        // The title's Start Game, then the party menu's entry (0 1 Player Quest, 1 2 Players, 2 Death-Match).
        public static void FromTitle(int entry)
        {
            Harness.Open(new SceneTitle());
            Harness.Press(Keys.Down);
            Harness.Press(Keys.Enter);
            for (int i = 0; i < entry; i++)
                Harness.Press(Keys.Down);
            Harness.Press(Keys.Enter);
            Harness.Frame();
        }

        // The map waits while the screen fades in, and a fade counts drawn frames: the harness
        // steps frames without drawing them, so they are drawn here until the fade is over.
        public static void EndTransition()
        {
            while (Graphics.IsTransitioning)
                draw.Invoke(Main.GameRef, new object[] { new GameTime() });
        }

        // A game of the party menu's entry with the tutorial off, its balloons taken away and
        // player one on the floor at x; the board is then laid out by the test.
        public static void Start(int entry, int x)
        {
            InGame.System = new GameSystem();
            InGame.System.IsTutorialOn = false;
            FromTitle(entry);
            if (entry == 2)
            {
                // Death-Match asks for the points to win first.
                Harness.Press(Keys.Enter);
                Harness.Frame();
            }
            EndTransition();
            // The spriteset takes an erased balloon out of the map only once its animation is over,
            // and the map counts it where it stood meanwhile (the first frame may even have dropped a
            // full line): the first board leaves the map, and its sprites with it, here.
            foreach (GameBalloon balloon in InGame.Map.Balloons)
                balloon.Remove();
            InGame.Map.Balloons.Clear();
            foreach (SpriteCharacter sprite in SpritesetMap.characterSprites.Skip(2))
                sprite.Dispose();
            SpritesetMap.characterSprites.RemoveRange(2, SpritesetMap.characterSprites.Count - 2);
            // What the first board's groups scored when the map started.
            InGame.Player1.Points = 0;
            InGame.Map.UntilNextLevel = 24;
            InGame.Player1.Moveto(x, Floor);
        }

        // A balloon (or surprise) resting in column col, row rows above the floor.
        public static GameBalloon Put(int col, int row, int color)
        {
            return Put(new GameBalloon(col, 0, color), row);
        }

        public static GameBalloon Put(int col, int row, Surprise surprise)
        {
            return Put(new GameBalloon(col, 0, surprise), row);
        }

        private static GameBalloon Put(GameBalloon balloon, int row)
        {
            balloon.Moveto(balloon.X, Floor - row * 64);
            InGame.Map.Balloons.Add(balloon);
            return balloon;
        }

        public static void Frames(int count, params Keys[] keys)
        {
            for (int i = 0; i < count; i++)
                Harness.Frame(keys);
        }

        public static List<string> TagTexts()
        {
            return InGame.Tags.TagList.Select(t => t.Text).ToList();
        }

        // A private sprite or window of the HUD (nothing else reaches them).
        public static T Hud<T>(string field)
        {
            return (T)typeof(HeadUpDisplay).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(InGame.Hud);
        }

        // The sprites of the map's particle effects of one kind (private to the map's spriteset).
        public static IEnumerable<Sprite> Particles<T>() where T : SpriteParticle
        {
            const BindingFlags field = BindingFlags.NonPublic | BindingFlags.Instance;
            object spriteset = Main.Scene.GetType().GetField("spriteset", field).GetValue(Main.Scene);
            List<SpriteParticle> effects = (List<SpriteParticle>)typeof(SpritesetMap).GetField("spriteParticles", field).GetValue(spriteset);
            return effects.OfType<T>().SelectMany(e => (Sprite[])typeof(SpriteParticle).GetField("particles", field).GetValue(e));
        }
    }

    public class GameTests
    {
        [Fact]
        public void OnePlayerQuestDropsBalloonsShowsTheTutorialAndTheHud()
        {
            Harness.Run(() =>
            {
                InGame.System = new GameSystem();
                Play.FromTitle(0);
                Assert.Equal("SceneMap", Main.Scene.GetType().Name);
                Assert.Equal(GameMode.Single, InGame.Temp.GameMode);
                Play.EndTransition();

                // The tutorial's welcome waits for Enter; the map stands still meanwhile.
                Assert.True(InGame.Temp.IsMessageWindowShowing);
                Assert.StartsWith("\\c[1]Welcome in the Tutorial", InGame.Temp.MessageText);
                float y = InGame.Map.Balloons[0].RealY;
                Play.Frames(10);
                Assert.Equal(y, InGame.Map.Balloons[0].RealY);
                Harness.Press(Keys.Enter);
                Play.Frames(10);
                Assert.False(InGame.Temp.IsMessageWindowShowing);

                // Three rows stand in the 20 columns; they fall to the floor and stack there.
                Play.Frames(150);
                Assert.All(InGame.Map.Balloons.Where(b => !b.IsErased && !b.IsMoving), b => Assert.True(b.X % 64 == 32 &&
                    (b.Y == Play.Floor || InGame.Map.Balloons.Any(under => under.X == b.X && under.Y == b.Y + 64))));
                Assert.Contains("Hop", Play.Hud<Sprite>("p1Sprite").Bitmap.Texts);
                Assert.Contains(InGame.Player1.Points.ToString(), Play.Hud<Sprite>("p1Sprite").Bitmap.Texts);
                // The first board's own groups may already have raised the level.
                Assert.Contains(InGame.Map.Level.ToString(), Play.Hud<Sprite>("levelSprite").Bitmap.Texts);
                Assert.Contains((15 - InGame.Map.Level).ToString(), Play.Hud<Sprite>("nextSprite").Bitmap.Texts);

                // A new balloon drops from the top every three seconds.
                Play.Frames(190);
                Assert.Contains(InGame.Map.Balloons, b => b.Y < 300 && b.SpecialItem == Surprise.Balloon);
            });
        }

        [Fact]
        public void PauseMenuTurnsTheTutorialOffAndQuitSavesTotalsAndTopScores()
        {
            Harness.Run(() =>
            {
                InGame.System = new GameSystem();
                Play.FromTitle(0);
                Play.EndTransition();
                Harness.Press(Keys.Enter);
                Play.Frames(10);
                InGame.Player1.Points = 321;

                Harness.Press(Keys.Enter);
                Assert.True(InGame.Temp.IsGamePausing);
                WindowCommand pause = Play.Hud<WindowCommand>("pauseWindow");
                Assert.Equal(new[] { "Buy", "Resume", "Controls", "Tutorial On", "Quit" }, pause.Commands.ToArray());
                Assert.True(pause.IsVisible);

                Harness.Press(Keys.Down); // Resume
                Harness.Press(Keys.Enter);
                Assert.False(InGame.Temp.IsGamePausing);

                Harness.Press(Keys.Enter); // Tutorial On -> Off, then Quit
                pause = Play.Hud<WindowCommand>("pauseWindow");
                for (int i = 0; i < 3; i++)
                    Harness.Press(Keys.Down);
                Harness.Press(Keys.Enter);
                Assert.False(InGame.System.IsTutorialOn);
                Assert.Equal("Tutorial Off", pause.Commands[3]);
                Harness.Press(Keys.Down);
                Harness.Press(Keys.Enter);
                Harness.Frame();
                Assert.IsType<SceneTitle>(Main.Scene);
                Assert.Equal(321, InGame.System.TotalPoints);
                Assert.Equal("Hop", InGame.System.TopScores[0].Name);
                Assert.Equal(321, InGame.System.TopScores[0].Points);
                string save = File.ReadAllText(Harness.SaveFile);
                Assert.Contains("<TotalPoints>321</TotalPoints>", save);
                Assert.Contains("<IsTutorialOn>false</IsTutorialOn>", save);
            });
        }

        [Fact]
        public void BalloonsStackInColumnsOfSixtyFourPixels()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 96);
                GameBalloon low = Play.Put(10, 2, 1);
                GameBalloon high = Play.Put(10, 4, 2);
                Play.Put(2, 0, 3);
                Play.Put(3, 0, 4);
                Play.Frames(200);
                Assert.Equal(Play.Floor, low.RealY);
                Assert.Equal(Play.Floor - 64, high.RealY);
                Assert.Equal(high.X, low.X);
            });
        }

        [Fact]
        public void EveryBalloonOfAStartingMapGetsOneSpriteEvenOneThatShowsNothing()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 96);
                Play.Put(3, 0, 1).CharacterName = "";
                Play.Put(5, 0, 2);
                SpritesetMap spriteset = new SpritesetMap();
                try
                {
                    Assert.Equal(InGame.Map.Balloons, SpritesetMap.characterSprites.Skip(2).Select(s => s.Character));
                }
                finally
                {
                    spriteset.Dispose();
                    Harness.Open(new SceneTitle());
                }
            });
        }

        [Fact]
        public void PushMovesTheRowAndABalloonPushedOffTheBorderComesBackAtTheTop()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 15 * 64 + 32);
                GameBalloon a = Play.Put(16, 0, 1), b = Play.Put(17, 0, 2), c = Play.Put(18, 0, 1), edge = Play.Put(19, 0, 3);
                GameBalloon above = Play.Put(16, 1, 4);
                Play.Frames(2);
                Harness.Press(Keys.C);
                // The balloon at the border leaves and one of its colour drops at the top.
                Assert.True(edge.IsErased);
                Assert.Contains(InGame.Map.Balloons, n => n.RealY == 0 && n.color == 3 && !n.IsErased);
                Play.Frames(70);
                Assert.Equal(new[] { 17, 18, 19 }, new[] { a, b, c }.Select(n => n.X / 64));
                Assert.Equal(Play.Floor, b.RealY);
                // The balloon that stood on the row falls once its support slid away.
                Assert.Equal(16 * 64 + 32, above.X);
                Assert.True(above.Y > Play.Floor - 64);

                // A mummy can't be pushed, nor what stands behind it.
                InGame.Player1.Moveto(5 * 64 + 32, Play.Floor);
                GameBalloon mummy = Play.Put(7, 0, Surprise.Mummy);
                GameBalloon front = Play.Put(6, 0, 2);
                Play.Frames(2);
                Harness.Press(Keys.C);
                Play.Frames(70);
                Assert.Equal(6 * 64 + 32, front.X);
                Assert.Equal(7 * 64 + 32, mummy.X);
            });
        }

        [Fact]
        public void FourTouchingBalloonsOfOneColourPopAndScore()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 96);
                // Three reds and a blue do not pop; a fourth red touching them does.
                GameBalloon[] reds = { Play.Put(8, 0, 1), Play.Put(9, 0, 1), Play.Put(9, 1, 1) };
                Play.Put(10, 0, 3);
                Play.Put(14, 0, 2);
                Play.Frames(3);
                Assert.DoesNotContain(reds, r => r.IsErased);
                GameBalloon fourth = Play.Put(8, 1, 1);
                Play.Frames(1);
                Assert.All(reds.Append(fourth), r => Assert.True(r.IsErased));
                Assert.Equal(18, InGame.Player1.Points);
                Assert.Contains("+18", Play.TagTexts());
                Assert.Equal(24 - 4, InGame.Map.UntilNextLevel);

                // Five give 4 * 4 * 3 points.
                for (int col = 3; col < 8; col++)
                    Play.Put(col, 0, 4);
                Play.Frames(1);
                Assert.Equal(18 + 48, InGame.Player1.Points);
                Assert.Contains("+48", Play.TagTexts());
                // A first group of five unlocks the Combo 5 award, shown over the player.
                Assert.True(InGame.System.Awards[(int)Award.Combo_5]);
                Assert.Contains(InGame.Tags.TagList, t => t.Text == "Combo 5" && t.Character == InGame.Player1);

                // Popped balloons leave the map once their animation is over.
                Play.Frames(30);
                Assert.DoesNotContain(InGame.Map.Balloons, b => b.IsErased);
            });
        }

        [Fact]
        public void EveryTwentyFourPopsTheLevelRisesAndANewLineDrops()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 96);
                int level = InGame.Map.Level;
                InGame.Map.UntilNextLevel = 4;
                for (int col = 5; col < 9; col++)
                    Play.Put(col, 0, 2);
                Play.Put(14, 0, 1);
                Play.Put(15, 0, 3);
                Play.Frames(1);
                Assert.Equal(level + 1, InGame.Map.Level);
                Assert.Equal(24, InGame.Map.UntilNextLevel);
                Assert.Equal(1 + (level + 1) / 20f, InGame.Map.GameSpeed, 3);
                Assert.Equal(20, InGame.Map.Balloons.Count(b => b.Y <= 8 && !b.IsErased));
                Harness.Frame();
                Assert.Contains((level + 1).ToString(), Play.Hud<Sprite>("levelSprite").Bitmap.Texts);
            });
        }

        [Fact]
        public void ATouchedSurpriseGoesIntoTheHudListAndVUsesIt()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 5 * 64 + 32);
                GameBalloon bomb = Play.Put(6, 0, Surprise.Bomb);
                GameBalloon left = Play.Put(4, 0, 1), upLeft = Play.Put(4, 1, 2), far = Play.Put(9, 0, 3);
                for (int i = 0; i < 30 && InGame.Player1.Surprises.Count == 0; i++)
                    Harness.Frame(Keys.Right);
                Assert.Equal(new[] { Surprise.Bomb }, InGame.Player1.Surprises);
                Assert.True(bomb.IsErased);
                Assert.Contains("Bomb", Play.TagTexts());
                Harness.Frame();
                Sprite[] icons = Play.Hud<Sprite[]>("p1Powers");
                Assert.True(icons[0].IsVisible);
                Assert.Equal(new Rectangle(0, 0, 32, 32), icons[0].SourceRect);
                Assert.Contains("Pop what's around you", Play.Hud<Sprite>("powerDescriptions").Bitmap.Texts);

                // The bomb pops what is around the player and shakes the screen.
                Harness.Press(Keys.V);
                Assert.Empty(InGame.Player1.Surprises);
                Assert.True(left.IsErased && upLeft.IsErased);
                Assert.False(far.IsErased);
                Assert.NotEqual(0f, InGame.Screen.Shake);

                // The HUD names a bullet as a bullet (the Surprise order follows the icons and texts).
                InGame.Player1.PushItem(Surprise.Bullet);
                Harness.Frame();
                Assert.Equal(new Rectangle(32, 128, 32, 32), icons[0].SourceRect);
                Assert.Contains("Shoot a Bullet", Play.Hud<Sprite>("powerDescriptions").Bitmap.Texts);
            });
        }

        [Fact]
        public void ShotsPopWhatTheyHit()
        {
            Harness.Run(() =>
            {
                // Fireball burns the row ahead; a bullet stops at the first balloon.
                Play.Start(0, 5 * 64 + 32);
                GameBalloon[] row = { Play.Put(7, 0, 1), Play.Put(9, 0, 2) };
                InGame.Player1.PushItem(Surprise.Fireball);
                Harness.Press(Keys.V);
                Assert.Contains(InGame.Party.Ranged, r => r.CharacterName == "Fireball");
                Play.Frames(30);
                Assert.True(row[0].IsErased && row[1].IsErased);
                row = new[] { Play.Put(7, 0, 1), Play.Put(9, 0, 2) };
                InGame.Player1.PushItem(Surprise.Bullet);
                Harness.Press(Keys.V);
                // Its smoke puffs fade in turn, none stronger than a new one.
                Assert.NotEmpty(Play.Particles<Smoke>());
                Assert.All(Play.Particles<Smoke>(), p => Assert.True(p.Opacity <= 144));
                Play.Frames(30);
                Assert.True(row[0].IsErased);
                Assert.False(row[1].IsErased);
                Assert.Empty(InGame.Party.Ranged);

                // Ice pops what is beneath the player.
                GameBalloon[] stack = { Play.Put(12, 0, 1), Play.Put(12, 1, 2) };
                InGame.Player1.Moveto(12 * 64 + 32, Play.Floor - 128);
                InGame.Player1.PushItem(Surprise.Ice);
                Harness.Press(Keys.V);
                Play.Frames(10);
                Assert.True(stack[0].IsErased && stack[1].IsErased);

                // Lightning strikes both ways along the row with a flash.
                InGame.Player1.Moveto(12 * 64 + 32, Play.Floor);
                row = new[] { Play.Put(9, 0, 3), Play.Put(16, 0, 4) };
                Play.Frames(2);
                InGame.Player1.PushItem(Surprise.Lightning);
                Harness.Press(Keys.V);
                Assert.True(InGame.Screen.ColorTone.Red > 0);
                Play.Frames(10);
                Assert.True(row[0].IsErased && row[1].IsErased);

                // An air strike drops a rocket on every column.
                row = new[] { Play.Put(2, 0, 1), Play.Put(18, 1, 2), Play.Put(18, 0, 3) };
                InGame.Player1.PushItem(Surprise.AirStrike);
                Harness.Press(Keys.V);
                Assert.Equal(20, InGame.Party.Ranged.Count(r => r.CharacterName == "AirStrike"));
                Assert.All(Play.Particles<Burst>(), p => Assert.True(p.Opacity <= 160));
                Play.Frames(60);
                Assert.True(row[0].IsErased && row[1].IsErased);
                Assert.Empty(InGame.Party.Ranged);

                // A shot still flying when the map is left goes with it.
                InGame.Player1.PushItem(Surprise.Bullet);
                Harness.Press(Keys.V);
                Assert.NotEmpty(InGame.Party.Ranged);
                Harness.Open(new SceneTitle());
                Assert.Empty(InGame.Party.Ranged);
            });
        }

        [Fact]
        public void TimedPowersChangeThePlayerForTheirTime()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 2 * 64 + 32);
                Play.Put(17, 0, 1);
                Play.Put(18, 0, 3);
                // Speed: the same steps go twice as far.
                Play.Frames(10, Keys.Right);
                int slow = InGame.Player1.X - (2 * 64 + 32);
                InGame.Player1.Moveto(2 * 64 + 32, Play.Floor);
                Play.Frames(5);
                InGame.Player1.PushItem(Surprise.Speed);
                Harness.Press(Keys.V);
                Assert.Equal(30 * 60 - 2, InGame.Player1.SpeedCounter);
                Play.Frames(10, Keys.Right);
                Assert.True(InGame.Player1.X - (2 * 64 + 32) > slow * 3 / 2);

                // Swap: Left walks right.
                InGame.Player1.PushItem(Surprise.Swap);
                Harness.Press(Keys.V);
                int x = InGame.Player1.X;
                Play.Frames(5, Keys.Left);
                Assert.True(InGame.Player1.X > x);

                // Multiplicator: a popped group scores four times.
                InGame.Player1.PushItem(Surprise.Multiplicator);
                Harness.Press(Keys.V);
                Assert.True(InGame.Player1.MultiplicatorCounter > 0);
                for (int col = 12; col < 16; col++)
                    Play.Put(col, 0, 2);
                Harness.Frame();
                Assert.Equal(18 * 4, InGame.Player1.Points);

                // Star: what the player touches pops.
                InGame.Player1.Moveto(9 * 64 + 32, Play.Floor);
                GameBalloon touched = Play.Put(10, 0, 4);
                InGame.Player1.PushItem(Surprise.Star);
                Harness.Press(Keys.V);
                Assert.True(InGame.Player1.StarCounter > 0);
                Play.Frames(20, Keys.Left); // still swapped
                Assert.True(touched.IsErased);

                // Pause: the balloons stop while the timer runs.
                GameBalloon falling = Play.Put(3, 4, 1);
                InGame.Player1.PushItem(Surprise.Pause);
                Harness.Press(Keys.V);
                Assert.True(InGame.System.IsTimerWorking);
                Play.Frames(8);
                int y = falling.RealY;
                Play.Frames(20);
                Assert.Equal(y, falling.RealY);
                Assert.Equal(30 * 60 - 29, InGame.Temp.Timer);
            });
        }

        [Fact]
        public void AColourSurpriseMakesABalloonAheadUnlessTheSpotIsTaken()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 5 * 64 + 32);
                Play.Put(15, 0, 1);
                Play.Put(17, 0, 3);
                InGame.Player1.PushItem(Surprise.Yellow);
                Harness.Press(Keys.V);
                Assert.Empty(InGame.Player1.Surprises);
                Assert.Contains(InGame.Map.Balloons, b => b.X == 6 * 64 + 32 && b.color == 4 && b.LastPlayerPush == 1);

                // The spot ahead is taken: a buzzer, and the surprise stays.
                InGame.Player1.PushItem(Surprise.Red);
                Harness.Press(Keys.V);
                Assert.Equal(new[] { Surprise.Red }, InGame.Player1.Surprises);
                Assert.DoesNotContain(InGame.Map.Balloons, b => b.color == 1 && !b.IsErased && b.X != 15 * 64 + 32);
            });
        }

        [Fact]
        public void BadSurprisesActWhenTouchedAndStonesStun()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 5 * 64 + 32);
                InGame.Player1.Points = 30;
                Play.Put(6, 0, Surprise.Swap);
                Play.Put(15, 0, 1);
                Play.Put(17, 0, 3);
                Play.Frames(20, Keys.Right);
                Assert.Empty(InGame.Player1.Surprises);
                Assert.True(InGame.Player1.SwapCounter > 0);

                // A stone falling on the player stuns him and gives 20 of his points away.
                GameBalloon stone = Play.Put(InGame.Player1.X / 64, 5, Surprise.Stone);
                Play.Frames(60);
                Assert.True(stone.IsErased);
                Assert.True(InGame.Player1.DizzyCounter > 0);
                Assert.Equal(10, InGame.Player1.Points);
                Assert.Contains("-20", Play.TagTexts());

                // Dizzy: the keys do nothing meanwhile.
                int x = InGame.Player1.X;
                Play.Frames(10, Keys.Left);
                Assert.Equal(x, InGame.Player1.X);

                // A mummy can't be picked up; it pops when it reaches the floor.
                GameBalloon mummy = Play.Put(InGame.Player1.X / 64 + 1, 1, Surprise.Mummy);
                Play.Frames(70);
                Assert.True(mummy.IsErased);
                Assert.Empty(InGame.Player1.Surprises);
            });
        }

        [Fact]
        public void SurprisesDroppedFollowTheAwardsUnlocked()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 96);
                MethodInfo pick = typeof(GameMap).GetMethod("GetRandomPower", BindingFlags.NonPublic | BindingFlags.Instance);
                System.Random random = InGame.Rnd;
                try
                {
                    // The last of the surprises on offer is taken, and never a bad one.
                    InGame.Rnd = new LastPick();
                    Assert.Equal(Surprise.Ice, pick.Invoke(InGame.Map, null));
                    InGame.System.Awards[(int)Award.Speed] = true;
                    Assert.Equal(Surprise.Speed, pick.Invoke(InGame.Map, null));
                    InGame.System.Awards[(int)Award.Fifty_Points] = true;
                    Assert.Equal(Surprise.Fifty, pick.Invoke(InGame.Map, null));

                    // A stone drops into the next free column, round past the right border.
                    InGame.Map.Balloons.Add(new GameBalloon(19, 0, 1));
                    typeof(GameMap).GetMethod("DropStone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(InGame.Map, null);
                    Assert.Equal(Surprise.Stone, InGame.Map.Balloons.Last().SpecialItem);
                    Assert.Equal(32, InGame.Map.Balloons.Last().X);
                }
                finally
                {
                    InGame.Rnd = random;
                }
            });
        }

        private class LastPick : System.Random
        {
            public override int Next(int minValue, int maxValue)
            {
                return maxValue - 1;
            }
        }

        [Fact]
        public void AFullColumnEndsTheGameAndAnyKeySavesTheTopScore()
        {
            Harness.Run(() =>
            {
                Play.Start(0, 96);
                InGame.System.TopScores[0] = new Score("Ann", 900, 9, "09:00");
                InGame.System.TopScores[1] = new Score("Bob", 100, 1, "01:00");
                InGame.Player1.Points = 500;
                // A column nine high raises the warning; eleven end the game.
                for (int row = 0; row < 11; row++)
                {
                    Play.Put(10, row, row % 2 + 1);
                    if (row == 8)
                    {
                        Harness.Frame();
                        Assert.True(InGame.Hud.IsWarning);
                    }
                }
                Play.Frames(2);
                Assert.True(InGame.Temp.IsGameover);
                Sprite picture = Play.Hud<Sprite>("gameoverSprite");
                Assert.True(picture.IsVisible);
                Assert.True(picture.Angle > 0 && picture.Angle < 360);

                // Keys do nothing until the picture has turned in.
                Harness.Press(Keys.Space);
                Assert.Equal("SceneMap", Main.Scene.GetType().Name);
                Play.Frames(90);
                Assert.Equal(360, picture.Angle);
                Harness.Press(Keys.Space);
                Harness.Frame();
                Assert.IsType<SceneTitle>(Main.Scene);
                Assert.Equal(new[] { "Ann", "Hop", "Bob" }, InGame.System.TopScores.Take(3).Select(t => t.Name));
                Assert.Equal(500, InGame.System.TopScores[1].Points);
                Assert.Contains("<Name>Hop</Name>", File.ReadAllText(Harness.SaveFile));

                // High-Scores shows the new row.
                Harness.Open(new SceneBestScores());
                WindowBase scores = (WindowBase)typeof(SceneBestScores).GetField("windowScores", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main.Scene);
                Assert.Contains("Hop", scores.Contents.Texts);
                Assert.Contains("500", scores.Contents.Texts);
            });
        }
    }
}
