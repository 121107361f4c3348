/*
 * Issue 5: the one-player game, reached from the title as a player reaches it, and the rules under it.
 */
using System;
using System.Linq;
using System.Reflection;
using Galmelio.Play.Custom;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Scene;
using Galmelio.Run;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Abstractions;

namespace Galmelio.Tests
{
    public class GameTests
    {
        private readonly ITestOutputHelper output;
        public GameTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Probe()
        {
            Harness.Run(() =>
            {
                InGame.System.IsTutorialOn = true;
                Harness.Open(new SceneTitle());
                Harness.Press(Keys.Down);
                Harness.Press(Keys.Enter);
                Harness.Press(Keys.Enter);
                Harness.Frame();
                output.WriteLine(Main.Scene.GetType().Name + " transitioning " + Graphics.IsTransitioning + " msg " + InGame.Temp.IsMessageWindowShowing + " " + InGame.Temp.MessageText);
                output.WriteLine("balloons " + InGame.Map.Balloons.Count + " erased " + InGame.Map.Balloons.Count(b => b.IsErased));
                MethodInfo draw = typeof(Microsoft.Xna.Framework.Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);
                int n = 0;
                while (Graphics.IsTransitioning) { draw.Invoke(Main.GameRef, new object[] { new Microsoft.Xna.Framework.GameTime() }); n++; }
                output.WriteLine("draws " + n);
                for (int i = 0; i < 5; i++) Harness.Frame();
                output.WriteLine("msg " + InGame.Temp.IsMessageWindowShowing);
                Harness.Press(Keys.Enter);
                for (int i = 0; i < 10; i++) Harness.Frame();
                output.WriteLine("msg " + InGame.Temp.IsMessageWindowShowing + " points " + InGame.Player1.Points + " tags " + string.Join(",", InGame.Tags.TagList.Select(t => t.Text)));
                for (int i = 0; i < 120; i++) Harness.Frame();
                output.WriteLine("balloons " + InGame.Map.Balloons.Count + " ys " + string.Join(",", InGame.Map.Balloons.Select(b => b.X + "/" + b.Y + "/" + b.RealY)));
                output.WriteLine("player " + InGame.Player1.X + "," + InGame.Player1.Y + " until " + InGame.Map.UntilNextLevel);
            });
        }
    }
}
