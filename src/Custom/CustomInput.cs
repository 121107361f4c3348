/*
 * Maps the game's eight abstract actions to keyboard keys and gamepad buttons for two players,
 * with one static class per player, and answers per-frame queries such as Jump or Confirm as plain
 * booleans. Each action is an index constant that selects the same slot in GameKeys and
 * GameButtons, so the two arrays must keep the same order and length. Player 1 reads gamepad state
 * through Pad and player 2 through Pad2, but both read the shared keyboard through Input, so each
 * class binds a different key set. Menu navigation skips the arrays and polls the arrow keys, the
 * D-pad and the right stick directly.
 */
using Galmelio.Run;
using Microsoft.Xna.Framework.Input;

namespace Galmelio.Play.Custom
{
    /// <summary>
    /// Player 1 bindings: the first gamepad plus Space, C, V, B and the arrow keys. Enter and
    /// Escape are also in CustomInput2's key list, so pressing either one fires Confirm or Cancel
    /// in both classes at once.
    /// </summary>
    public static class CustomInput1
    {
        /// <summary>
        /// Slot indices shared by GameKeys, GameButtons and the label list in WindowKeys. For
        /// example, CONFIRM is slot 0, so GameKeys[0] is Enter and GameButtons[0] is Start.
        /// </summary>
        private const int CONFIRM = 0;
        private const int CANCEL = 1;
        private const int JUMP = 2;
        private const int PUSH = 3;
        private const int ITEM = 4;
        private const int LEFT = 5;
        private const int RIGHT = 6;
        private const int SHOUT = 7;
        /// <summary>
        /// Equals the length of both binding arrays, but the arrays are not sized from it. Adding
        /// an action means growing both arrays and the WindowKeys labels together.
        /// </summary>
        private const int NB_OF_KEYS = 8;

        /// <summary>
        /// Public and mutable, so a remap applies from the next query. The LEFT and RIGHT slots
        /// hold the stick click because Left and Right read the stick's direction instead of a
        /// button. Those two slots only reach AnyKey and the key table.
        /// </summary>
        public static Buttons[] GameButtons = {
            Buttons.Start,
            Buttons.Back,
            Buttons.A,
            Buttons.X,
            Buttons.B,
            Buttons.LeftStick,
            Buttons.LeftStick,
            Buttons.Y
        };

        public static bool AnyKey
        {
            get
            {
                // The keyboard is checked first, and the getter returns at the first hit. A
                // left-stick click counts because the two LeftStick slots are scanned like any
                // other button.
                foreach (Keys key in GameKeys)
                    if (Input.IsTriggered(key)) return true;

                foreach (Buttons button in GameButtons)
                    if (Pad.IsTriggered(button)) return true;

                return false;
            }
        }

        public static bool Shout
        {
            get
            {
                return Input.IsTriggered(GameKeys[SHOUT]) ||
                       Pad.IsTriggered(GameButtons[SHOUT]);
            }
        }

        public static bool Left
        {
            get
            {
                // Uses IsPressed rather than IsTriggered, like Jump. The 8-way stick reading
                // accepts any of three left sectors: a stick pushed down-left gives
                // LowerLeftDiagonal and still counts as Left, while straight up or down counts as
                // neither Left nor Right.
                return Input.IsPressed(GameKeys[LEFT]) ||
                       Pad.LeftStickDir8 == Direction.Left ||
                       Pad.LeftStickDir8 == Direction.LowerLeftDiagonal ||
                       Pad.LeftStickDir8 == Direction.UpperLeftDiagonal;
            }
        }

        public static bool Right
        {
            get
            {
                return Input.IsPressed(GameKeys[RIGHT]) ||
                       Pad.LeftStickDir8 == Direction.Right ||
                       Pad.LeftStickDir8 == Direction.LowerRightDiagonal ||
                       Pad.LeftStickDir8 == Direction.UpperRightDiagonal;
            }
        }

        public static bool Push
        {
            get
            {
                return Input.IsTriggered(GameKeys[PUSH]) ||
                       Pad.IsTriggered(GameButtons[PUSH]);
            }
        }

