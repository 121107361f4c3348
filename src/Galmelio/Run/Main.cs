/*
 * The XNA game that runs the scenes. Each frame it reads the keyboard and pads, switches the scene
 * when Main.Scene was changed (the old one is disposed, the new one loads its content), updates the
 * scene and the components, and draws every sprite through Graphics. Setting Main.Scene to null
 * ends the program.
 */
using System;
using System.IO;
using Galmelio.Edit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galmelio.Run
{
    public class Main : Game
    {
        public static Game GameRef;
        public static SceneBase StartScene;
        public static SceneBase Scene;
        private static SceneBase current;
        private static bool started;
        private GraphicsDeviceManager manager;

        public Main()
        {
            GameRef = this;
            current = null;
            started = false;
            manager = new GraphicsDeviceManager(this);
            manager.PreferredBackBufferWidth = GalmelioEdit.GameWindowWidth;
            manager.PreferredBackBufferHeight = GalmelioEdit.GameWindowHeight;
            manager.IsFullScreen = GalmelioEdit.IsFullScreen;
            Content.RootDirectory = Path.Combine(AppContext.BaseDirectory, "Content");
            Cache.content = Content;
            IsFixedTimeStep = true;
            TargetElapsedTime = TimeSpan.FromSeconds(1 / 60.0);
        }

        protected override void LoadContent()
        {
            Graphics.Setup(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            Input.Update(Keyboard.GetState());
            Frame(gameTime);
        }

        /// <summary>
        /// One frame after the input was read: scene switch, scene, components.
        /// </summary>
        public void Frame(GameTime gameTime)
        {
            Audio.Update();
            if (!started)
            {
                started = true;
                Scene = StartScene;
            }
            if (Scene != current)
            {
                if (current != null)
                    current.Dispose();
                current = Scene;
                if (current == null)
                {
                    Exit();
                    return;
                }
                current.LoadSceneContent();
            }
            current.Update();
            base.Update(gameTime);
            Graphics.FrameCount++;
        }

        protected override void Draw(GameTime gameTime)
        {
            Graphics.Draw();
            base.Draw(gameTime);
        }
    }

    /// <summary>
    /// A screen of the game: Main loads it when it becomes Main.Scene, updates it each frame and
    /// disposes it when another takes its place.
    /// </summary>
    public abstract class SceneBase
    {
        public abstract void LoadSceneContent();
        public abstract void Dispose();
        public abstract void Update();
    }
}
