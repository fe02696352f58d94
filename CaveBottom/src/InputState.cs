/*
 * Takes one snapshot of keyboard and gamepad state per frame and turns the change between two
 * snapshots into one-shot presses for menu actions. Update must run once per frame before any
 * query, because a press is detected only as down now and up in the previous snapshot, and a
 * second Update in the same frame would erase that edge. The one keyboard snapshot is copied into
 * all four player slots. The menu helpers pair a key with a button through IsNewPress and add
 * further keys or buttons with ||.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace CaveBottom
{
    /// <summary>
    /// The keyboard and gamepad states of this and the last update, for up to four players, and
    /// the menu actions read from them. The keyboard counts for every player.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        public void Update()
        {
            KeyboardState keyboard = Keyboard.GetState();
            for (int i = 0; i < MaxInputs; i++)
            {
                // The previous current state becomes the last state before new ones are read. On
                // the first call the last states are defaults, with every key and button up.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = keyboard;
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                // This flag is latched: it stays true after the pad is unplugged, so it records
                // that a pad was ever connected.
                if (CurrentGamePadStates[i].IsConnected)
                    GamePadWasConnected[i] = true;
            }
        }

        /// <summary>
        /// A key down now and up in the last update, for the controlling player or, with none,
        /// for any player; playerIndex tells whose.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                playerIndex = (PlayerIndex)i;
                // With no controlling player the loop stops at the first index that matches. Every
                // slot holds the same keyboard, so a key press then always reports
                // PlayerIndex.One.
                if ((controllingPlayer == null || controllingPlayer == playerIndex) &&
                    CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key))
                    return true;
            }
            // On failure playerIndex is still assigned, as an out parameter must be: it gets the
            // controlling player, or One when there is none.
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                playerIndex = (PlayerIndex)i;
                if ((controllingPlayer == null || controllingPlayer == playerIndex) &&
                    CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button))
                    return true;
            }
            playerIndex = controllingPlayer ?? PlayerIndex.One;
            return false;
        }

        private bool IsNewPress(Keys key, Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // The || short-circuits: if the key matches, the button is not checked and playerIndex
            // comes from the keyboard; otherwise the button check overwrites it.
            return IsNewKeyPress(key, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(button, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // The thumbstick direction counts as a button and, like the others, only on the frame
            // it first reads as down, so holding the stick does not repeat the move.
            return IsNewPress(Keys.Up, Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewPress(Keys.Down, Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The A button, Space or Z.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Z is checked as a key only, with no paired button.
            return IsNewPress(Keys.Space, Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Z, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The Start button or Enter.
        /// </summary>
        public bool IsMenuSelectStart(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewPress(Keys.Enter, Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The B or Back button, or Escape.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewPress(Keys.Escape, Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// The Start or Back button, or Escape.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // Escape and the Back button also count for IsMenuCancel, and Start also counts for
            // IsMenuSelectStart.
            return IsNewPress(Keys.Escape, Buttons.Start, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }
    }
}
