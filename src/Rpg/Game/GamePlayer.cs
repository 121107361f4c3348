/*
 * Simulates one player character each frame. Update first calls UpdatePlayerMove, which counts
 * down the power timers and turns the GoLeft/GoRight/GoJump flags into movement and isJumping.
 * ApplyPhysics then moves the float Position with a fixed 1/60 s step, gravity, a jump curve and
 * drag, and undoes any axis move that hits a screen border or a balloon that is not Through.
 * Update finally copies Position into RealX/RealY and X/Y and clears that frame's input. Collected
 * surprises sit in a capped list, with PowerIndex choosing the current one. StartDizzy moves up to
 * 20 points to the rival and blocks input for DIZZY_FRAMES updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galmelio.Edit;
using Galmelio.Play.Custom;
using Galmelio.Run;
using Galmelio.Play.Rpg.Spriting;

using Keys = Microsoft.Xna.Framework.Input.Keys;
using Buttons = Microsoft.Xna.Framework.Input.Buttons;
using Color = Microsoft.Xna.Framework.Color;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using MathHelper = Microsoft.Xna.Framework.MathHelper;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;

namespace Galmelio.Play.Rpg.Game
{
    public class GamePlayer : GameCharacter
    {
        /// <summary>
        /// Counts Update calls, so with the fixed 1/60 s step in ApplyPhysics, 600 frames is ten
        /// seconds of play.
        /// </summary>
        const int DIZZY_FRAMES = 600;
        /// <summary>
        /// Cap on Surprises; PushItem ignores any item beyond it.
        /// </summary>
        const int MAX_ITEM = 10;

        // Horizontal lateral movement acceleration (in pixels per second).
        const float MoveAcceleration = 13000.0f;

        // Maximum moving speed (in pixels per second) while walking.
        const float MaxMoveSpeed = 1750.0f;

        // Ground Drag factor for controlling how slippery the level's ground is. 
        // A value of 1.0f is no drag (so the player will slide forever), while a 
        // value of 0.0f is complete drag (so when the player stops moving, they 
        // won't slide at all). For a nice slides, try values around 0.5f
        const float GroundDragFactor = 0.48f;

        // Air drag factor, on the same scale as the ground drag factor.
        const float AirDragFactor = 0.58f;

        // Jump constants
        const float MaxJumpTime = 0.8f;
        /// <summary>
        /// Y grows downward on screen, so a negative velocity moves the player up and positive
        /// gravity pulls down.
        /// </summary>
        const float JumpLaunchVelocity = -3500.0f;
        const float GravityAcceleration = 3400.0f;
        /// <summary>
        /// Clamps vertical velocity both ways before DoJump runs, so a jump can still rise faster
        /// than this because DoJump replaces the value after the clamp.
        /// </summary>
        const float MaxFallSpeed = 550.0f;
        /// <summary>
        /// Exponent of the jump curve: on the first frame (jumpTime 1/60) velocity is about -3500 *
        /// (1 - 0.0208^0.14), roughly -1460; at jumpTime 0.4 it is about -3500 * (1 - 0.5^0.14),
        /// roughly -325, so the lift fades quickly.
        /// </summary>
        const float JumpControlPower = 0.14f;
        const Buttons JumpButton = Buttons.A;

        // We'll track our player's horizontal velocity using the internal velocity
        // member variable.
        private Vector2 velocity = Vector2.Zero;
        /// <summary>
        /// Decremented once per update in UpdatePlayerMove until it reaches zero.
        /// </summary>
        public int ShoutWaitCounter = 0;

        // While the jump button remains pressed, we'll keep track of how long the
        // player has been jumping for with the jumpTime member variable.
        private float movement, jumpTime;
        /// <summary>
        /// wasJumping keeps last frame's jump input, so a held button cannot start a new jump after
        /// the first one ends.
        /// </summary>
        private bool isJumping, wasJumping;
        /// <summary>
        /// Must stay a valid index while Surprises is non-empty. PushItem inserts at the front
        /// without changing it, so afterwards it points at the entry that came before the previous
        /// selection.
        /// </summary>
        public int PowerIndex;
        public int Points = 0;
        /// <summary>
        /// SpeedCounter doubles movement while above zero, and StartDizzy sets DizzyCounter; all of
        /// these counters drop by one per update.
        /// </summary>
        public int SpeedCounter = 0;
        public int StarCounter = 0;
        public int SwapCounter = 0;
        public int DizzyCounter = 0;
        public int MultiplicatorCounter = 0;

        // The player is on the ground if there was no change in a previous collision detection
        private bool IsOnGround;

        // Surprises collected by the player
        public List<Surprise> Surprises = new List<Surprise>();

        // Current power
        public Surprise CurrentPower
        {
            get
            {
                // Returns Surprise.Empty when the list is empty, so callers need not check;
                // otherwise this relies on PowerIndex being in range.
                if (Surprises.Count == 0) return Surprise.Empty;
                else return Surprises[PowerIndex];
            }
        }

        // Current power id
        public int CurrentPowerId
        {
            get
            {
                // 0 when nothing is held, otherwise the numeric value of the current Surprise.
                if (Surprises.Count == 0) return 0;
                else return (int)Surprises[PowerIndex];
            }
        }

        // Key to check the player jumps
        public bool GoLeft = false, GoRight = false, GoJump = false;

        // Binary to know if the player is pushing a block
        public bool IsPushing = false;

        // Is the player moving?
        public bool IsMoving
        {
            get
            {
                // LastPosition is saved at the start of ApplyPhysics, and UpdatePlayerMove reads
                // this before physics runs, so there it describes the previous frame's move.
                return LastPosition != Position;
            }
        }

        // Last player's position
        private Vector2 LastPosition = Vector2.Zero;

        // Main position of the character
        public Vector2 Position;

        // Liste des ballons avec lesquels le joueur est en collision
        public List<GameBalloon> CollideWithList = new List<GameBalloon>();

        // Constructor
        public GamePlayer()
        {
            // Set player's collision
            CollisionWidth = 48;
            // The box is anchored at the bottom centre: Position.X is the horizontal middle and
            // Position.Y is the feet, as IsColliding assumes.
            CollisionHeight = 66;

            // Basic position
            Position = new Vector2(RealX, RealY);
            // Dir 4 is also the facing that UpdatePlayerMove restores at the start of every frame.
            MoveSpeed = 4;
            Dir = 4;

            // Create new surprises
            Surprises = new List<Surprise>();
        }

        // Pop an item to the balloon
        public void PopItem()
        {
            if (Surprises.Count > 0)
            {
                // Clamping after removal keeps the index valid: with 3 items and index 2, removing
                // one leaves 2 items and min(1, 2) gives 1; an empty list gives max(0, -1) = 0.
                Surprises.RemoveAt(PowerIndex); // On enlève le pouvoir de la liste
                PowerIndex = Math.Max(0,Math.Min(Surprises.Count - 1,PowerIndex)); // On essaie de garder le même index
            }
        }

        // Push an item to the balloon
        public void PushItem(Surprise id)
        {
            // A full list drops the new item without any signal.
            if (Surprises.Count < MAX_ITEM)
            {
                Surprises.Insert(0, id);
            }
        }

        // Starts the Dizzy period. The player loses 20 points
        public void StartDizzy()
        {
            // Only an exact match with InGame.Player1 takes this branch; any other instance is
            // treated as Player2.
            if (this == InGame.Player1)
            {
                // The transfer is capped by the loser's score so it never goes below zero: with 12
                // points, 12 move across and the tags show -12 and +12.
                int transferred = Math.Min(InGame.Player1.Points, 20);
                InGame.Player1.Points -= transferred;
                InGame.Player2.Points += transferred;
                InGame.System.Tag(InGame.Player1, "-" + transferred, "", 80, true, false);
                InGame.System.Tag(InGame.Player2, "+" + transferred, "", 80, true, false);
            }
            else
            {
                int transferred = Math.Min(InGame.Player2.Points, 20);
                InGame.Player2.Points -= transferred;
                InGame.Player1.Points += transferred;
                InGame.System.Tag(InGame.Player2, "-" + transferred, "", 80, true, false);
                InGame.System.Tag(InGame.Player1, "+" + transferred, "", 80, true, false);
            }
            // The timer is reset rather than added to, so calling this again while dizzy restarts
            // the full period and takes points again.
            AnimationId = 6;
            DizzyCounter = DIZZY_FRAMES;
        }

        // Check if there is a collision with the screen borders or the movable balloons
        public bool IsColliding(int newX, int newY)
        {
            // Because X is the centre and Y the feet, the player needs half a width of margin at
            // the sides, a full height at the top and 32 pixels at the bottom; with width 48, X
            // must stay between 24 and GameWindowWidth - 24.
            if ((newX < (CollisionWidth/2)) || (newX > (GalmelioEdit.GameWindowWidth - (CollisionWidth/2))) // Collision sur les côtés du terrain
                || (newY < CollisionHeight) || (newY > (GalmelioEdit.GameWindowHeight - 32)))   // Collision sur le haut et le bas du terrain
                return true;
            else if (Through)
                return false;
            else
            {
                // Through skips only the balloon test; the screen borders still apply.
                if (!IsBalloonPassable(newX, newY)) return true;
                else return false;
            }
        }

        // Check if there is a pixel-perfect collision with the movable balloons
        private bool IsBalloonPassable(int newX, int newY)
        {
            // For each balloon...
            foreach (GameBalloon ev in InGame.Map.Balloons)
            {
                // Si il y a collision, on arrête le processus et retourne false
                if ((!ev.Through) && IsCollidingWithMovingBalloon(ev, newX, newY))
                {
                    // Only the first balloon hit is recorded, and the list is cleared at the start
                    // of Update. ApplyPhysics calls IsColliding twice per frame, so the same
                    // balloon can appear twice.
                    CollideWithList.Add(ev);
                    return false;
                }
            }
            return true;
        }

        // Check if there is a pixel-perfect collision with a particular balloon
        private bool IsCollidingWithMovingBalloon(GameEvent ev, int newX, int newY)
        {
            // Builds both boxes from their bottom-centre anchors and tests whether the overlap
            // rectangle has positive area; edges that only touch do not count, and no pixels are
            // compared.
            var playerBox = new Rectangle(newX - this.CollisionWidth/2, newY - this.CollisionHeight, this.CollisionWidth, this.CollisionHeight);
            var balloonBox = new Rectangle(ev.RealX - ev.CollisionWidth/2, ev.RealY - ev.CollisionHeight, ev.CollisionWidth, ev.CollisionHeight);
            var top = Math.Max(playerBox.Top, balloonBox.Top);
            var bottom = Math.Min(playerBox.Bottom, balloonBox.Bottom);
            var left = Math.Max(playerBox.Left, balloonBox.Left);
            var right = Math.Min(playerBox.Right, balloonBox.Right);
            if (top < bottom && left < right)
            {
                return true;
            }
            return false;
        }

        // Centering hook (no camera adjustment is applied)
        public void Center(int _x, int _y)
        {
        }

        // Set directly the player's position
        public override void Moveto(int _x, int _y)
        {
            // Keeps the float Position in step with the base position; otherwise the next Update
            // would write the old Position back into RealX and RealY.
            base.Moveto(_x, _y);
            Position = new Vector2(_x, _y);
            Center(_x, _y);
        }

        // Refresh
        public override void Refresh()
        {
            // Set opacity and blend
            Opacity = 255;
            BlendType = 0;
        }
        
        // Vérifie selon la vélocité, l'acceleration etc. la nouvelle position du joueur.
        public void ApplyPhysics()
        {
            // On enregistre la dernière position
            LastPosition = Position;

            // A fixed step of 1/60 s, so the motion depends on the number of updates and not on
            // real elapsed time.
            float elapsed = 0.016666668f;

            // Base velocity is a combination of horizontal movement control and
            // acceleration downward due to gravity.
            velocity.X += movement * MoveAcceleration * elapsed;
            // Gravity adds about 56.7 per frame, then the total is clamped to ±550.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed,
                -MaxFallSpeed, MaxFallSpeed);
            // DoJump may replace the clamped value while a jump is in progress.
            velocity.Y = DoJump(velocity.Y);

            // Apply pseudo-drag horizontally.
            if (IsOnGround)
            {
                // Drag on the ground gives a steady walking speed: with movement 2 each frame adds
                // about 433 and then multiplies by 0.48, which settles where v = 0.48 * (v + 433),
                // about 400 (800 with the speed power); in the air the factor 0.58 settles near
                // 600. Neither comes close to MaxMoveSpeed.
                velocity.X *= GroundDragFactor;
            }
            else
            {
                velocity.X *= AirDragFactor;
            }

            // Prevent the player from running faster than his top speed.            
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            // Apply velocity.
            Position += velocity * elapsed;

            // If the collision stopped us from moving, reset the velocity to zero.
            if (IsColliding((int)Position.X, (int)LastPosition.Y))
            {
                // X is tested at the old Y first, and Y is then tested with the resolved X, so a
                // move blocked on one axis still slides along the other.
                Position.X = LastPosition.X;
            }

            if (IsColliding((int)Position.X, (int)Position.Y))
            {
                Position.Y = LastPosition.Y;
            }

            // Zeroing the blocked axis stops velocity building up against a wall. An unchanged Y
            // also sets IsOnGround on the next frame and keeps gravity from piling up while
            // standing.
            if (Position.X == LastPosition.X)
            {
                velocity.X = 0;
            }

            if (Position.Y == LastPosition.Y)
            {
                velocity.Y = 0;
            }
        }

        /// <summary>
        /// Turns the jump input into a vertical velocity. A jump starts only on a fresh press while
        /// on the ground, continues while the button stays held, and ends on release or after
        /// MaxJumpTime.
        /// </summary>
        private float DoJump(float velocityY)
        {
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && IsOnGround) || jumpTime > 0.0f)
                {
                    // The jump sound plays only on the first frame of a jump.
                    if (jumpTime == 0.0f)
                        InGame.System.SoundPlay(Data.JumpAudioFile);
                    jumpTime += 0.016666668f;
                }
                
                // The longer the player has pressed jump, the smaller his jumpTime will be,
                // and the higher the player will jump. Jumping comes to an end when the
                // jump button is released or JumpTime exceeds MaxJumpTime
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Perform the jump
                    velocityY = JumpLaunchVelocity * (1.0f - 
                        (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // Past MaxJumpTime the gravity velocity is left as it is. Since wasJumping
                    // stays true while the button is held, this reset does not start a new jump.
                    jumpTime = 0;
                }
            }
            else
            {
                jumpTime = 0;
            }

            wasJumping = isJumping;
            return velocityY;
        }



        // Refresh
        public override void Update()
        {
            // On reset la liste des collisions avec les ballons
            CollideWithList.Clear();

            // On update
            UpdatePlayerMove();
            // The order matters: input sets movement and isJumping, physics uses them, and then
            // the result is copied out.
            ApplyPhysics();
            
            // Update new position
            RealX = (int)Position.X;
            RealY = (int)Position.Y;
            // Tile-style X/Y are set to the same pixel values as RealX/RealY.
            X = RealX;
            Y = RealY;

            // On stoppe le player (le mouvement est fait seulement ici dans le update)
            movement = 0;
            // Clears this frame's input so nothing carries over unless UpdatePlayerMove sets it
            // again.
            isJumping = false;
        }

        /// <summary>
        /// Handles per-frame state: timers, the dizzy lock, horizontal input, the animation
        /// pattern, the jump flag and the ground test.
        /// </summary>
        private void UpdatePlayerMove() // Voir le ApplyPhysics
        {
            movement = 0;
            if (SpeedCounter > 0) SpeedCounter--;
            if (StarCounter > 0) StarCounter--;
            if (SwapCounter > 0) SwapCounter--;
            if (ShoutWaitCounter > 0) ShoutWaitCounter--;
            if (MultiplicatorCounter > 0) MultiplicatorCounter--;

            // On réinitialise la direction
            Dir = 4;

            // Keep the same pattern until next action
            if ((!IsOnGround) && (!IsMoving))
                Pattern = 0;

            // DIZZY CONDITION
            if (DizzyCounter > 0)
            {
                DizzyCounter--;
                // Counts the dizzy pattern up from the start: at 599 it gives (600 - 599) / 8 = 0,
                // and it reaches 2 after 16 frames and stays there.
                Pattern = Math.Min(2,(DIZZY_FRAMES - DizzyCounter) / 8);
                Dir = 2; // Face down
                // Returning early skips all input, but Update still runs physics with zero
                // movement and no jump, so a dizzy player still falls.
                return;
            }

            // Check the direction
            if (LastPosition.Y == this.Position.Y) { Dir = 4; }
            else { Dir = 8; }

            // MOVE CONDITION
            if (GoLeft)
            {
                // Flags are consumed when read; left wins when both are set.
                GoLeft = false;
                // On déplace à gauche
                IsLeft = true;
                // The speed power doubles the input, which doubles the steady speed from about 400
                // to about 800.
                movement = (SpeedCounter > 0) ? -4 : -2;
            }
            else if (GoRight)
            {
                GoRight = false;
                // On déplace à droite
                IsLeft = false;
                movement = (SpeedCounter > 0) ? 4 : 2;
            }
            else
            {
                UpdateStop();
            }
            UpdatePattern();

            // On regarde si on doit sauté
            isJumping = GoJump;

            // On regarde si le joueur est sur le sol
            if (Position.Y == LastPosition.Y)
                IsOnGround = true;
            else
                IsOnGround = false;
        }

        // Move animations
        private void UpdatePattern()
        {
            // Check push pattern
            if (IsPushing)
            {
                // Check pattern
                Dir = 6;
                // The push animation moves one pattern every 9 frames and stops pushing once it
                // reaches pattern 3.
                AnimeCount++;
                if (AnimeCount > 8)
                {
                    AnimeCount = 0;
                    Pattern = (Pattern + 1) % 4;
                    if (Pattern == 3) IsPushing = false;
                }
            }
            else if (movement != 0)
            {
                AnimeCount++;
                if (AnimeCount > 8)
                {
                    // The walk cycle loops through patterns 0–3, one step every 9 frames, and runs
                    // only while there is horizontal input.
                    Pattern = (Pattern + 1) % 4;
                    AnimeCount = 0;
                }
            }
        }
    }
}