        public static bool Jump
        {
            get
            {
                return Input.IsPressed(GameKeys[JUMP]) ||
                       Pad.IsPressed(GameButtons[JUMP]);
            }
        }

        public static bool Action
        {
            get
            {
                // Reads the same JUMP slot as Jump, but through IsTriggered, as Confirm, Push and
                // the other menu actions do.
                return Input.IsTriggered(GameKeys[JUMP]) ||
                       Pad.IsTriggered(GameButtons[JUMP]);
            }
        }

        public static bool SpecialItem
        {
            get
            {
                return Input.IsTriggered(GameKeys[ITEM]) ||
                       Pad.IsTriggered(GameButtons[ITEM]);
            }
        }

        public static bool Confirm
        {
            get
            {
                return Input.IsTriggered(GameKeys[CONFIRM]) ||
                       Pad.IsTriggered(GameButtons[CONFIRM]);
            }
        }

        public static bool Cancel
        {
            get
            {
                // Input.RMTrigger is not tied to either player's bindings, so its B flag makes
                // Cancel true in both classes.
                return Input.RMTrigger.B ||
                       Input.IsTriggered(GameKeys[CANCEL]) ||
                       Pad.IsTriggered(GameButtons[CANCEL]);
            }
        }

        public static bool TriggerDown
        {
            get
            {
                // Navigation ignores GameKeys and reads the arrow keys, the D-pad and a 4-way
                // right-stick reading directly. Only one of the four sources has to match.
                return Input.RMTrigger.Down ||
                       Input.IsTriggered(Keys.Down) ||
                       Pad.RightStickDir4Trigger == Direction.Down ||
                       Pad.IsTriggered(Buttons.DPadDown);
            }
        }

        public static bool TriggerUp
        {
            get
            {
                return Input.RMTrigger.Up ||
                       Input.IsTriggered(Keys.Up) ||
                       Pad.RightStickDir4Trigger == Direction.Up ||
                       Pad.IsTriggered(Buttons.DPadUp);
            }
        }

        public static bool TriggerLeft
        {
            get
            {
                // In this class Keys.Left is also GameKeys[LEFT], so one held arrow key both moves
                // the player and, through IsTriggered, navigates.
                return Input.RMTrigger.Left ||
                       Input.IsTriggered(Keys.Left) ||
                       Pad.RightStickDir4Trigger == Direction.Left ||
                       Pad.IsTriggered(Buttons.DPadLeft);
            }
        }

        public static bool TriggerRight
        {
            get
            {
                return Input.RMTrigger.Right ||
                       Input.IsTriggered(Keys.Right) ||
                       Pad.RightStickDir4Trigger == Direction.Right ||
                       Pad.IsTriggered(Buttons.DPadRight);
            }
        }

        /// <summary>
        /// Declared after the properties, but as a static field initializer it is assigned before
        /// any property can read it.
        /// </summary>
        public static Keys[] GameKeys =
                {
                    Keys.Enter,
                    Keys.Escape,
                    Keys.Space,
                    Keys.C,
                    Keys.V,
                    Keys.Left,
                    Keys.Right,
                    Keys.B
                };
    }

    /// <summary>
    /// Player 2 mirror of CustomInput1. It reads Pad2 and binds Delete, End, PageDown and numpad 4,
    /// 6 and 5, which keeps it apart from player 1 on the shared keyboard except for Enter and
    /// Escape.
    /// </summary>
    public static class CustomInput2
    {
        private const int CONFIRM = 0;
        private const int CANCEL = 1;
        private const int JUMP = 2;
        private const int PUSH = 3;
        private const int ITEM = 4;
        private const int LEFT = 5;
        private const int RIGHT = 6;
        private const int SHOUT = 7;
        private const int NB_OF_KEYS = 8;

        public static Buttons[] GameButtons = {
            Buttons.Start,
            Buttons.Back,
            Buttons.A,
            Buttons.X,
            Buttons.B,
            Buttons.LeftStick,
            Buttons.LeftStick,
            Buttons.Y
        };

        public static bool AnyKey
        {
            get
            {
                foreach (Keys key in GameKeys)
                    if (Input.IsTriggered(key)) return true;

                // Scans Pad2, not Pad, so only the second gamepad's buttons count here.
                foreach (Buttons button in GameButtons)
                    if (Pad2.IsTriggered(button)) return true;

                return false;
            }
        }

