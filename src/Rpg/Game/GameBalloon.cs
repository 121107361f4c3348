/*
 * A balloon or special item on the playfield, kept as a one-page map event placed on a 64-pixel
 * grid. Each frame Update runs the event's base update, then checks contact with player 1 and,
 * outside single mode, player 2 through UpdatePlayer. UpdateMove eases the pixel position toward
 * the target X, Y. Contact ends the item through Terminate, KilledByItem or collection into the
 * player's items. Each of these erases the event, sets IsPopping and makes it passable, after
 * which Update does nothing more.
 */
using System;
using Galmelio.Run;
using Galmelio.Play.Rpg;
using Galmelio.Play.Rpg.Game;
using Galmelio.Play.Rpg.Utils;

namespace Galmelio.Play.Rpg.Game
{
    public class GameBalloon : GameEvent
    {
        public bool IsSqueezed = false;
        public int LastPlayerPush = 0; // 1 = Player1 2:= Player2

        /// <summary>
        /// Writes the event's flag and its only page's flag together so the two never disagree;
        /// reading returns the event's flag.
        /// </summary>
        public bool SetStepAnim
        {
            set
            {
                this.IsStepAnime = value;
                this.pages[0].StepAnime = value;
            }

            get
            {
                return this.IsStepAnime;
            }
        }

        public Surprise SpecialItem;
		public int color;
        public bool IsPopping = false;
        public GameBalloon[] Surrounded = new GameBalloon[4];

        /// <summary>
        /// The page is built here because the event has no map data behind it; the event's own
        /// flags are set to match the page's.
        /// </summary>
        public GameBalloon(int x, int y, Surprise power)
        {
            // すべてのページを作成 (SetPageGraphicを変更した場合この部分を変える)
            this.pages = new Page[1];

            this.pages[0] = new Page();

            // ページの内容を設定
            this.pages[0].Through = false;
            this.pages[0].StepAnime = true;
            this.pages[0].WalkAnime = false;
            this.pages[0].PageGraphic.Direction = 0;
            this.pages[0].DirectionFix = true;

            this.Through = false;
            this.IsStepAnime = true;
            this.IsWalkAnim = false;
            this.IsDirectionFix = true;

            // Takes the map's running id counter and moves it on, so each balloon made on a map
            // gets its own Id.
            Id = InGame.Map.IdCounter; InGame.Map.IdCounter++;
            color = 0;
            this.isErased = false;
            this.IsStarting = false;

            this.CollisionHeight = 64;
            this.CollisionWidth = 58;

            // Grid cell to pixels, centred across the cell: x 2, y 3 gives (160, 192).
            this.Moveto((x * 64) + 32, y * 64);
            InitializePower(power);
        }

        /// <summary>
        /// The base constructor runs first, including InitializePower, so the colour and direction
        /// set here replace the 0 and 2 it leaves.
        /// </summary>
        public GameBalloon(int x, int y, int c) :
            this(x, y, Surprise.Balloon)
        {
			this.color = c;
            // Colour c picks direction (c-1)*2+2: c 1 gives 2, c 2 gives 4, c 3 gives 6 and c 4
            // gives 8.
            this.pages[0].PageGraphic.Direction = (short)(((c - 1) * 2) + 2);
            this.Dir = ((c - 1) * 2) + 2;
        }

        /// <summary>
        /// Sets the character sheet, direction and pattern for the item. The Stone also gets its
        /// move speed and plays its sound once.
        /// </summary>
        private void InitializePower(Surprise item)
        {
            switch (item)
            {
                case Surprise.Mummy:

				    this.CharacterName = "SpecialItem";
                    this.SpecialItem = Surprise.Mummy;
					this.Dir = 2;
					this.Pattern = 1;
				    break;

				case Surprise.Balloon:

                    this.CharacterName = InGame.System.IsTrashModeOn ? "Zombies" : "Balloons";
                    this.SpecialItem = Surprise.Balloon;
					this.Dir = 2;
					this.Pattern = 1;
				    break;
		
				case Surprise.Stone:

                    this.CharacterName = "SpecialItem";
                    this.SpecialItem = Surprise.Stone;
					this.Dir = 2;
					this.Pattern = 3;
                    this.MoveSpeed = 5;
                    InGame.System.SoundPlay(new AudioFile("Stone", 100,100));
				    break;
		
				case Surprise.Bomb:
        		default:
			
				    this.CharacterName = "SpecialItem";
                    this.Dir = 2;
                    this.Pattern = 0;
				    break;
            }

            // These run after the switch, so every item, including Bomb and the default cases, has
            // SpecialItem set and step animation off, although the constructor had turned it on.
            this.color = 0;
            this.SpecialItem = item;
			this.SetStepAnim = false;
		}
		
