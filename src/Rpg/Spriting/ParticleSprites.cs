/*
 * Particle effects that follow a map character. Each class is a SpriteParticle whose constructor
 * fills in the base's settings (particle count, fade step, starting opacity, offsets, blend,
 * gravity) and then calls Setup with a picture folder and file name. Aura builds its particles
 * from the character's own sheet and keeps them just behind it. Smoke and Burst override Update
 * with their own staggered cycle, in which each particle fades, rises and is placed back at the
 * character. Flame, Teleport, Spirit, Soot and EventBase change only the settings and the picture,
 * and leave each frame's work to SpriteParticle's Update.
 */
using Microsoft.Xna.Framework;
using Galmelio.Play.Rpg.Game;

namespace Galmelio.Play.Rpg.Spriting
{
    public class Aura : SpriteParticle
    {
        #region Public Constructors

        /// <summary>
        /// The picture is the character's own sheet from Graphics/Characters, so the aura is made
        /// of copies of the character. The settings are assigned before base.Setup, so they are
        /// already in place when it runs.
        /// </summary>
        public Aura(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 10;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            blendValue = 1;
            originalOpacity = 250;
            fadingOpacity = 30;
            xOffset = 0;
            spreadingOverX = 0;
            yOffset = 0;
            hue = 0;
            xGravity = 0.625f;
            yGravity = 1.0f;
            
            base.Setup(fromEvent, fromViewport, "Graphics/Characters/", fromEvent.CharacterName);
        }
        #endregion

        #region Protected Methods

        protected void Setup(GameEvent fromEvent, Galmelio.Run.Viewport fromViewport, string folder, string filename)
        {
            particleFolder = folder;
            Ev = fromEvent;
            particles = new Galmelio.Run.Sprite[maxParticles];
            opacity = new int[maxParticles];

            startingX = Ev.ScreenX + xOffset;
            startingY = Ev.ScreenY + yOffset;
            screenX = Ev.ScreenX;
            screenY = Ev.ScreenY;
            for (int c = 0; c < maxParticles; c++)
            {
                particles[c] = new Galmelio.Run.Sprite(fromViewport);
                particles[c].Bitmap = Galmelio.Run.Cache.LoadBitmap(folder, filename, hue);
                int width = particles[c].Bitmap.Width / 4;
                int height = particles[c].Bitmap.Height / 4;
                particles[c].Oy = particles[c].Bitmap.Height == particles[c].Bitmap.Width ? 2 * height / 3 : height;
                particles[c].Ox = width / 2;
                particles[c].SourceRect = new Rectangle(Ev.Pattern * width, (Ev.Dir - 2) / 2 * height, width, height);

                particles[c].BlendType = blendValue;

                particles[c].Y = startingY;
                particles[c].X = startingX;

                particles[c].Z = Ev.ScreenZ() - 1;

                opacity[c] = Ev.Opacity;
            }
        }
        #endregion

        #region Public Methods

        public override void Update()
        {
            // Each frame, the aura's opacity follows the character's current Opacity instead of
            // the fixed 250 set in the constructor.
            originalOpacity = Ev.Opacity;

            for (int c = 0; c < maxParticles; c++)
            {
                // Every frame, each copy's cell is recomputed from the character's Pattern and
                // Dir, so the aura follows its walk cycle and its turns. The row (Dir - 2) / 2
                // gives 0, 1, 2 and 3 for Dir 2, 4, 6 and 8.
                int width = particles[c].Bitmap.Width / 4;
                int height = particles[c].Bitmap.Height / 4;
                // A square sheet anchors each copy two thirds of the way down its cell, and any
                // other sheet anchors it at the cell's bottom. For example, 128x128 gives 32x32
                // cells and Oy 21, while 96x128 gives 24x32 cells and Oy 32.
                particles[c].Oy = particles[c].Bitmap.Height == particles[c].Bitmap.Width ? 2 * height / 3 : height;
                particles[c].Ox = width / 2;
                particles[c].SourceRect = new Rectangle(Ev.Pattern * width, (Ev.Dir - 2) / 2 * height, width, height);

                particles[c].BlendType = blendValue;
            }

            base.Update();
            for (int c = 0; c < maxParticles; c++)
            {
                // Z is set after base.Update, so that update has no say in the final value. It is
                // one below the ScreenZ that SpriteCharacter gives the character itself, so the
                // copies sit behind it.
                particles[c].Z = Ev.ScreenZ() - 1;
            }
        }
        #endregion
    }

