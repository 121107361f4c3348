// GameCharacter: the base of everything that stands on the map (the players, the balloons, the shots).
// Places are in screen pixels and name the bottom centre of the character: X/Y is the place it is
// going to, RealX/RealY (fRealX/fRealY before rounding) the place it is drawn at. Its collision box
// is CollisionWidth x CollisionHeight standing on that point.
using System;
using Microsoft.Xna.Framework;

namespace Galmelio.Play.Rpg.Game
{
    public class GameCharacter
    {
        public int X, Y;
        public int RealX, RealY;
        public float fRealX, fRealY;
        public int CollisionWidth = 32, CollisionHeight = 32;
        // Pixels per frame that UpdateMove covers
        public int MoveSpeed = 4;
        // 2 down, 4 left, 6 right, 8 up: picks the row of the character sheet
        public int Dir = 2;
        // Picks the column (0-3) of the character sheet
        public int Pattern;
        public int AnimeCount;
        public bool IsWalkAnim = true, IsStepAnime;
        // Animation to start (index into Data.Animations); the sprite sets it back to 0 when it starts it
        public int AnimationId;
        public int AnimationZoom = 100;
        public string CharacterName = "";
        public int Opacity = 255;
        public int BlendType;
        // A character that goes through the balloons
        public bool Through;
        public bool IsLeft;
        public bool IsParticleTriggered;
        public float ZoomX = 1.0f, ZoomY = 1.0f;

        // Bottom centre of the character on the screen
        public int ScreenX
        {
            get { return RealX - InGame.Map.DisplayX; }
        }

        public int ScreenY
        {
            get { return RealY - InGame.Map.DisplayY; }
        }

        // Lower characters are drawn over higher ones
        public int ScreenZ()
        {
            return ScreenY;
        }

        public bool IsMoving
        {
            get { return RealX != X || RealY != Y; }
        }

        // Puts the character at once at (x, y)
        public virtual void Moveto(int x, int y)
        {
            X = x;
            Y = y;
            RealX = x;
            RealY = y;
            fRealX = x;
            fRealY = y;
        }

        public virtual void Refresh()
        {
        }

        public virtual void Update()
        {
            if (IsMoving)
            {
                UpdateMove();
                if (IsWalkAnim)
                    AnimeCount++;
            }
            else
            {
                UpdateStop();
            }
            // Same pace as the player's own walk: one pattern every 9 frames
            if (AnimeCount > 8)
            {
                Pattern = (Pattern + 1) % 4;
                AnimeCount = 0;
            }
        }

        // Moves the drawn place toward X/Y by MoveSpeed pixels
        public virtual void UpdateMove()
        {
            if (Y > fRealY)
                fRealY = Math.Min(fRealY + MoveSpeed, Y);
            if (X < fRealX)
                fRealX = Math.Max(fRealX - MoveSpeed, X);
            if (X > fRealX)
                fRealX = Math.Min(fRealX + MoveSpeed, X);
            if (Y < fRealY)
                fRealY = Math.Max(fRealY - MoveSpeed, Y);
            RealX = (int)fRealX;
            RealY = (int)fRealY;
        }

        // Standing still: only a step-animated character keeps its pattern going
        public void UpdateStop()
        {
            if (IsStepAnime)
                AnimeCount++;
        }

        // Collision box of a character of this size standing on (x, y)
        protected Rectangle Box(int x, int y)
        {
            return new Rectangle(x - CollisionWidth / 2, y - CollisionHeight, CollisionWidth, CollisionHeight);
        }

        // Boxes that only touch do not collide
        protected static bool IsOverlapping(Rectangle a, Rectangle b)
        {
            return Math.Max(a.Left, b.Left) < Math.Min(a.Right, b.Right) && Math.Max(a.Top, b.Top) < Math.Min(a.Bottom, b.Bottom);
        }

        public bool IsCollidingWithPlayer(GamePlayer player)
        {
            return IsCollidingWithPlayer(player, RealX, RealY);
        }

        // Would this character, drawn at (x, y), touch the player where the player is drawn?
        public bool IsCollidingWithPlayer(GamePlayer player, int x, int y)
        {
            return IsOverlapping(Box(x, y), player.Box(player.RealX, player.RealY));
        }

        public bool IsCollidingWithBalloon(GameBalloon balloon)
        {
            return IsOverlapping(Box(RealX, RealY), balloon.Box(balloon.RealX, balloon.RealY));
        }
    }
}