        /// <summary>
        /// Ends the item with an animation chosen by kind. Only a Balloon counts toward
        /// UntilNextLevel here.
        /// </summary>
        public void Terminate()
        {
            switch (this.SpecialItem)
            {
                case Surprise.Balloon:

                    InGame.Map.UntilNextLevel--;
                    // In trash mode the pop animation is drawn at random from index 11 up, bounded
                    // by the number of animations.
                    this.AnimationId = InGame.System.IsTrashModeOn ? 
                        InGame.Rnd.Next(11, Data.Animations.Length)
                        :	1;
                    break;
                case Surprise.Mummy:
                    this.AnimationId = 1;
                    break;
                case Surprise.Stone:
					this.AnimationId = 1;
					break;
                case Surprise.Bomb:
                default:
                    this.AnimationId = 2;
                    break;
            }

            // IsPopping makes Update return early from now on. Through lets the ended event be
            // passed through.
            Erase();
            IsPopping = true;
            this.Through = true;
        }
		
		/// <summary>
		/// Ends the item like Terminate but leaves AnimationId and UntilNextLevel untouched.
		/// </summary>
		public void Remove() {
            Erase();
            IsPopping = true;
            this.Through = true;
		}
		
        /// <summary>
        /// Removal by a player's item: a Balloon gets animation 1 (random from 10 up in trash mode)
        /// and anything else gets 3.
        /// </summary>
        public void KilledByItem(GamePlayer player)
        {
            switch (this.SpecialItem)
            {
                case Surprise.Balloon:
                    this.AnimationId = InGame.System.IsTrashModeOn ?
                        InGame.Rnd.Next(10, Data.Animations.Length)
                        : 1;

                    break;
                default:
                    this.AnimationId = 3;
                    break;
            }

            Erase();
            IsPopping = true;
            this.Through = true;

            // Four points while the player's multiplicator counter runs, else one.
            player.Points += player.MultiplicatorCounter > 0 ? 4 : 1;
        }

        /// <summary>
        /// The AnimationId chosen by the call above is always overwritten: 10 in trash mode, else
        /// the given id.
        /// </summary>
        public void KilledByItem(GamePlayer player, int id)
        {
            KilledByItem(player);
            if (InGame.System.IsTrashModeOn)
            {
                this.AnimationId = 10;
                return;
            }
            this.AnimationId = id;
        }

        /// <summary>
        /// Player 2 is checked only outside single mode and only if player 1's check did not pop
        /// the item.
        /// </summary>
        public void Update()
        {
            base.Update();
            if (IsPopping || IsErased) return;
            UpdatePlayer(InGame.Player1);

            if (InGame.Temp.GameMode != GameMode.Single && !IsPopping) 
                UpdatePlayer(InGame.Player2);
        }

        /// <summary>
        /// Moves each axis toward its target by at most speed pixels without overshooting. For
        /// example, fRealY 100, target Y 110 and speed 4 give 104 this frame and 108 the next.
        /// </summary>
        public override void UpdateMove()
        {
            float lastFRealX, lastFRealY;
            int lastRealX, lastRealY;
            float speed = InGame.Map.GameSpeed;
            // A Stone moves at 16 pixels a frame whatever the game speed is.
            if (this.SpecialItem == Surprise.Stone)
            {
                speed = 16;
            }
            lastFRealX = this.fRealX;
            lastFRealY = this.fRealY;
            lastRealX = this.RealX;
            lastRealY = this.RealY;

            // Bottom;
            if (this.Y > this.fRealY)
            {
                this.fRealY = Math.Min(this.fRealY + speed, this.Y);
            }
            // Left
            if (this.X < this.fRealX)
            {
                this.fRealX = Math.Max(this.fRealX - speed, this.X);
            }
            // Right
            if (this.X > this.fRealX)
            {
                this.fRealX = Math.Min(this.fRealX + speed, this.X);
            }
            // Top
            if (this.Y < this.fRealY)
            {
                this.fRealY = Math.Max(this.fRealY - speed, this.Y);
            }

            this.RealX = (int)this.fRealX;
            this.RealY = (int)this.fRealY;

            // If the new position overlaps a player or is not valid on the map, the step is undone
            // and the item stays where it was this frame.
            if (
                this.IsCollidingWithPlayer(InGame.Player1) ||
                !InGame.Map.IsValid(this.RealX, this.RealY) ||
                InGame.Temp.GameMode != GameMode.Single &&
                this.IsCollidingWithPlayer(InGame.Player2)
                )
            {
                this.RealX = (int)lastFRealX;
                this.RealY = (int)lastFRealY;
                this.fRealX = lastFRealX;
                this.fRealY = lastFRealY;
                this.RealX = lastRealX;
                this.RealY = lastRealY;
            }
            // A Mummy ends itself once its target Y is 688.
            if ((this.SpecialItem == Surprise.Mummy) && (this.Y == 688))
            {
                this.Terminate();
            }
        }


