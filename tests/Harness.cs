/*
 * Runs the real game for the whole test run on one thread of its own (the window and its GL context
 * belong to that thread) and steps it frame by frame: a test hands Input its own keyboard state the
 * way the program hands it the real one. Saves go to a folder of the run's own.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Galmelio.Edit;
using Galmelio.Run;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galmelio.Tests
{
    public static class Harness
    {
        public static readonly string SaveHome = Path.Combine(Path.GetTempPath(), "galmelio-tests-" + Environment.ProcessId);
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static Main game;
        private static Thread thread;

        /// <summary>
        /// Runs a test body on the game's thread, after the game has started.
        /// </summary>
        public static void Run(Action test)
        {
            lock (work)
            {
                if (thread == null)
                {
                    thread = new Thread(Loop) { IsBackground = true };
                    thread.Start();
                }
            }
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { test(); }
                    catch (Exception e) { error = e; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static void Loop()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveHome);
            // As Program.Main sets them.
            GalmelioEdit.GameWindowWidth = 1280;
            GalmelioEdit.GameWindowHeight = 720;
            GalmelioEdit.DefaultFont = "Font";
            GalmelioEdit.DefaultFontSize = 24;
            game = new Main();
            Main.StartScene = new Galmelio.Play.Rpg.Scene.SceneStart();
            game.RunOneFrame();
            foreach (Action action in work.GetConsumingEnumerable())
                action();
        }

        /// <summary>
        /// One frame with these keys held.
        /// </summary>
        public static void Frame(params Keys[] keys)
        {
            // These frames run far faster than the sounds play, and only MonoGame's own loop hands
            // back the sounds that ended: let go of the sound effects still playing (a player's
            // next key comes after they ended), or MonoGame's 256 playing sounds run out.
            Audio.SoundEffectStop();
            FrameworkDispatcher.Update();
            Input.Update(new KeyboardState(keys));
            game.Frame(new GameTime());
        }

        /// <summary>
        /// A key pressed for one frame and let go the next.
        /// </summary>
        public static void Press(Keys key)
        {
            Frame(key);
            Frame();
        }

        /// <summary>
        /// Makes scene the current one, as Main does when a scene sets Main.Scene.
        /// </summary>
        public static void Open(SceneBase scene)
        {
            Main.Scene = scene;
            Frame();
        }

        public static string SaveFile
        {
            get { return Path.Combine(SaveHome, "Galmelio", "SavedGame.xml"); }
        }
    }
}
