// GameEvent: a character the map owns (here every balloon and surprise), with its pages, its erasing
// and its moves, which stop at the other balloons and at the map's edge.
using Galmelio.Edit;
using Galmelio.Run;

namespace Galmelio.Play.Rpg.Game
{
    public class GameEvent : GameCharacter
    {
        // How the event looks and moves (one page per state)
        public class Page
        {
            public class Graphic
            {
                public short Direction;
            }

            public Graphic PageGraphic = new Graphic();
            public bool DirectionFix;
            public bool StepAnime;
            public bool Through;
            public bool WalkAnime;
        }

        public int Id;
        public Page[] pages;
        public bool isErased;
        public bool IsDirectionFix;
        public bool IsStarting;
        // Updated by the map only while on screen
        public bool IsAntilag = true;

        public bool IsErased
        {
            get { return isErased; }
        }

        public bool IsGraphicVisible
        {
            get { return !isErased && CharacterName != ""; }
        }

        // Its box, with a margin of its own size, reaches into the screen
        public bool IsOnScreen
        {
            get
            {
                return ScreenX + CollisionWidth >= 0 && ScreenX - CollisionWidth <= GalmelioEdit.GameWindowWidth &&
                    ScreenY + CollisionHeight >= 0 && ScreenY - CollisionHeight <= GalmelioEdit.GameWindowHeight;
            }
        }

        public GameEvent()
        {
        }

        // An event of the map's data (its only field tells whether it is empty)
        public GameEvent(Event mapEvent)
        {
        }

        // The event leaves the map; its sprite still plays the animation it was given
        public void Erase()
        {
            isErased = true;
        }

        // Would this event, standing on (x, y), leave the map or touch a balloon?
        public bool IsColliding(int x, int y)
        {
            return !InGame.Map.IsValid(x, y) || IsTouchingBalloon(x, y, true);
        }

        // Does the box on (x, y) touch another balloon that is not Through, at the place that balloon
        // is going to or (withDrawnPlace) at the place it is drawn, unless it is falling away from there?
        private bool IsTouchingBalloon(int x, int y, bool withDrawnPlace)
        {
            foreach (GameBalloon balloon in InGame.Map.Balloons)
            {
                if (balloon != this && !balloon.Through &&
                    (IsOverlapping(Box(x, y), balloon.Box(balloon.X, balloon.Y)) ||
                     withDrawnPlace && balloon.RealY == balloon.Y &&
                     IsOverlapping(Box(x, y), balloon.Box(balloon.RealX, balloon.RealY))))
                    return true;
            }
            return false;
        }

        // Can the event go to (x, y)? A Through event passes the balloons, never the map's edge.
        private bool IsPassable(int x, int y, bool withDrawnPlace)
        {
            return InGame.Map.IsValid(x, y) && (Through || !IsTouchingBalloon(x, y, withDrawnPlace));
        }

        // A balloon falls only where no balloon is going to be, nor still slides out sideways. It may
        // slide sideways into a place that another balloon is still leaving, so a pushed row moves as one.
        public void MoveDown(bool turnEnabled, int distance)
        {
            if (turnEnabled && !IsDirectionFix)
                Dir = 2;
            if (IsPassable(X, Y + distance, true))
                Y += distance;
        }

        public void MoveLeft(bool turnEnabled, int distance)
        {
            if (turnEnabled && !IsDirectionFix)
                Dir = 4;
            if (IsPassable(X - distance, Y, false))
                X -= distance;
        }

        public void MoveRight(bool turnEnabled, int distance)
        {
            if (turnEnabled && !IsDirectionFix)
                Dir = 6;
            if (IsPassable(X + distance, Y, false))
                X += distance;
        }
    }
}