		/// <summary>
		/// Contact is tested by shifting the item 8 pixels and asking whether it would then overlap
		/// the player.
		/// </summary>
		private void UpdatePlayer(GamePlayer player) {
            // A Stone checks only below itself. On a player it makes them dizzy, and on anything
            // else it simply ends.
            if (this.SpecialItem == Surprise.Stone)
            {
                if (this.IsCollidingWithPlayer(player, this.RealX, this.RealY + 8))
                {
                    player.StartDizzy();
                    this.Terminate();
                }
                if (this.IsColliding(this.RealX, RealY + 8))
                {
                    this.Terminate();
                }
                return;
            }

            // The sideways test shifts toward +8 or -8 by the player's IsLeft. The second test
            // shifts the item 8 pixels up.
            if (this.IsCollidingWithPlayer(player, player.IsLeft ?
                this.RealX + 8 : this.RealX - 8, this.RealY) ||
                this.IsCollidingWithPlayer(player, this.RealX, this.RealY - 8))
            {
                // With a star counter running, touching any kind of item kills it for the player,
                // and the method returns before the check below.
                if (player.StarCounter > 0)
                {
                    this.KilledByItem(player, 9);
                    // Under a star a kill counts toward UntilNextLevel only when the counter is
                    // even: 6 counts, 7 does not.
                    if (player.StarCounter % 2 == 0)
                    {
                        InGame.Map.UntilNextLevel--;
                    }
                    return;
                }
                else
                {
                    // Without a star, a touched Mummy or Balloon is not collected here. A Balloon
                    // still goes on to the check below.
                    if (
                        this.SpecialItem != Surprise.Mummy &&
                        this.SpecialItem != Surprise.Balloon
                        )
                    {
                        if (this.SpecialItem == Surprise.Fifty)
                        {
                            player.Points += 50;
                            InGame.System.Tag(player, "+50","", 80, true, false);
                        }
                        else
                        {
                            // Bad surprises are used on the player at once. Other items are only
                            // stored.
                            if (InGame.Temp.BadSurprises.Contains(this.SpecialItem))
                            {
                                player.PushItem(this.SpecialItem);
                                InGame.Map.UsingItem(player);
                            }
                            else
                            {
                                player.PushItem(this.SpecialItem);
                            }
                            
                            InGame.System.Tag(player, this.SpecialItem.ToString(), "", 60, true, false);
                        }
                        this.Terminate();
                        return;
                    }
                }
            }

            // Touching from below: everything but a Mummy is collected when there is no star, then
            // it is killed under a star or ended otherwise. A Balloon is only ended, counting
            // toward the next level through Terminate.
            if (this.SpecialItem != Surprise.Mummy)
            {
                if (this.IsCollidingWithPlayer(player, this.RealX, this.RealY + 8))
                {
                    if (player.StarCounter == 0)
                    {
                        if (this.SpecialItem != Surprise.Balloon)
                        {
                            if (this.SpecialItem == Surprise.Fifty)
                            {
                                player.Points += 50;
                                InGame.System.Tag(player, "+50", "", 80, true, false);
                            }
                            else
                            {
                                if (InGame.Temp.BadSurprises.Contains(this.SpecialItem))
                                {
                                    player.PushItem(this.SpecialItem);
                                    InGame.Map.UsingItem(player);
                                }
                                else
                                {
                                    player.PushItem(this.SpecialItem);
                                }

                                InGame.System.Tag(player, this.SpecialItem.ToString(), "", 60, true, false);
                            }
                        }
                    }

                    if (player.StarCounter > 0)
                    {
                        this.KilledByItem(player, 9);
                        if (player.StarCounter % 2 == 0)
                        {
                            InGame.Map.UntilNextLevel--;
                        }
                    }
                    else
                    {
                        this.Terminate();
                    }
                }
            }
		}
    }
}
