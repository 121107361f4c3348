// GameScreen: the map's screen effects. The spriteset puts ColorTone on the map's viewport (a flash
// lightens it and fades back) and Shake into the viewport's Ox. The weather stays off.
using Galmelio.Run;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Game
{
    public class GameScreen
    {
        public Tone ColorTone = new Tone(0, 0, 0, 0);
        // Horizontal offset of the map in pixels
        public float Shake;
        public int WeatherType;
        public int WeatherMax;

        private Color flashColor;
        private float flashAlpha;
        private int flashDuration;
        private int shakePower, shakeSpeed, shakeDuration;
        private int shakeDirection = 1;

        public void StartFlash(Color color, int duration)
        {
            flashColor = color;
            flashAlpha = color.A;
            flashDuration = duration;
        }

        // power and speed from 1 to 9; the map swings up to power * 2 pixels each way
        public void StartShake(int power, int speed, int duration)
        {
            shakePower = power;
            shakeSpeed = speed;
            shakeDuration = duration;
        }

        public void Update()
        {
            if (flashDuration >= 1)
            {
                int d = flashDuration;
                flashAlpha = flashAlpha * (d - 1) / d;
                flashDuration--;
                ColorTone.Red = (int)(flashColor.R * flashAlpha / 255);
                ColorTone.Green = (int)(flashColor.G * flashAlpha / 255);
                ColorTone.Blue = (int)(flashColor.B * flashAlpha / 255);
            }

            if (shakeDuration >= 1 || Shake != 0)
            {
                float delta = (shakePower * shakeSpeed * shakeDirection) / 10.0f;
                if (shakeDuration <= 1 && Shake * (Shake + delta) < 0)
                    Shake = 0;
                else
                    Shake += delta;
                if (Shake > shakePower * 2)
                    shakeDirection = -1;
                if (Shake < -shakePower * 2)
                    shakeDirection = 1;
                if (shakeDuration >= 1)
                    shakeDuration--;
            }
        }
    }
}
