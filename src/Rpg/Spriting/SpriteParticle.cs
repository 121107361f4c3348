/*
 * A particle effect on a character (Ev): maxParticles sprites of one picture. Setup makes them at
 * the character's screen point moved by xOffset/yOffset. The base Update lets each particle drift
 * (sideways by up to xGravity when isLeftRight, up by yGravity), fade by fadingOpacity when
 * isFading, and start again from the character, spread over spreadingOverX pixels, at
 * originalOpacity once it has faded out. Subclasses set the fields before Setup; some replace
 * Update.
 */
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Spriting
{
    public class SpriteParticle
    {
        public GameCharacter Ev;

        protected Sprite[] particles;
        protected int[] opacity;
        protected int maxParticles;
        protected bool isFading;
        protected bool isLeftRight;
        protected bool isRandomHue;
        protected int blendValue;
        protected int originalOpacity;
        protected int fadingOpacity;
        protected int xOffset;
        protected int yOffset;
        protected int spreadingOverX;
        protected int hue;
        protected float xGravity;
        protected float yGravity;
        protected string particleFolder;
        protected string particleName;
        protected int startingX;
        protected int startingY;
        protected int screenX;
        protected int screenY;

        private float[] x;
        private float[] y;

        protected void Setup(GameCharacter ev, Viewport viewport, string folder, string file)
        {
            Ev = ev;
            particleFolder = folder;
            particleName = file;
            particles = new Sprite[maxParticles];
            opacity = new int[maxParticles];
            x = new float[maxParticles];
            y = new float[maxParticles];

            screenX = Ev.ScreenX;
            screenY = Ev.ScreenY;
            startingX = screenX + xOffset;
            startingY = screenY + yOffset;
            for (int c = 0; c < maxParticles; c++)
            {
                particles[c] = new Sprite(viewport);
                particles[c].Bitmap = Cache.LoadBitmap(folder, file, hue);
                particles[c].Center();
                particles[c].BlendType = blendValue;
                particles[c].X = startingX;
                particles[c].Y = startingY;
                particles[c].Z = Ev.ScreenZ();
                x[c] = startingX;
                y[c] = startingY;
                // Spread over one lifetime, so the particles do not all start again together.
                opacity[c] = originalOpacity * c / maxParticles;
                particles[c].Opacity = (byte)opacity[c];
            }
        }

        public virtual void Update()
        {
            screenX = Ev.ScreenX;
            screenY = Ev.ScreenY;
            for (int c = 0; c < maxParticles; c++)
            {
                if (opacity[c] <= 0)
                {
                    opacity[c] = originalOpacity;
                    x[c] = screenX + xOffset + (spreadingOverX > 0 ? InGame.Rnd.Next(spreadingOverX) - spreadingOverX / 2 : 0);
                    y[c] = screenY + yOffset;
                }
                else
                {
                    if (isLeftRight)
                        x[c] += (float)(InGame.Rnd.NextDouble() * 2 - 1) * xGravity;
                    y[c] -= yGravity;
                    if (isFading)
                        opacity[c] -= fadingOpacity;
                }
                particles[c].X = (int)x[c];
                particles[c].Y = (int)y[c];
                particles[c].Z = Ev.ScreenZ();
                particles[c].Opacity = (byte)System.Math.Max(0, System.Math.Min(255, opacity[c]));
            }
        }

        public void Dispose()
        {
            foreach (Sprite particle in particles)
                particle.Dispose();
        }
    }
}
