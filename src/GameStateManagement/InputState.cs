/*
 * Keeps this frame's and the last frame's keyboard and gamepad states for four player slots, so
 * that a "new press" means down now and up one frame earlier. Update must run once per frame
 * before any query. Every query ends in IsNewKeyPress or IsNewButtonPress, which check one player,
 * or players One to Four in turn when the player is null. Each menu action pairs keys with
 * buttons: select is Space/A or Enter/Start, cancel is Escape/B or Back, and each direction takes
 * an arrow key, the d-pad or the left thumbstick.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Reads the keyboard and the gamepads once a frame and answers the menu questions: was this
    /// key or button newly pressed, by which player.
    /// </summary>
    public class InputState
    {
        /// <summary>
        /// One slot per PlayerIndex One to Four; queries index the arrays by casting the
        /// PlayerIndex to int.
        /// </summary>
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];

        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                // Copying current into last before reading fresh states is what makes a held key
                // count only once: it is new only on the first frame it is down.
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                // Keyboard.GetState takes no player, so all four keyboard slots hold the same
                // state; with no controlling player, a key press is always credited to player One.
                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = LGM_Game.GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// With a null controllingPlayer any player's press counts, and playerIndex tells whose.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }
            // Short-circuiting stops at the first player with a new press. Each failing call still
            // assigns playerIndex, so a false result leaves it as Four.
            return IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Four, out playerIndex);
        }

        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }
            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        bool IsNewPress(Keys key, Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // The key is checked before the button. If neither is new, playerIndex keeps what the
            // button check assigned.
            return IsNewKeyPress(key, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(button, controllingPlayer, out playerIndex);
        }

        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewPress(Keys.Space, Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewPress(Keys.Enter, Buttons.Start, controllingPlayer, out playerIndex);
        }

        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            // Back has no keyboard counterpart; Escape is paired with B.
            return IsNewPress(Keys.Escape, Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, controllingPlayer);
        }

        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, controllingPlayer);
        }

        public bool IsMenuLeft(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, controllingPlayer);
        }

        public bool IsMenuRight(PlayerIndex? controllingPlayer)
        {
            return IsMenuMove(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, controllingPlayer);
        }

        bool IsMenuMove(Keys key, Buttons pad, Buttons stick, PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            // The thumbstick direction is read as a button, so one push moves the selection one
            // step and holding it does not repeat. The player who pressed is discarded because
            // movement does not need it.
            return IsNewPress(key, pad, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(stick, controllingPlayer, out playerIndex);
        }
    }
}
