/*
 * Moves a projectile that a player fires. A constructor places it beside its shooter according to
 * its direction and may start a particle effect. Each Update, once the base character is not
 * moving, steps it a fixed distance along that direction until its position leaves the map. On
 * every update it hits each live balloon it overlaps and, in death match, the opposing player.
 * Bullet and AirStrike end on a hit; other kinds fly on. The projectile raises IsRangedEnded when
 * it is done but does not remove itself.
 */
using Galmelio.Edit;
using Galmelio.Play.Rpg.Game;
using Galmelio.Run;
using Galmelio.Play.Rpg.Utils;

namespace Galmelio.Play.Custom
{
    public class GameRanged : GameCharacter
    {
        private const int RANGE_DIAMETER = 16;
        private const int CAN_MOVE_OVER_TAG = 1;
        private const int RANGED_SPEED = 5;

        private bool isDouble;
        /// <summary>
        /// Only EndRange sets this flag; nothing here clears it.
        /// </summary>
        public bool IsRangedEnded = false;
        private GamePlayer player;

        /// <summary>
        /// Fires along the shooter's current facing.
        /// </summary>
        public GameRanged(GamePlayer rangedFromPlayer, string characterName) : this(rangedFromPlayer, characterName, rangedFromPlayer.Dir)
        {
        }

        public GameRanged(GamePlayer rangedFromPlayer, string characterName, int direction)
        {
            Dir = direction;
            player = rangedFromPlayer;
            this.CharacterName = characterName;
            this.CollisionWidth = 32;
            this.CollisionHeight = 32;
            SetDirection();
        }

        /// <summary>
        /// A double shot is drawn at twice the zoom, with a 64-pixel box instead of 32.
        /// </summary>
        public GameRanged(GamePlayer rangedFromPlayer, string characterName, int direction, bool isDouble)
        {
            Dir = direction;
            player = rangedFromPlayer;
            this.CharacterName = characterName;
            this.CollisionWidth = isDouble ? 64 : 32;
            this.CollisionHeight = isDouble ? 64 : 32;

            if (isDouble)
            {
                this.ZoomX = 2.0f;
                this.ZoomY = 2.0f;
            }
            SetDirection();
        }

        public GameRanged(GamePlayer rangedFromPlayer, int x, int y, string characterName, int direction)
        {
            Dir = direction;
            player = rangedFromPlayer;
            CharacterName = characterName;
            CollisionWidth = 32;
            CollisionHeight = 32;
            SetDirection();
            // The given x and y replace the spot SetDirection picked beside the player. The real
            // and floating coordinates are synced again, so the first step starts from here.
            this.X = x;
            this.Y = y;
            RealX = X; RealY = Y;
            fRealX = RealX; fRealY = RealY;
        }

        /// <summary>
        /// With no shooter, direction 0 keeps SetDirection from reading the player, and the empty
        /// name starts no particle.
        /// </summary>
        public GameRanged()
            :this(null,"",0)
        {
        }

        public void SetDirection()
        {
            // Starts just outside the shooter's box. For example, facing 6 with the player at
            // RealX 100 and CollisionWidth 32 gives X = 100 + 16 + 8 + 2 = 126. Facing 8 with
            // RealY 200 and CollisionHeight 32 gives Y = 200 - 32 - 2 = 166.
            switch (Dir)
            {
                case 2:
                    X = player.RealX;
                    Y = player.RealY + 16;
                    break;
                case 4:
                    X = player.RealX - player.CollisionWidth / 2 - 8 - 2;
                    Y = player.RealY - 2;
                    break;
                case 6:
                    X = player.RealX + player.CollisionWidth / 2 + 8 + 2;
                    Y = player.RealY - 2;
                    break;
                case 8:
                    X = player.RealX;
                    Y = player.RealY - player.CollisionHeight - 2;
                    break;
            }

            // Real and floating positions are kept equal to X and Y, so all three agree on where
            // the shot starts.
            RealX = X;
            RealY = Y;
            fRealX = RealX;
            fRealY = RealY;

            // Only these three names start a particle; EndRange clears IsParticleTriggered again.
            switch (CharacterName)
            {
                case "Fireball":
                    IsParticleTriggered = true;
                    InGame.Map.Particles.Add(new GameParticle(this, ParticleEffect.Flame));
                    break;
                case "Bullet":
                    IsParticleTriggered = true;
                    InGame.Map.Particles.Add(new GameParticle(this, ParticleEffect.Smoke));
                    break;
                case "AirStrike":
                    IsParticleTriggered = true;
                    InGame.Map.Particles.Add(new GameParticle(this, ParticleEffect.Burst));
                    break;
            }
        }

        private void EndRange()
        {
            IsParticleTriggered = false;
            IsRangedEnded = true;
        }

        public override void Update()
        {
            base.Update();

            // While the base update still has the character moving, the projectile neither steps
            // nor hits anything this frame.
            if (this.IsMoving)
            {
                return;
            }

            // Leaving the map ends the shot, but the collision checks below still run once at that
            // last position.
            if (!InGame.Map.IsValid(X, Y))
            {
                this.EndRange();
            }
            else
            {
                MoveRanged();
            }

            foreach (GameBalloon balloon in InGame.Map.Balloons)
            {
                if (
                    !balloon.IsPopping &&
                    !balloon.IsErased &&
                    IsCollidingWithBalloon(balloon)
                )
                {
                    // Fireball and Ice kill with their own item numbers and keep flying through
                    // balloons. Bullet and AirStrike end the shot on a hit, though other balloons
                    // overlapped in the same frame are still hit.
                    switch (CharacterName)
                    {
                        case "Fireball":
                            balloon.KilledByItem(player, 7);
                            break;
                        case "Ice":
                            balloon.KilledByItem(player, 8);
                            break;
                        case "Bullet":
                            balloon.KilledByItem(player, 4);
                            EndRange();
                            break;
                        case "AirStrike":
                            balloon.KilledByItem(player, 4);
                            EndRange();
                            break;
                        default:
                            balloon.KilledByItem(player);
                            break;
                    }
                }
            }
            // Only the shooter's opponent is checked, so a shot never dizzies the player who fired
            // it.
            if (InGame.Temp.GameMode == GameMode.DeathMatch)
            {
                if (player == InGame.Player1 && IsCollidingWithPlayer(InGame.Player2))
                {
                    InGame.Player2.StartDizzy();
                    if (CharacterName == "Bullet" || CharacterName == "AirStrike")
                        EndRange();
                }

                if (player == InGame.Player2 && IsCollidingWithPlayer(InGame.Player1))
                {
                    InGame.Player1.StartDizzy();
                    if (CharacterName == "Bullet" || CharacterName == "AirStrike")
                        EndRange();
                }
            }
        }


        private void MoveRanged()
        {
            // For example, a Thunder shot facing 4 at X 126 moves to 94, while any other kind
            // moves to 110.
            int cellLength = (CharacterName == "Thunder") ? 32 : RANGE_DIAMETER;
            switch (Dir)
            {
                case 2:
                    Y += cellLength;
                    break;
                case 4:
                    X -= cellLength;
                    break;
                case 6:
                    X += cellLength;
                    break;
                case 8:
                    Y -= cellLength;
                    break;
            }
            RealX = X;
            RealY = Y;
            fRealX = RealX;
            fRealY = RealY;
        }

        /// <summary>
        /// Always false: a projectile sets off no events by touch.
        /// </summary>
        public bool CheckEventTriggerTouch()
        {
            return false;
        }
    }
}
