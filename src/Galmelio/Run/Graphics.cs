/*
 * The screen: two viewports (Background under Foreground) whose sprites are drawn by Z into one
 * frame, which is then drawn scaled by GalmelioEdit.SafeArea about the screen centre. Freeze keeps
 * the current frame on screen; Transition fades from it to the new scene over a number of frames.
 */
using System;
using System.Collections.Generic;
using Galmelio.Edit;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Galmelio.Run
{
    public static class Graphics
    {
        public static Viewport Background = new Viewport();
        public static Viewport Foreground = new Viewport();
        public static int FrameCount;
        public static Texture2D SplashTexture;
        public static GraphicsDevice Device;

        internal static List<Sprite> Sprites = new List<Sprite>();
        private static SpriteBatch batch;
        internal static Texture2D Pixel;
        private static RenderTarget2D frame;
        private static RenderTarget2D frozen;
        private static bool isFrozen;
        private static int transitionLength;
        private static int transitionLeft;
        private static readonly BlendState Subtract = new BlendState
        {
            ColorBlendFunction = BlendFunction.ReverseSubtract,
            AlphaBlendFunction = BlendFunction.ReverseSubtract,
            ColorSourceBlend = Blend.SourceAlpha,
            AlphaSourceBlend = Blend.SourceAlpha,
            ColorDestinationBlend = Blend.One,
            AlphaDestinationBlend = Blend.One
        };

        public static bool IsTransitioning { get { return transitionLeft > 0; } }

        internal static void Setup(GraphicsDevice device)
        {
            Device = device;
            batch = new SpriteBatch(device);
            Pixel = new Texture2D(device, 1, 1);
            Pixel.SetData(new[] { Color.White });
            frame = NewFrame();
        }

        private static RenderTarget2D NewFrame()
        {
            return new RenderTarget2D(Device, GalmelioEdit.GameWindowWidth, GalmelioEdit.GameWindowHeight, false,
                SurfaceFormat.Color, DepthFormat.None, 0, RenderTargetUsage.PreserveContents);
        }

        /// <summary>
        /// Keeps the frame now on screen until the next Transition.
        /// </summary>
        public static void Freeze()
        {
            if (isFrozen)
                return;
            isFrozen = true;
            if (frozen != null)
                frozen.Dispose();
            frozen = frame;
            frame = NewFrame();
        }

        public static void Transition()
        {
            Transition(20);
        }

        public static void Transition(int duration)
        {
            // Without a frozen frame the new scene fades in from black.
            isFrozen = false;
            transitionLength = duration;
            transitionLeft = transitionLength;
        }

        /// <summary>
        /// The name picks a transition picture; every transition here is a plain fade.
        /// </summary>
        public static void Transition(int duration, string name)
        {
            Transition(duration);
        }

        internal static void Draw()
        {
            // Texts and blits are drawn into their bitmaps before the frame is drawn.
            Sprites.Sort(Sprite.Compare);
            foreach (Sprite sprite in Sprites)
                if (sprite.IsShown)
                    sprite.Bitmap.Prepare(batch);

            if (!isFrozen)
            {
                Device.SetRenderTarget(frame);
                Device.Clear(Color.Black);
                DrawViewport(Background);
                DrawViewport(Foreground);
                if (transitionLeft > 0)
                {
                    batch.Begin();
                    if (frozen != null)
                        batch.Draw(frozen, Vector2.Zero, Color.White * ((float)transitionLeft / transitionLength));
                    else
                        batch.Draw(Pixel, frame.Bounds, Color.Black * ((float)transitionLeft / transitionLength));
                    batch.End();
                    transitionLeft--;
                }
            }

            Device.SetRenderTarget(null);
            Device.Clear(Color.Black);
            int width = (int)(GalmelioEdit.GameWindowWidth * GalmelioEdit.SafeArea);
            int height = (int)(GalmelioEdit.GameWindowHeight * GalmelioEdit.SafeArea);
            Rectangle screen = new Rectangle((Device.PresentationParameters.BackBufferWidth - width) / 2,
                (Device.PresentationParameters.BackBufferHeight - height) / 2, width, height);
            batch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp, null, null);
            batch.Draw(isFrozen ? frozen : frame, screen, Color.White);
            batch.End();
        }

        private static void DrawViewport(Viewport viewport)
        {
            BlendState blend = null;
            foreach (Sprite sprite in Sprites)
            {
                if ((sprite.Viewport ?? Foreground) != viewport || !sprite.IsShown)
                    continue;
                BlendState wanted = sprite.BlendType == 1 ? BlendState.Additive : sprite.BlendType == 2 ? Subtract : BlendState.AlphaBlend;
                if (wanted != blend)
                {
                    if (blend != null)
                        batch.End();
                    blend = wanted;
                    batch.Begin(SpriteSortMode.Deferred, blend, SamplerState.LinearClamp, null, null);
                }
                sprite.DrawTo(batch, viewport);
            }
            if (blend != null)
                batch.End();

            // A tone adds (or, below zero, takes away) its colour over the whole viewport.
            Tone tone = viewport.Tone;
            if (tone == null)
                return;
            Rectangle all = new Rectangle(0, 0, GalmelioEdit.GameWindowWidth, GalmelioEdit.GameWindowHeight);
            Color add = new Color(Math.Max(0, tone.Red), Math.Max(0, tone.Green), Math.Max(0, tone.Blue));
            Color take = new Color(Math.Max(0, -tone.Red), Math.Max(0, -tone.Green), Math.Max(0, -tone.Blue));
            if (add != Color.Black)
            {
                batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
                batch.Draw(Pixel, all, add);
                batch.End();
            }
            if (take != Color.Black)
            {
                batch.Begin(SpriteSortMode.Deferred, Subtract);
                batch.Draw(Pixel, all, take);
                batch.End();
            }
        }
    }

    /// <summary>
    /// A layer of the screen; Ox shifts what is in it (the map's shake moves Ox).
    /// </summary>
    public class Viewport
    {
        public int Ox;
        public Tone Tone;
    }

    /// <summary>
    /// A colour tone: red, green and blue from -255 to 255 added to what is drawn, and gray.
    /// </summary>
    public class Tone
    {
        public int Red;
        public int Green;
        public int Blue;
        public int Gray;

        public Tone(int red, int green, int blue, int gray)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Gray = gray;
        }

        public static Tone Empty { get { return new Tone(0, 0, 0, 0); } }

        public Tone Clone { get { return new Tone(Red, Green, Blue, Gray); } }
    }
}
