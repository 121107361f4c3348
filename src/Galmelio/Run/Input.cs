/*
 * Keyboard and gamepads, read once a frame. Input holds the keyboard the program (or a test) hands
 * it and the RPG-Maker trigger set; Pad and Pad2 read MonoGame's GamePad for the player each holds.
 * Where that gamepad is not connected the keyboard stands in: Enter is its Start, the arrow keys its
 * D-pad.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Galmelio.Run
{
    /// <summary>
    /// Directions of a stick, numbered like the number pad (2 down, 4 left, 6 right, 8 up).
    /// </summary>
    public enum Direction
    {
        None = 0,
        LowerLeftDiagonal = 1,
        Down = 2,
        LowerRightDiagonal = 3,
        Left = 4,
        Right = 6,
        UpperLeftDiagonal = 7,
        Up = 8,
        UpperRightDiagonal = 9
    }

    /// <summary>
    /// The RPG-Maker trigger set: each is true on the frame its key goes down.
    /// </summary>
    public class InputTriggers
    {
        public bool B;
        public bool Up;
        public bool Down;
        public bool Left;
        public bool Right;
    }

    public static class Input
    {
        private static KeyboardState current;
        private static KeyboardState previous;
        private static InputTriggers triggers = new InputTriggers();

        /// <summary>
        /// Takes this frame's keyboard, then updates Pad and Pad2.
        /// </summary>
        public static void Update(KeyboardState state)
        {
            previous = current;
            current = state;

            triggers.B = IsTriggered(Keys.Escape) || IsTriggered(Keys.X) || IsTriggered(Keys.NumPad0);
            triggers.Up = IsTriggered(Keys.Up);
            triggers.Down = IsTriggered(Keys.Down);
            triggers.Left = IsTriggered(Keys.Left);
            triggers.Right = IsTriggered(Keys.Right);

            PlayerPad.ReadGamePads();
            Pad.Player.Update();
            Pad2.Player.Update();
        }

        public static bool IsPressed(Keys key)
        {
            return current.IsKeyDown(key);
        }

        /// <summary>
        /// Down now and up the frame before.
        /// </summary>
        public static bool IsTriggered(Keys key)
        {
            return current.IsKeyDown(key) && previous.IsKeyUp(key);
        }

        public static InputTriggers RMTrigger
        {
            get { return triggers; }
        }
    }

    /// <summary>
    /// One player's gamepad, or the keyboard standing in for it.
    /// </summary>
    internal class PlayerPad
    {
        private const float DEAD_ZONE = 0.5f;

        // The four gamepads, this frame and the frame before.
        private static GamePadState[] states = new GamePadState[4];
        private static GamePadState[] previousStates = new GamePadState[4];

        public PlayerIndex Index;
        public bool IsAssigned;
        private Direction rightStickDir4;
        private Direction previousRightStickDir4;

        public PlayerPad(PlayerIndex index)
        {
            Index = index;
        }

        /// <summary>
        /// Reads the four gamepads; once a frame, before the pads' Update.
        /// </summary>
        public static void ReadGamePads()
        {
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                previousStates[(int)index] = states[(int)index];
                states[(int)index] = GamePad.GetState(index);
            }
        }

        private GamePadState current
        {
            get { return states[(int)Index]; }
        }

        private GamePadState previous
        {
            get { return previousStates[(int)Index]; }
        }

        public void Update()
        {
            previousRightStickDir4 = rightStickDir4;
            rightStickDir4 = current.IsConnected ? Dir4(current.ThumbSticks.Right) : Direction.None;
        }

        public bool IsPressed(Buttons button)
        {
            if (current.IsConnected)
                return current.IsButtonDown(button);
            return Input.IsPressed(KeyOf(button));
        }

        public bool IsTriggered(Buttons button)
        {
            if (current.IsConnected)
                return current.IsButtonDown(button) && previous.IsButtonUp(button);
            return Input.IsTriggered(KeyOf(button));
        }

        /// <summary>
        /// Start triggered on a connected gamepad that the other pad does not hold, or Enter on the
        /// keyboard: that one becomes held.
        /// </summary>
        public bool SetPlayerIndex(PlayerPad other)
        {
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (other.IsAssigned && other.Index == index)
                    continue;

                GamePadState state = states[(int)index];
                if (state.IsConnected && state.IsButtonDown(Buttons.Start) && previousStates[(int)index].IsButtonUp(Buttons.Start))
                {
                    Index = index;
                    IsAssigned = true;
                    return true;
                }
            }

            if (Input.IsTriggered(Keys.Enter))
            {
                IsAssigned = true;
                return true;
            }
            return false;
        }

        public Direction LeftStickDir8
        {
            get
            {
                if (!current.IsConnected)
                    return Direction.None;

                Vector2 stick = current.ThumbSticks.Left;
                if (stick.Length() < DEAD_ZONE)
                    return Direction.None;

                // Eight sectors of 45 degrees, counter-clockwise from Right (stick Y points up).
                int sector = (int)Math.Round(Math.Atan2(stick.Y, stick.X) / (Math.PI / 4));
                switch ((sector + 8) % 8)
                {
                    case 0: return Direction.Right;
                    case 1: return Direction.UpperRightDiagonal;
                    case 2: return Direction.Up;
                    case 3: return Direction.UpperLeftDiagonal;
                    case 4: return Direction.Left;
                    case 5: return Direction.LowerLeftDiagonal;
                    case 6: return Direction.Down;
                    default: return Direction.LowerRightDiagonal;
                }
            }
        }

        /// <summary>
        /// The right stick's direction (of four) on the frame it is pushed there, else None.
        /// </summary>
        public Direction RightStickDir4Trigger
        {
            get { return rightStickDir4 != previousRightStickDir4 ? rightStickDir4 : Direction.None; }
        }

        private static Direction Dir4(Vector2 stick)
        {
            if (stick.Length() < DEAD_ZONE)
                return Direction.None;
            if (Math.Abs(stick.X) > Math.Abs(stick.Y))
                return stick.X > 0 ? Direction.Right : Direction.Left;
            return stick.Y > 0 ? Direction.Up : Direction.Down;
        }

        /// <summary>
        /// The key standing in for a button: Enter for Start, the arrows for the D-pad.
        /// </summary>
        private static Keys KeyOf(Buttons button)
        {
            switch (button)
            {
                case Buttons.Start: return Keys.Enter;
                case Buttons.DPadUp: return Keys.Up;
                case Buttons.DPadDown: return Keys.Down;
                case Buttons.DPadLeft: return Keys.Left;
                case Buttons.DPadRight: return Keys.Right;
                default: return Keys.None;
            }
        }
    }

    /// <summary>
    /// Player 1's pad (PlayerIndex.One until Start claims another).
    /// </summary>
    public static class Pad
    {
        internal static PlayerPad Player = new PlayerPad(PlayerIndex.One);

        public static PlayerIndex ActivePlayer
        {
            get { return Player.Index; }
        }

        public static bool IsAssigned
        {
            get { return Player.IsAssigned; }
            set { Player.IsAssigned = value; }
        }

        /// <summary>
        /// A pad whose gamepad is not connected has the keyboard standing in, so it counts as
        /// connected.
        /// </summary>
        public static bool IsConnected
        {
            get { return true; }
        }

        public static bool SetPlayerIndex()
        {
            return Player.SetPlayerIndex(Pad2.Player);
        }

        public static bool IsPressed(Buttons button)
        {
            return Player.IsPressed(button);
        }

        public static bool IsTriggered(Buttons button)
        {
            return Player.IsTriggered(button);
        }

        public static Direction LeftStickDir8
        {
            get { return Player.LeftStickDir8; }
        }

        public static Direction RightStickDir4Trigger
        {
            get { return Player.RightStickDir4Trigger; }
        }
    }

    /// <summary>
    /// Player 2's pad (PlayerIndex.Two until Start claims another).
    /// </summary>
    public static class Pad2
    {
        internal static PlayerPad Player = new PlayerPad(PlayerIndex.Two);

        public static bool IsAssigned
        {
            get { return Player.IsAssigned; }
            set { Player.IsAssigned = value; }
        }

        /// <summary>
        /// A pad whose gamepad is not connected has the keyboard standing in, so it counts as
        /// connected.
        /// </summary>
        public static bool IsConnected
        {
            get { return true; }
        }

        public static bool SetPlayerIndex()
        {
            return Player.SetPlayerIndex(Pad.Player);
        }

        public static bool IsPressed(Buttons button)
        {
            return Player.IsPressed(button);
        }

        public static bool IsTriggered(Buttons button)
        {
            return Player.IsTriggered(button);
        }

        public static Direction LeftStickDir8
        {
            get { return Player.LeftStickDir8; }
        }

        public static Direction RightStickDir4Trigger
        {
            get { return Player.RightStickDir4Trigger; }
        }
    }
}
