// Stand-in for the Xbox 360 controller that Controller reads. It hands on to MonoGame's pad when
// one is connected; otherwise it reads the keyboard as a pad: arrows = left stick, I/J/K/L = right
// stick, Space/Enter = A, Escape/Back = B, X, Y, E/Q = right/left trigger, Shift = right shoulder.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LGM_Game
{
    public static class GamePad
    {
        static readonly GamePadState?[] testStates = new GamePadState?[4];

        /// <summary>For tests only: the state returned for that player until set back to null.</summary>
        internal static void SetState(PlayerIndex player, GamePadState? state)
        {
            testStates[(int)player] = state;
        }

        public static GamePadState GetState(PlayerIndex player)
        {
            if (testStates[(int)player].HasValue)
                return testStates[(int)player].Value;
            GamePadState pad = Microsoft.Xna.Framework.Input.GamePad.GetState(player);
            if (pad.IsConnected)
                return pad;

            KeyboardState keys = Keyboard.GetState();
            Vector2 left = Stick(keys, Keys.Left, Keys.Right, Keys.Down, Keys.Up);
            Vector2 right = Stick(keys, Keys.J, Keys.L, Keys.K, Keys.I);
            Buttons buttons = 0;
            if (keys.IsKeyDown(Keys.Space) || keys.IsKeyDown(Keys.Enter)) buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.Escape) || keys.IsKeyDown(Keys.Back)) buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;
            if (keys.IsKeyDown(Keys.LeftShift) || keys.IsKeyDown(Keys.RightShift)) buttons |= Buttons.RightShoulder;
            return new GamePadState(new GamePadThumbSticks(left, right),
                new GamePadTriggers(keys.IsKeyDown(Keys.Q) ? 1f : 0f, keys.IsKeyDown(Keys.E) ? 1f : 0f),
                new GamePadButtons(buttons), new GamePadDPad());
        }

        static Vector2 Stick(KeyboardState keys, Keys left, Keys right, Keys down, Keys up)
        {
            return new Vector2((keys.IsKeyDown(right) ? 1 : 0) - (keys.IsKeyDown(left) ? 1 : 0),
                               (keys.IsKeyDown(up) ? 1 : 0) - (keys.IsKeyDown(down) ? 1 : 0));
        }
    }
}
