/*
 * Reads one gamepad each frame and turns it into a cursor and a set of button queries.
 * updateController must run every frame before the queries: it keeps this frame's and last frame's
 * state, moves the cursor with the left stick, clamps it to the view and rebuilds the target box.
 * The queries only read the stored state, except select, which also starts a debounce.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace LGM_Game
{
    public class Controller
    {
        /// <summary>
        /// Target box around the cursor, rebuilt by each update as a 30×30 square inset 10 px from
        /// the cursor position.
        /// </summary>
        BoundingBox cursor;
        bool bLocked;
        int targetIndex;

        GamePadState lastGamePadState;
        GamePadState currentGamePadState;

        /// <summary>
        /// Gamepad read by updateController; as an enum field it starts at PlayerIndex.One.
        /// </summary>
        public PlayerIndex activePlayer;

        Vector2 cursorPosition;

        /// <summary>
        /// Time left before select may fire again.
        /// </summary>
        TimeSpan selectWait;
        /// <summary>
        /// Horizontal scroll of the view; its absolute value shifts both X clamps.
        /// </summary>
        int cursorOffset;
        Vector2 resolution;
        /// <summary>
        /// Map size set through mapSize; only Y is read, in the lower clamp.
        /// </summary>
        Vector2 worldBounds;

        public Controller()
        {
            resolution = new Vector2(1280, 720);
            cursorPosition = new Vector2(625,345);

            cursor = new BoundingBox(Vector3.Zero, new Vector3(30, 30, 0));

            selectWait = TimeSpan.Zero;
        }

        public Vector2 position { get { return cursorPosition; } }

        public BoundingBox targetArea { get { return cursor; } }

        public bool targetLocked { get { return bLocked; } set { bLocked = value; } }

        public int targetNumber { get { return targetIndex; } set { targetIndex = value; } }

        public Vector2 mapSize { set { worldBounds = value; } }

        public int offset { get { return cursorOffset; } set { cursorOffset = value; } }


        public void updateController(GameTime gameTime)
        {
            if (selectWait > TimeSpan.Zero)
            {
                selectWait = selectWait.Subtract(gameTime.ElapsedGameTime);
            }

            lastGamePadState = currentGamePadState;
            currentGamePadState = GamePad.GetState(activePlayer);

            // Stick up is positive but screen Y grows downward, hence the subtraction; full tilt
            // moves the cursor 8 px per frame.
            cursorPosition.Y -= cursorY();
            cursorPosition.X += cursorX();

            // The margin is 5% of 1280, which is 64 px, so X stays between |offset| + 64 and
            // |offset| + 1166.
            if (cursorPosition.X < Math.Abs(cursorOffset) + resolution.X * 0.05f)
            {
                cursorPosition.X = Math.Abs(cursorOffset) + resolution.X * 0.05f;
            }
            if (cursorPosition.X > Math.Abs(cursorOffset) + 1230 - resolution.X * 0.05f)
            {
                cursorPosition.X = Math.Abs(cursorOffset) + 1230 - resolution.X * 0.05f;
            }

            // The top margin is 5% of 720, which is 36 px.
            if (cursorPosition.Y < resolution.Y * 0.05f)
            {
                cursorPosition.Y = resolution.Y * 0.05f;
            }
            // The test uses the map height, but the clamp sets Y to 720 − 50 − 36 = 634. mapSize
            // must be set first: with worldBounds at zero the test always passes and Y stays at
            // 634.
            if (cursorPosition.Y + 50 > worldBounds.Y - resolution.Y * 0.05f)
            {
                cursorPosition.Y = 720 - 50 - resolution.Y * 0.05f;
            }

            cursor.Min = new Vector3(cursorPosition.X + 10, cursorPosition.Y + 10, 0);
            cursor.Max = new Vector3(cursorPosition.X + 40, cursorPosition.Y + 40, 0);
        }

        public float cursorY()
        {
            return currentGamePadState.ThumbSticks.Left.Y * 8;
        }

        public float cursorX()
        {
            return currentGamePadState.ThumbSticks.Left.X * 8;
        }

        public bool rightStickClick()
        {
            return currentGamePadState.IsButtonDown(Buttons.RightStick);
        }

        public float rightStickAngleDeg()
        {
            float X, Y;
            X = currentGamePadState.ThumbSticks.Right.X;
            Y = currentGamePadState.ThumbSticks.Right.Y;
            Vector2 tVec = new Vector2(X, Y);
            // Atan2 takes X first, so the angle is measured clockwise from stick-up: right gives
            // 90, left −90, down 180, and a centred stick gives 0.
            float angle = (float)Math.Atan2(tVec.X, tVec.Y);
            float angleDeg = MathHelper.ToDegrees(angle);
            return angleDeg;
        }

        /// <summary>
        /// The right stick is scaled by 12 horizontally and by 4 vertically.
        /// </summary>
        public float rightStickX()
        {
            return currentGamePadState.ThumbSticks.Right.X * 12;
        }

        public float rightStickY()
        {
            return currentGamePadState.ThumbSticks.Right.Y * 4;
        }

        /// <summary>
        /// Fires while A is held, then blocks for 2,500,000 ticks, which is 0.25 s; the wait only
        /// drains in updateController.
        /// </summary>
        public bool select()
        {
            if (selectWait > TimeSpan.Zero)
            {
                return false;
            }
            bool bSelect = false;
            if (currentGamePadState.IsButtonDown(Buttons.A))
            {
                bSelect = true;
                selectWait = new TimeSpan(2500000);
            }

            return bSelect;
        }

        /// <summary>
        /// True on the frame Y is released, found by comparing last frame's state with this one.
        /// </summary>
        public bool yButton()
        {
            if (lastGamePadState.IsButtonDown(Buttons.Y) && !currentGamePadState.IsButtonDown(Buttons.Y))
            {
                return true;
            }

            return false;
        }

        public bool rightTrigger()
        {
            // Any trigger pressure above zero counts as pressed.
            if (currentGamePadState.Triggers.Right > 0f)
            {
                return true;
            }

            return false;
        }

        public bool leftTrigger()
        {
            if (currentGamePadState.Triggers.Left > 0f)
            {
                return true;
            }

            return false;
        }

        public bool rightShoulder()
        {
            return currentGamePadState.IsButtonDown(Buttons.RightShoulder);
        }

    }
}