        public static bool Shout
        {
            get
            {
                return Input.IsTriggered(GameKeys[SHOUT]) ||
                       Pad2.IsTriggered(GameButtons[SHOUT]);
            }
        }

        public static bool Left
        {
            get
            {
                // NumPad4 and NumPad6 steer player 2. The stick test is the same as player 1's,
                // applied to Pad2.
                return Input.IsPressed(GameKeys[LEFT]) ||
                       Pad2.LeftStickDir8 == Direction.Left ||
                       Pad2.LeftStickDir8 == Direction.LowerLeftDiagonal ||
                       Pad2.LeftStickDir8 == Direction.UpperLeftDiagonal;
            }
        }

        public static bool Right
        {
            get
            {
                return Input.IsPressed(GameKeys[RIGHT]) ||
                       Pad2.LeftStickDir8 == Direction.Right ||
                       Pad2.LeftStickDir8 == Direction.LowerRightDiagonal ||
                       Pad2.LeftStickDir8 == Direction.UpperRightDiagonal;
            }
        }

        public static bool Push
        {
            get
            {
                return Input.IsTriggered(GameKeys[PUSH]) ||
                       Pad2.IsTriggered(GameButtons[PUSH]);
            }
        }

        public static bool Jump
        {
            get
            {
                return Input.IsPressed(GameKeys[JUMP]) ||
                       Pad2.IsPressed(GameButtons[JUMP]);
            }
        }

        public static bool Action
        {
            get
            {
                return Input.IsTriggered(GameKeys[JUMP]) ||
                       Pad2.IsTriggered(GameButtons[JUMP]);
            }
        }

        public static bool SpecialItem
        {
            get
            {
                return Input.IsTriggered(GameKeys[ITEM]) ||
                       Pad2.IsTriggered(GameButtons[ITEM]);
            }
        }

        public static bool Confirm
        {
            get
            {
                return Input.IsTriggered(GameKeys[CONFIRM]) ||
                       Pad2.IsTriggered(GameButtons[CONFIRM]);
            }
        }

        public static bool Cancel
        {
            get
            {
                return Input.RMTrigger.B ||
                       Input.IsTriggered(GameKeys[CANCEL]) ||
                       Pad2.IsTriggered(GameButtons[CANCEL]);
            }
        }

        public static bool TriggerLeft
        {
            get
            {
                // The arrow keys and RMTrigger are shared with CustomInput1, so a keyboard arrow
                // navigates for both players at once.
                return Input.RMTrigger.Left ||
                       Input.IsTriggered(Keys.Left) ||
                       Pad2.RightStickDir4Trigger == Direction.Left ||
                       Pad2.IsTriggered(Buttons.DPadLeft);
            }
        }

        public static bool TriggerRight
        {
            get
            {
                return Input.RMTrigger.Right ||
                       Input.IsTriggered(Keys.Right) ||
                       Pad2.RightStickDir4Trigger == Direction.Right ||
                       Pad2.IsTriggered(Buttons.DPadRight);
            }
        }

        public static bool TriggerDown
        {
            get
            {
                return Input.RMTrigger.Down ||
                       Input.IsTriggered(Keys.Down) ||
                       Pad2.RightStickDir4Trigger == Direction.Down ||
                       Pad2.IsTriggered(Buttons.DPadDown);
            }
        }

        public static bool TriggerUp
        {
            get
            {
                return Input.RMTrigger.Up ||
                       Input.IsTriggered(Keys.Up) ||
                       Pad2.RightStickDir4Trigger == Direction.Up ||
                       Pad2.IsTriggered(Buttons.DPadUp);
            }
        }

        /// <summary>
        /// Follows the same slot constants: Delete is JUMP, End is PUSH, PageDown is ITEM and
        /// NumPad5 is SHOUT.
        /// </summary>
        public static Keys[] GameKeys =
                {
                    Keys.Enter,
                    Keys.Escape,
                    Keys.Delete,
                    Keys.End,
                    Keys.PageDown,
                    Keys.NumPad4,
                    Keys.NumPad6,
                    Keys.NumPad5
                };
    }
}
