/*
 * Owns the map's sprites and keeps them in step with game state every frame: player and balloon
 * character sprites, particles, ranged sprites, fog, weather, the timer, two picture sprites and
 * the step trail. The constructor builds them and calls Update once. Update pulls fresh values
 * from InGame each frame, and Dispose releases everything. Three sprite lists are kept
 * index-aligned with game lists (balloons, particles, ranged entries). New sprites are appended
 * for game entries past the sprite count, and finished entries are removed from both lists after
 * iteration. characterSprites is static, so all instances share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmelio.Run;
using Microsoft.Xna.Framework;
using Galmelio.Play.Custom;
using Galmelio.Edit;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Utils;
using Galmelio.Play.Rpg.Spriting;

namespace Galmelio.Play.Rpg.Spriteset
{
	public class SpritesetMap
	{
        const float ZOOM_MAX = 1.5f;
        const float ZOOM_STEP = 0.01f;

		// ------------------------------------------------------------------------
		#region StepParticle
		StepParticle stepParticle;
		List<SpriteParticle> spriteParticles;
		/// <summary>
		/// Indices 0 and 1 hold the two players' sprites, and balloon sprites follow from index 2.
		/// UpdateCharacterSprites depends on this layout.
		/// </summary>
		public static List<SpriteCharacter> characterSprites;
		
		void InitStep()
		{
			stepParticle = new StepParticle();
		}

		void UpdateStep()
		{
			stepParticle.Update();
		}

		void DisposeStep()
		{
			stepParticle.Dispose();
		}
		#endregion

        // ------------------------------------------------------------------------

		#region Fields

        Plane fog;
        string fogName;
        int fogHue;

        Weather weather;

        Sprite[] pictureSprites = new Sprite[2];
        SpriteTimer timerSprite;

        /// <summary>
        /// Kept index-aligned with InGame.Party.Ranged by UpdateRangedSprite.
        /// </summary>
        List<SpriteCharacter> rangedSprites = new List<SpriteCharacter>();
		#endregion

        // ------------------------------------------------------------------------

		#region Management
		public SpritesetMap()
		{
			InitFog();
			// InitPlayer must run before InitCharacters, because it creates the characterSprites
			// list that InitCharacters appends to.
			InitPlayer();
			InitCharacters();
			InitWeather();
			InitPictures();
			InitTimer();
			InitParticles();
			InitStep();
			// One Update right away sets every sprite from current game state before the first
			// draw.
			Update();
		}
		#endregion

        // ------------------------------------------------------------------------

		#region Initialization

        void InitFog()
        {
            fog = new Plane(Graphics.Background);
            // Fog sits at Z -500, behind the picture sprites at -400 and -401.
            fog.Z = -500;
            fog.IsVisible = false; //Not visible for now
        }

		void InitCharacters()
		{
			foreach (GameEvent ev in InGame.Map.Balloons)
			{
				// Null entries in the balloon list are skipped.
				if (ev != null)
				{
					characterSprites.Add(new SpriteCharacter(Graphics.Background, ev));
				}
			}
		}
		void InitPlayer()
		{
			characterSprites = new List<SpriteCharacter>();
			characterSprites.Add(new SpriteCharacter(Graphics.Background, InGame.Player1));
			characterSprites.Add(new SpriteCharacter(Graphics.Background, InGame.Player2));
		}
        void InitWeather()
        {
            weather = new Weather(Graphics.Background);
        }
        void InitPictures()
        {
            pictureSprites[0] = new Sprite(Graphics.Background);
            pictureSprites[0].Bitmap = Cache.Picture("Items");
            pictureSprites[0].Z = -400;
            // Bottom-aligns the picture: Y is the window height minus its bitmap height.
            pictureSprites[0].Y = GalmelioEdit.GameWindowHeight - pictureSprites[0].Bitmap.Height;
            pictureSprites[0].X = 0;

            pictureSprites[1] = new Sprite(Graphics.Background);
            pictureSprites[1].Z = -401;
            pictureSprites[1].Y = 0;
            pictureSprites[1].X = 0;
            // The starting picture set depends on IsTrashModeOn; Update later swaps in a
            // level-specific image from the same set.
            if (InGame.System.IsTrashModeOn)
                pictureSprites[1].Bitmap = Cache.Picture("Trash01");
            else
                pictureSprites[1].Bitmap = Cache.Picture("Cute01");
        }

		void InitTilemap()
		{
			TileManager.ChipsetName = InGame.Map.ChipsetName;
		}

		void InitTimer()
		{
			timerSprite = new SpriteTimer();
		}

		void InitParticles()
		{
			spriteParticles = new List<SpriteParticle>();
			// One sprite per existing game particle, created through CreateParticle.
			foreach (GameParticle particle in InGame.Map.Particles)
			{
				CreateParticle(particle.FromEvent, particle.Effect);
			}
		}
		#endregion

        // ------------------------------------------------------------------------

		#region Dispose
		public void Dispose()
		{
			DisposeFog();
			DisposeCharacters();
			DisposeWeather();
			DisposePictures();
			DisposeTimer();
			DisposeParticles();
			DisposeRangedSprites();
            // Restores TileManager's zoom centre to the middle of the game window.
            TileManager.ZoomCenter = new Vector2(GalmelioEdit.GameWindowCenterX, GalmelioEdit.GameWindowCenterY);

            InGame.Tags.Dispose();

			DisposeStep();
        }

        void DisposeFog()
        {
            fog.Dispose();
        }

		void DisposeCharacters()
		{
			foreach (SpriteCharacter sprite in characterSprites)
			{
				sprite.Dispose();
			}
		}


        void DisposeWeather()
        {
            weather.Dispose();
        }


        void DisposePictures()
        {
            pictureSprites[0].Dispose();
            pictureSprites[1].Dispose();
        }

		void DisposeTimer()
		{
			timerSprite.Dispose();
		}

		void DisposeParticles()
		{
			foreach (SpriteParticle particle in spriteParticles)
            {
                particle.Dispose();
            }
		}
		#endregion

        // ------------------------------------------------------------------------

		#region Update


		/// <summary>
		/// Update before draw
		/// </summary>
		public void Update()
		{
			UpdateTilemap();
			UpdateFog();
			UpdateCharacterSprites();
			UpdateWeather();
			UpdateTimerSprite();
			UpdateParticle();
			UpdateRangedSprite();
			UpdateStep();
			// Runs on every frame while Level is a multiple of 15, including 0. Level 0 loads
			// picture 01, Level 15 loads 02, and from Level 105 on the index stays at 8.
			if (InGame.Map.Level % 15 == 0)
			{
				int picindex = Math.Min(8, InGame.Map.Level / 15 + 1);
				if (InGame.System.IsTrashModeOn)
				{
					pictureSprites[1].Bitmap = Cache.Picture("Trash0" + picindex.ToString());
				}
				else
				{
					pictureSprites[1].Bitmap = Cache.Picture("Cute0" + picindex.ToString());
				}
			}
		}

		/// <summary>
        /// Updating the particles
		/// </summary>
        void UpdateParticle()
        {
            // Appends sprites for game particles past the current sprite count, relying on both
            // lists having grown in the same order.
            for (int i = spriteParticles.Count; i < InGame.Map.Particles.Count; i++)
            {
                CreateParticle(InGame.Map.Particles[i].FromEvent, InGame.Map.Particles[i].Effect);
            }
            // Removals are collected first and applied after the loops, because removing from a
            // list during its foreach throws.
            List<GameParticle> gameToBeRemoved = new List<GameParticle>();
            foreach (GameParticle particle in InGame.Map.Particles)
            {
                if (!particle.FromEvent.IsParticleTriggered)
                {
                    gameToBeRemoved.Add(particle);
                }
            }
            foreach (GameParticle particle in gameToBeRemoved)
            {
                InGame.Map.Particles.Remove(particle);
            }
            List<SpriteParticle> toBeRemoved = new List<SpriteParticle>();
            foreach (SpriteParticle particlesprite in spriteParticles)
            {
                // Each sprite updates once more before a stopped one is removed and disposed.
                particlesprite.Update();
                if (!particlesprite.Ev.IsParticleTriggered)
                {
                    toBeRemoved.Add(particlesprite);
                }
            }
            for (int i = 0; i < toBeRemoved.Count; i++)
            {
                spriteParticles.Remove(toBeRemoved[i]);
                toBeRemoved[i].Dispose();
            }
        }

        void UpdateTilemap()
        {
            Graphics.Background.Tone = InGame.Screen.ColorTone;
            // Screen shake is applied as a horizontal offset of the whole background viewport.
            Graphics.Background.Ox = (int)InGame.Screen.Shake;
            TileManager.Ox = InGame.Map.DisplayX;
            TileManager.Oy = InGame.Map.DisplayY;
        }

        void UpdateFog()
        {
            fog.ZoomX = InGame.Map.FogZoom;
            fog.ZoomY = InGame.Map.FogZoom;
            fog.Opacity = InGame.Map.FogOpacity;
            fog.BlendType = InGame.Map.FogBlendType;
            // Fog scrolls with the map plus its own drift offset.
            fog.Ox = InGame.Map.DisplayX + (int)InGame.Map.FogOx;
            fog.Oy = InGame.Map.DisplayY + (int)InGame.Map.FogOy;
        }

        void UpdateCharacterSprites()
        {
            for (int i = 0; i < characterSprites.Count; i++)
            {
                characterSprites[i].Update();
            }

            // When a status counter runs and the sprite's current animation has ended, the
            // animation id is set to 6 for dizzy and 9 for star. Star is assigned after dizzy, so
            // with both counters running and the duration still 0, 9 remains.
            if (InGame.Player1.DizzyCounter > 0)
            {
                if (characterSprites[0].AnimationDuration == 0)
                {
                    InGame.Player1.AnimationId = 6;
                }
            }
            if (InGame.Player2.DizzyCounter > 0)
            {
                if (characterSprites[1].AnimationDuration == 0)
                {
                    InGame.Player2.AnimationId = 6;
                }
            }
            if (InGame.Player1.StarCounter > 0)
            {
                if (characterSprites[0].AnimationDuration == 0)
                {
                    InGame.Player1.AnimationId = 9;
                }
            }
            if (InGame.Player2.StarCounter > 0)
            {
                if (characterSprites[1].AnimationDuration == 0)
                {
                    InGame.Player2.AnimationId = 9;
                }
            }

            List<GameBalloon> toBeErasedFromGame = new List<GameBalloon>();
            foreach (GameBalloon balloon in InGame.Map.Balloons)
            {
                // An erased balloon's sprite is dropped only once its animation has finished.
                // Until then the balloon stays in the map list and is checked again next frame.
                if (balloon.IsErased)
                {
                    for (int i = 0; i < characterSprites.Count; i++)
                    {
                        if (characterSprites[i].AnimationDuration == 0 && characterSprites[i].Character == balloon)
                        {
                            characterSprites[i].Dispose();
                            // break leaves the inner loop right after RemoveAt, so shifted indexes
                            // are not revisited.
                            characterSprites.RemoveAt(i);
                            toBeErasedFromGame.Add(balloon);
                            break;
                        }
                    }
                }
            }
            // Map balloons are removed only after the foreach ends, so the enumerated list is not
            // changed mid-loop.
            foreach (GameBalloon erase in toBeErasedFromGame)
            {
                InGame.Map.Balloons.Remove(erase);
            }
            // Balloon j pairs with sprite j + 2. For example, with 5 sprites (2 players and 3
            // balloons) and 4 balloons, j starts at 3 and adds a sprite for Balloons[3].
            for (int j = characterSprites.Count - 2; j < InGame.Map.Balloons.Count; j++)
            {
                characterSprites.Add(new SpriteCharacter(Graphics.Background, InGame.Map.Balloons[j]));
            }
        }

        void UpdateWeather()
        {
            // Weather takes its type and cap from the screen and scrolls with the map display.
            weather.Type = InGame.Screen.WeatherType;
            weather.Max = InGame.Screen.WeatherMax;
            weather.Ox = InGame.Map.DisplayX;
            weather.Oy = InGame.Map.DisplayY;
            weather.Update();
        }

        void UpdateTimerSprite()
        {
            timerSprite.Update();
        }
        public void CreateParticle(GameCharacter ev, ParticleEffect type)
        {
            // None creates no sprite, and an effect with no case here is ignored as well.
            if (type != ParticleEffect.None)
            {
                switch (type)
                {
                    case ParticleEffect.Aura:
                        spriteParticles.Add(new Aura(ev, Graphics.Background));
                        break;
                    case ParticleEffect.EventBase:
                        spriteParticles.Add(new EventBase(ev, Graphics.Background));
                        break;
                    case ParticleEffect.Flame:
                        spriteParticles.Add(new Flame(ev, Graphics.Background));
                        break;
                    case ParticleEffect.Teleport:
                        spriteParticles.Add(new Teleport(ev, Graphics.Background));
                        break;
                    case ParticleEffect.Burst:
                        spriteParticles.Add(new Burst(ev, Graphics.Background));
                        break;
                    case ParticleEffect.Spirit:
                        spriteParticles.Add(new Spirit(ev, Graphics.Background));
                        break;
                    case ParticleEffect.Soot:
                        spriteParticles.Add(new Soot(ev, Graphics.Background));
                        break;
                    case ParticleEffect.Smoke:
                        spriteParticles.Add(new Smoke(ev, Graphics.Background));
                        break;
                }
            }
        }

        void SetupRangeSprite(GameRanged range)
        {
            rangedSprites.Add(new SpriteCharacter(Graphics.Background, range));
        }
        void UpdateRangedSprite()
        {
            // Sprites are appended for ranged entries past the sprite count, so rangedSprites[i]
            // pairs with Ranged[i].
            for (int i = rangedSprites.Count; i < InGame.Party.Ranged.Count; i++)
            {
                SetupRangeSprite(InGame.Party.Ranged[i]);
            }
            List<SpriteCharacter> toBeDisposed = new List<SpriteCharacter>();
            List<GameRanged> toBeRemoved = new List<GameRanged>();
            for (int i = 0; i < InGame.Party.Ranged.Count; i++)
            {
                GameRanged damagerange = InGame.Party.Ranged[i];
                damagerange.Update(); 
                SpriteCharacter rangesprite = rangedSprites[i];
                // Ended entries still get this frame's updates. Both lists shrink only after the
                // loop, which keeps the index pairing intact during it.
                if (damagerange.IsRangedEnded)
                {
                    toBeDisposed.Add(rangesprite);
                    toBeRemoved.Add(damagerange);
                }
                rangesprite.Update();
            }
            foreach (SpriteCharacter sprite in toBeDisposed)
            {
                sprite.Dispose();
                rangedSprites.Remove(sprite);
            }
            foreach (GameRanged damagerange in toBeRemoved)
            {
                InGame.Party.Ranged.Remove(damagerange);
            }
        }

		void DisposeRangedSprites()
		{
			// Clears the game-side list along with the sprites, so a later spriteset does not
			// build sprites for these entries.
			InGame.Party.Ranged.Clear();

			foreach (SpriteCharacter sprite in rangedSprites)
			{
				sprite.Dispose();
			}
		}
		#endregion
	}
}