    public class Flame : SpriteParticle
    {
        #region Public Constructors

        public Flame(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 20;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            blendValue = 1;
            originalOpacity = 250;
            fadingOpacity = 30;
            xOffset = -5;
            spreadingOverX = 0;
            yOffset = -13;
            hue = 0;
            xGravity = 1;
            yGravity = 0.2f;
            
            Setup(fromEvent, fromViewport, "Particles/", "Flame");
        }
        #endregion
    }

    public class Smoke : SpriteParticle
    {
        #region Public Constructors

        public Smoke(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 12;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            blendValue = 1;
            originalOpacity = 144;
            fadingOpacity = 12;
            xOffset = 0;
            spreadingOverX = 0;
            yOffset = -32;
            hue = 0;
            xGravity = 1;
            yGravity = 1f;
            
            Setup(fromEvent, fromViewport, "Particles/", "smoke");
            // This runs after Setup, which must leave opacity and particles with maxParticles
            // entries for this loop and for Update. The starting opacities are staggered as 12,
            // 24, up to 144, so particle c first reaches 0 on frame c + 1.
            for (int c = 0; c < maxParticles; c++)
            {
                opacity[c] = (c + 1) * fadingOpacity;
            }
        }
        #endregion

        #region Public Methods

        public override void Update()
        {
            for (int c = 0; c < maxParticles; c++)
            {
                // Each frame takes fadingOpacity off every particle. With 12 particles, a start of
                // 144 and a step of 12, one particle runs out every frame and each one lasts 12
                // frames.
                opacity[c] -= fadingOpacity;

                // Z follows the particle's own Y, so a particle lower on the screen draws over a
                // higher one.
                particles[c].Z = particles[c].Y;
                particles[c].Opacity = (byte)opacity[c];
                // Particles rise one pixel on every second frame, taken from the global frame
                // count.
                if (Galmelio.Run.Graphics.FrameCount % 2 == 0)
                {
                    particles[c].Y--;
                }
                // The reset looks only for exactly 0. This works only while originalOpacity and
                // the staggered starts are multiples of fadingOpacity: 144 is 12 times 12 here.
                // Any other value would step past 0 and never reset.
                if (opacity[c] == 0)
                {
                    opacity[c] = originalOpacity;
                    particles[c].X = Ev.RealX + xOffset;
                    // A respawned particle goes back to the character's RealX/RealY plus the
                    // offsets. Rnd.Next(0, 3) - 1 adds -1, 0 or +1 to Y, so the column wobbles.
                    particles[c].Y = Ev.RealY + yOffset + (isLeftRight ? (InGame.Rnd.Next(0, 3)) - 1 : 0);
                }
            }
        }
        #endregion
    }

    public class Burst : SpriteParticle
    {
        #region Public Constructors

        public Burst(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 4;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            blendValue = 1;
            originalOpacity = 160;
            fadingOpacity = 20;
            xOffset = 0;
            spreadingOverX = 0;
            yOffset = 0;
            hue = 0;
            xGravity = 1;
            yGravity = 1f;
            
            Setup(fromEvent, fromViewport, "Particles/", "explosion");
            // Four particles start at 20, 40, 60 and 80, then reset to 160. They first run out on
            // frames 1 to 4, and after that each one runs out every 8 frames (160 / 20).
            for (int c = 0; c < maxParticles; c++)
            {
                opacity[c] = (c + 1) * fadingOpacity;
            }
        }
        #endregion

        #region Public Methods

