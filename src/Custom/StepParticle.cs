/*
 * Draws a looping trail of fading, rising particles at each player's position. The constructor
 * loads four particle bitmaps and sets up eight sprites per player. Update runs once per frame to
 * fade, lift and respawn them, and Dispose releases the sprites. Second-player sprites and state
 * exist only when the game mode is not Single, and every second-player step checks that same
 * condition. A particle's bitmap is chosen only when it respawns, based on the player's active
 * counters.
 */
using System;
using Microsoft.Xna.Framework;
using Galmelio.Run;
using Galmelio.Play.Rpg.Game;

namespace Galmelio.Play.Custom
{
	public class StepParticle
	{
		/// <summary>
		/// Opacity a particle restarts at. With a random drop of 0 to 9 per frame, a fade lasts at
		/// least 18 frames (160 / 9, rounded up).
		/// </summary>
		const int OPACITY = 160;
		const int NB = 8;
		/// <summary>
		/// Pixels a particle moves up each frame; it is subtracted from Y.
		/// </summary>
		const float YGRAVITY = 0.4f;
		const int XOFFSET = 0;
		const int YOFFSET = -8;

		/// <summary>
		/// Parallel per-slot arrays: index i of the sprite, opacity, x and y arrays all describe
		/// the same particle.
		/// </summary>
		Sprite[] particles1 = new Sprite[NB];
		Sprite[] particles2 = new Sprite[NB];
		Bitmap[] particleBitmap = new Bitmap[4];

		byte[] opacity1 = new byte[NB];
		byte[] opacity2 = new byte[NB];
		int[] x1 = new int[NB];
		float[] y1 = new float[NB];

		int[] x2 = new int[NB];
		float[] y2 = new float[NB];

		public StepParticle()
		{
			particleBitmap[0] = Cache.LoadBitmap("Particles/", "smoke");
			particleBitmap[1] = Cache.LoadBitmap("Particles/", "star");
			particleBitmap[2] = Cache.LoadBitmap("Particles/", "teleport");
            particleBitmap[3] = Cache.LoadBitmap("Particles/", "portal");

			for (int i = 0; i < NB; i++)
			{
				particles1[i] = new Sprite(Graphics.Background);
				particles1[i].Bitmap = particleBitmap[0];
				particles1[i].BlendType = 0;
				particles1[i].Ox = 10;
				particles1[i].Oy = 10;

				x1[i] = InGame.Player1.RealX;
				y1[i] = InGame.Player1.RealY + YOFFSET;
				// Slots start at opacity 0, so the first Update immediately respawns every one at
				// OPACITY on the player's position.
				opacity1[i] = 0;

				if (InGame.Temp.GameMode != GameMode.Single)
				{
					particles2[i] = new Sprite(Graphics.Background);
					particles2[i].Bitmap = particleBitmap[0];
					particles2[i].BlendType = 0;
					particles2[i].Ox = 10;
					particles2[i].Oy = 10;

					x2[i] = InGame.Player2.RealX;
					y2[i] = InGame.Player2.RealY + YOFFSET;
				}
				opacity2[i] = 0;
			}
		}

		public void Update()
		{
			for (int i = 0; i < NB; i++)
			{
				//Particle[i]
				opacity1[i] = (byte)MathHelper.Max(0, opacity1[i] - InGame.Rnd.Next(10));
				// The sprite is placed from the current stored values; the rise applied below
				// shows up on the next frame.
				particles1[i].X = x1[i];
				particles1[i].Y = (int)(y1[i]);
				// Z follows the on-screen Y.
				particles1[i].Z = particles1[i].Y;
				particles1[i].Opacity = opacity1[i];

				y1[i] -= YGRAVITY;
				// A fully faded particle jumps back to the player and restarts its fade.
				if (opacity1[i] == 0)
				{
					opacity1[i] = OPACITY;
					x1[i] = InGame.Player1.RealX;
					y1[i] = InGame.Player1.RealY + YOFFSET;
                    // Priority is star, then speed, then swap, else smoke. The bitmap stays until
                    // this slot next respawns, so a particle keeps its look through its whole
                    // fade.
                    if (InGame.Player1.StarCounter > 0)
                    {
                        particles1[i].Bitmap = particleBitmap[1];
                    }
                    else if (InGame.Player1.SpeedCounter > 0)
                    {
                        particles1[i].Bitmap = particleBitmap[2];
                    }
                    else if (InGame.Player1.SwapCounter > 0)
                    {
                        particles1[i].Bitmap = particleBitmap[3];
                    }
                    else
                    {
                        particles1[i].Bitmap = particleBitmap[0];
                    }
				}

				//Particle[i] 2p
				if (InGame.Temp.GameMode != GameMode.Single)
				{
					opacity2[i] = (byte)MathHelper.Max(0, opacity2[i] - InGame.Rnd.Next(10));
					particles2[i].X = x2[i];
					particles2[i].Y = (int)(y2[i]);
					particles2[i].Z = particles2[i].Y;
					particles2[i].Opacity = opacity2[i];

					y2[i] -= YGRAVITY;
					if (opacity2[i] == 0)
					{
						opacity2[i] = OPACITY;
						x2[i] = InGame.Player2.RealX;
						y2[i] = InGame.Player2.RealY + YOFFSET;
						if (InGame.Player2.StarCounter > 0)
						{
							particles2[i].Bitmap = particleBitmap[1];
						}
						else if (InGame.Player2.SpeedCounter > 0)
						{
							particles2[i].Bitmap = particleBitmap[2];
						}
                        else if (InGame.Player2.SwapCounter > 0)
                        {
                            particles2[i].Bitmap = particleBitmap[3];
                        }
                        else
                        {
                            particles2[i].Bitmap = particleBitmap[0];
                        }
					}
				}
				else
				{
					// In Single mode the second set stays at zero and its sprites are never
					// touched, because particles2 was never filled.
					opacity2[i] = 0;
				}
			}
		}

		public void Dispose()
		{
			foreach (Sprite particle in particles1)
			{
				particle.Dispose();
			}
			// Mirrors the constructor: particles2 only holds sprites when the mode is not Single.
			if (InGame.Temp.GameMode != GameMode.Single)
			{
				foreach (Sprite particle in particles2)
				{
					particle.Dispose();
				}
			}
		}
	}
}