        public override void Update()
        {
            for (int c = 0; c < maxParticles; c++)
            {
                opacity[c] -= fadingOpacity;

                particles[c].Z = particles[c].Y;
                particles[c].Opacity = (byte)opacity[c];
                if (Galmelio.Run.Graphics.FrameCount % 2 == 0)
                {
                    particles[c].Y--;
                }


                if (opacity[c] == 0)
                {
                    opacity[c] = originalOpacity;
                    // Unlike Smoke, Burst puts the random -1, 0 or +1 on X and places the particle
                    // at exactly the character's Y plus yOffset.
                    particles[c].X = Ev.RealX + xOffset + (isLeftRight ? (InGame.Rnd.Next(0, 3)) - 1 : 0);
                    particles[c].Y = Ev.RealY + yOffset;
                }

            }
        }
        #endregion
    }

    public class Teleport : SpriteParticle
    {
        #region Public Constructors

        public Teleport(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 20;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            // The blend type is taken from the character, so the effect matches how the character
            // itself is drawn.
            blendValue = fromEvent.BlendType;
            originalOpacity = 250;
            fadingOpacity = 20;
            xOffset = 0;
            // The character's collision width is passed as spreadingOverX, so a wider character
            // gets a wider setting.
            spreadingOverX = fromEvent.CollisionWidth;
            yOffset = -13;
            hue = 0;
            xGravity = 1f;
            yGravity = 0.5f;
            
            Setup(fromEvent, fromViewport, "Particles/", "teleport");
        }
        #endregion
    }

    public class Spirit : SpriteParticle
    {
        #region Public Constructors

        public Spirit(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 12;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            blendValue = fromEvent.BlendType;
            originalOpacity = 250;
            fadingOpacity = 30;
            xOffset = -5;
            spreadingOverX = 0;
            yOffset = -13;
            hue = 0;
            xGravity = 1;
            yGravity = 0.2f;
            
            Setup(fromEvent, fromViewport, "Particles/", "Particle");
        }
        #endregion
    }

    public class EventBase : SpriteParticle
    {
        #region Public Constructors

        public EventBase(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 20;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            blendValue = fromEvent.BlendType;
            originalOpacity = 250;
            fadingOpacity = 20;
            xOffset = 0;
            spreadingOverX = fromEvent.CollisionWidth;
            yOffset = -13;
            hue = 0;
            xGravity = 1f;
            yGravity = 0.5f;
            
            // The picture is looked up in Particles/ under the character's own CharacterName, not
            // under a fixed effect name.
            base.Setup(fromEvent, fromViewport, "Particles/", fromEvent.CharacterName);
        }
        #endregion

        #region Protected Methods

        protected void Setup(GameEvent fromEvent, Galmelio.Run.Viewport fromViewport, string folder, string filename)
        {
            Ev = fromEvent;
            particleName = filename;
            particles = new Galmelio.Run.Sprite[maxParticles];
            opacity = new int[maxParticles];

            startingX = Ev.ScreenX + xOffset;
            startingY = Ev.ScreenY + yOffset;
            screenX = Ev.ScreenX;
            screenY = Ev.ScreenY;
            for (int c = 0; c < maxParticles; c++)
            {
                particles[c] = new Galmelio.Run.Sprite(fromViewport);
                particles[c].Bitmap = Galmelio.Run.Cache.LoadBitmap(folder, particleName, hue);
                particles[c].BlendType = blendValue;
                particles[c].Y = startingY;
                particles[c].X = startingX;

                particles[c].Z = Ev.ScreenZ();
                opacity[c] = 250;
            }
        }
        #endregion
    }

    public class Soot : SpriteParticle
    {
        #region Public Constructors

        public Soot(GameCharacter fromEvent, Galmelio.Run.Viewport fromViewport)
        {
            maxParticles = 20;
            isFading = true;
            isLeftRight = true;
            isRandomHue = false;
            // Soot is the only effect here with a fixed blend type of 0, where Aura, Flame, Smoke
            // and Burst set 1.
            blendValue = 0;
            originalOpacity = 250;
            fadingOpacity = 20;
            xOffset = -5;
            spreadingOverX = 0;
            yOffset = -8;
            hue = 0;
            xGravity = 1;
            yGravity = 0.2f;
            
            Setup(fromEvent, fromViewport, "Particles/", "Earth");
        }
        #endregion
    }
}
