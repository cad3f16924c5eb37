/*
 * Runs the in-game heads-up display: a radial action picker, a score console, two sliding doors
 * over a safe-area frame, a pause icon and a minimap. The constructor loads every texture, font
 * and sound from the given ContentManager and takes an array of per-action use counts. Each frame,
 * updateHud advances the door countdown, reads the right shoulder and right stick to change
 * selectedIndex, and stores the pause flag. The draw methods then render from that state.
 * actionUsed spends one use of the selected action, and the alien counters are set from outside
 * and only read when the score console is drawn.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LGM_Game
{
    /// <summary>
    /// Holds the HUD state for one level; action slots 0 to 6 follow the caller's count array, and
    /// slot 7 is always present.
    /// </summary>
    class Hud
    {
        /// <summary>
        /// Selected action slot, 0 to 7, or -1 when nothing is selected; it starts at 3 and becomes
        /// -1 when the selected action's uses run out.
        /// </summary>
        int selectedIndex;
        /// <summary>
        /// Read-only view of the selected slot, so callers see -1 while nothing is selected.
        /// </summary>
        public int actionIndex
        {
            get { return selectedIndex; }
        }

        #region actionIcons
        private Texture2D[] actionIcons;            // 0-5 mirror availableActions  6 materialise 7 suicide
        private Texture2D actionSelector;
        private Texture2D emptyIcon;
        /// <summary>
        /// One animated icon per slot; a slot from 0 to 6 stays null when its starting count is
        /// zero, so every access is guarded by actionAvailable.
        /// </summary>
        private AnimatingSprite[] actionIconSprites;
        #endregion

        /// <summary>
        /// Copied from the flag passed to updateHud and read by drawPauseIcon.
        /// </summary>
        bool bPaused;
        AnimatingSprite pauseIcon;

        #region safe area SprotMap
        private Texture2D[] doors;
        /// <summary>
        /// Only X changes; the left door is drawn shifted by minus this offset and the right door
        /// by plus it, so the two slide apart.
        /// </summary>
        private Vector2 doorOffset;
        /// <summary>
        /// Delay before the doors start to open, counted down by elapsed game time in updateHud.
        /// </summary>
        private TimeSpan doorWaitTime;
        #endregion
        /// <summary>
        /// True only while the right shoulder is held; it picks the open or closed drawing of the
        /// action picker and makes the opening sound play once per press.
        /// </summary>
        bool bOpen;
        // score console
        private Texture2D scoreConsole;

        private Texture2D safeArea;
        // fonts
        private SpriteFont actionInfoFont;
        private SpriteFont consoleInfoFont;

        /// <summary>
        /// Filled by drawActionsOpen with the final draw position of each of the 8 slots.
        /// </summary>
        private Vector2[] actionPositions;

        /// <summary>
        /// The same array object the constructor received, so decrements in actionUsed are visible
        /// to the code that passed it in.
        /// </summary>
        private int[] availableActions;

        private int _aliensOut;
        private int _aliensIn;
        private int _aliensReq;
        private int _aliensTotal;

        public int aliensOut
        {
            get { return _aliensOut; }
            set { _aliensOut = value; }
        }
        public int aliensIn
        {
            get { return _aliensIn; }
            set { _aliensIn = value; }
        }
        public int aliensRequired
        {
            get { return _aliensReq; }
            set { _aliensReq = value; }
        }
        public int aliensTotal
        {
            get { return _aliensTotal; }
            set { _aliensTotal = value; }
        }

        private SoundEffect sfxActionsOpen;
        private SoundEffect sfxActionsChange;

        /// <summary>
        /// actions must have at least 7 entries, because indices 0 to 6 are read here; a positive
        /// count loads the animated sprite, and zero or less loads only the blank icon.
        /// </summary>
        public Hud(ContentManager content, int[] actions)
        {
            actionSelector = content.Load<Texture2D>("actionIcons/Icon_Glow");
            actionIcons = new Texture2D[8];
            actionPositions = new Vector2[8];
            actionIconSprites = new AnimatingSprite[8];

            // load doors
            doors = new Texture2D[2];
            doors[0] = content.Load<Texture2D>("HUD/Door_LH");
            doors[1] = content.Load<Texture2D>("HUD/Door_RH");
            doorOffset = new Vector2(0, 0);
            // Three seconds before the doors begin to slide.
            doorWaitTime = new TimeSpan(0, 0, 3);

            // pause
            SpriteAnimation pauseAnimation = new SpriteAnimation(1050, 150, 7, 0, 0);
            pauseIcon = new AnimatingSprite();
            pauseIcon.Animations.Add("Pause", pauseAnimation);
            pauseIcon.Position = new Vector2(70, 600);
            pauseIcon.Texture = content.Load<Texture2D>("HUD/Pause_Sheet");
            pauseIcon.Animations["Pause"].FramesPerSecond = 7;
            pauseIcon.CurrentAnimation = "Pause";
            pauseIcon.StartAnimation();

            #region actions
            // For every slot from 0 to 6, the sprite is created only when the count is positive,
            // which is what later lets actionAvailable stand in for a null check.
            if (actions[0] > 0)
            {
                SpriteAnimation anim = new SpriteAnimation(960, 192, 5, 0, 0);
                actionIconSprites[0] = new AnimatingSprite();
                actionIconSprites[0].Animations.Add("Drill", anim);
                actionIconSprites[0].Position = Vector2.Zero;
                actionIconSprites[0].Texture = content.Load<Texture2D>("actionIcons/Icon_Drill_SpriteSheet");
                actionIconSprites[0].Animations["Drill"].FramesPerSecond = 5;
                actionIconSprites[0].CurrentAnimation = "Drill";
                actionIconSprites[0].StartAnimation();
                actionIcons[0] = content.Load<Texture2D>("actionIcons/Icon_Drill");
            }
            else { actionIcons[0] = content.Load<Texture2D>("actionIcons/Icon_Blank"); }
            if (actions[1] > 0)
            {
                SpriteAnimation anim = new SpriteAnimation(2496, 192, 13, 0, 0);
                actionIconSprites[1] = new AnimatingSprite();
                actionIconSprites[1].Animations.Add("Block", anim);
                actionIconSprites[1].Position = Vector2.Zero;
                actionIconSprites[1].Texture = content.Load<Texture2D>("actionIcons/Icon_Stop_SpriteSheet");
                actionIconSprites[1].Animations["Block"].FramesPerSecond = 9;
                actionIconSprites[1].CurrentAnimation = "Block";
                actionIconSprites[1].StartAnimation();
                actionIcons[1] = content.Load<Texture2D>("actionIcons/Icon_Stop");
            }
            else { actionIcons[1] = content.Load<Texture2D>("actionIcons/Icon_Blank"); }
            if (actions[2] > 0)
            {
                SpriteAnimation anim = new SpriteAnimation(960, 192, 5, 0, 0);
                actionIconSprites[2] = new AnimatingSprite();
                actionIconSprites[2].Animations.Add("Bomb", anim);
                actionIconSprites[2].Position = Vector2.Zero;
                actionIconSprites[2].Texture = content.Load<Texture2D>("actionIcons/Icon_Bomb_SpriteSheet");
                actionIconSprites[2].Animations["Bomb"].FramesPerSecond = 9;
                actionIconSprites[2].CurrentAnimation = "Bomb";
                actionIconSprites[2].StartAnimation();
                actionIcons[2] = content.Load<Texture2D>("actionIcons/Icon_Bomb");
            }
            else { actionIcons[2] = content.Load<Texture2D>("actionIcons/Icon_Blank"); }
            if (actions[3] > 0)
            {
                SpriteAnimation anim = new SpriteAnimation(1920, 192, 10, 0, 0);
                actionIconSprites[3] = new AnimatingSprite();
                actionIconSprites[3].Animations.Add("Laser", anim);
                actionIconSprites[3].Position = Vector2.Zero;
                actionIconSprites[3].Texture = content.Load<Texture2D>("actionIcons/Icon_LaserCanon_SpriteSheet");
                actionIconSprites[3].Animations["Laser"].FramesPerSecond = 9;
                actionIconSprites[3].CurrentAnimation = "Laser";
                actionIconSprites[3].StartAnimation();
                actionIcons[3] = content.Load<Texture2D>("actionIcons/Icon_Laser");
            }
            else { actionIcons[3] = content.Load<Texture2D>("actionIcons/Icon_Blank"); }
            if (actions[4] > 0)
            {
                SpriteAnimation anim = new SpriteAnimation(3072, 192, 16, 0, 0);
                actionIconSprites[4] = new AnimatingSprite();
                actionIconSprites[4].Animations.Add("JetPack", anim);
                actionIconSprites[4].Position = Vector2.Zero;
                actionIconSprites[4].Texture = content.Load<Texture2D>("actionIcons/Icon_JetPack_SpriteSheet");
                actionIconSprites[4].Animations["JetPack"].FramesPerSecond = 9;
                actionIconSprites[4].CurrentAnimation = "JetPack";
                actionIconSprites[4].StartAnimation();
                actionIcons[4] = content.Load<Texture2D>("actionIcons/Icon_JetPack");
            }
            else { actionIcons[4] = content.Load<Texture2D>("actionIcons/Icon_Blank"); }
            if (actions[5] > 0)
            {
                SpriteAnimation anim = new SpriteAnimation(2112, 192, 11, 0, 0);
                actionIconSprites[5] = new AnimatingSprite();
                actionIconSprites[5].Animations.Add("Climb", anim);
                actionIconSprites[5].Position = Vector2.Zero;
                actionIconSprites[5].Texture = content.Load<Texture2D>("actionIcons/Icon_Climb_SpriteSheet");
                actionIconSprites[5].Animations["Climb"].FramesPerSecond = 9;
                actionIconSprites[5].CurrentAnimation = "Climb";
                actionIconSprites[5].StartAnimation();
                actionIcons[5] = content.Load<Texture2D>("actionIcons/Icon_Climb");
            }
            else { actionIcons[5] = content.Load<Texture2D>("actionIcons/Icon_Blank"); }
            if (actions[6] > 0)
            {
                SpriteAnimation anim = new SpriteAnimation(3264, 192, 17, 0, 0);
                actionIconSprites[6] = new AnimatingSprite();
                actionIconSprites[6].Animations.Add("Materialise", anim);
                actionIconSprites[6].Position = Vector2.Zero;
                actionIconSprites[6].Texture = content.Load<Texture2D>("actionIcons/Icon_BlockMaterialize_SpriteSheet");
                actionIconSprites[6].Animations["Materialise"].FramesPerSecond = 9;
                actionIconSprites[6].CurrentAnimation = "Materialise";
                actionIconSprites[6].StartAnimation();
                actionIcons[6] = content.Load<Texture2D>("actionIcons/Icon_Materialise");
            }
            else { actionIcons[6] = content.Load<Texture2D>("actionIcons/Icon_Blank"); }
            {
                SpriteAnimation anim = new SpriteAnimation(3456, 192, 18, 0, 0);
                actionIconSprites[7] = new AnimatingSprite();
                actionIconSprites[7].Animations.Add("Suicide", anim);
                actionIconSprites[7].Position = Vector2.Zero;
                actionIconSprites[7].Texture = content.Load<Texture2D>("actionIcons/Icon_Suicide_SpriteSheet");
                actionIconSprites[7].Animations["Suicide"].FramesPerSecond = 9;
                actionIconSprites[7].CurrentAnimation = "Suicide";
                actionIconSprites[7].StartAnimation();
                actionIcons[7] = content.Load<Texture2D>("actionIcons/Icon_Materialise");
            }
            #endregion
            emptyIcon = content.Load<Texture2D>("actionIcons/Icon_Blank");

            actionInfoFont = content.Load<SpriteFont>(@"GameFonts\actionInfo");
            consoleInfoFont = content.Load<SpriteFont>(@"GameFonts\consoleInfo");

            // score console
            scoreConsole = content.Load<Texture2D>("HUD/ScoreConsole");

            safeArea = content.Load<Texture2D>("HUD/SafeFrame");

            availableActions = actions;
            // Slot 3 is preselected, but it is drawn and animated only if its count is positive.
            selectedIndex = 3;

            sfxActionsOpen = content.Load<SoundEffect>(@"Audio/actions_open");
            sfxActionsChange = content.Load<SoundEffect>(@"Audio/actions_change");
        }
        /// <summary>
        /// action available?
        /// </summary>
        /// <param name="action">action index</param>
        /// <returns>action index if available, else -1</returns>
        private int actionAvailable(int action)
        {
            // -1, the "nothing selected" value, maps to -1 without touching the array.
            if (action < 0) { return -1; }
            if (action == 7) { return 7; } // suicide - unlimited
            // Callers must pass 0 to 7, or an index within availableActions.
            if (availableActions[action] > 0) { return action; }
            else { return -1; }
        }
        private int actionNumberAvailable(int action)
        {
            // Slot 7 and "no action" report 0 uses, so the open picker shows 0 for them.
            if (action == 7 || action == -1) { return 0; } // suicide/no action - should not get run but its a failsafe
            if (availableActions[action] > 0) { return availableActions[action]; }
            else { return 0; }
        }
        /// <summary>
        /// decrements the current selectedIndex action
        /// </summary>
        public void actionUsed()
        {
            // Stops the decrement when the selection lies past the end of the count array, for
            // example slot 7 when only 7 counts were given.
            if (selectedIndex >= availableActions.Length) { return; }
            availableActions[selectedIndex]--;
            // When the last use is spent, the slot's icon becomes blank and the selection is
            // cleared, so actionAvailable then fails for this slot and its sprite is no longer
            // updated or drawn.
            if (availableActions[selectedIndex] <= 0)
            {
                actionIcons[selectedIndex] = emptyIcon;
                selectedIndex = -1;
            }
        }
        /// <summary>
        /// Returns the replacement slot if it is available, otherwise keeps current; the change
        /// sound plays only when the selection actually moves.
        /// </summary>
        private int changeAction(int current, int replacement)
        {
            if (actionAvailable(replacement) >= 0)
            {
                if (current != replacement) { sfxActionsChange.Play(); }
                return actionAvailable(replacement);
            }
            return current;
        }
        /// <summary>
        /// update hud
        /// </summary>
        /// <param name="controller">controller instance</param>
        public void updateHud(GameTime gameTime, Controller controller, bool bPaused)
        {
            // doors 8px per frame
            if (doorWaitTime > TimeSpan.Zero) { doorWaitTime = doorWaitTime.Subtract(gameTime.ElapsedGameTime); }
            // Once the whole wait has run out, the doors move 8px per update until 1280px apart.
            if (doorWaitTime <= TimeSpan.Zero)
            {
                // Starting from 0, it takes 160 updates of 8px to reach 1280, after which the
                // offset stays at 1280.
                if (doorOffset.X < 1280)
                {
                    doorOffset.X += 8;
                }
            }
            if (controller.rightShoulder())
            {
                // Plays only on the update where the picker goes from closed to open, not on every
                // held frame.
                if (!bOpen) { sfxActionsOpen.Play(); }
                bOpen = true;
                // actions
                float angle = controller.rightStickAngleDeg();
                //6 7 0 1 2 3 4 5
                if (angle > 0f)
                {
                    // Each sector is about 45 degrees wide and maps to one slot through
                    // changeAction, so an unavailable slot leaves the selection unchanged. Angles
                    // that fall in no range, such as exactly 0 or a fraction between two integer
                    // bounds like 23.5, also leave it unchanged.
                    if (angle >= 0f && angle <= 23f)
                    { selectedIndex = changeAction(selectedIndex, 6); }
                    if (angle >= 24f && angle <= 68f)
                    { selectedIndex = changeAction(selectedIndex, 7); }
                    if (angle >= 69f && angle <= 113f)
                    { selectedIndex = changeAction(selectedIndex, 0); }
                    if (angle >= 114f && angle <= 158f)
                    { selectedIndex = changeAction(selectedIndex, 1); }
                    if (angle >= 159f && angle <= 180f)
                    { selectedIndex = changeAction(selectedIndex, 2); }
                }
                else
                {
                    if (angle >= -180f && angle <= -159f)
                    { selectedIndex = changeAction(selectedIndex, 2); }
                    if (angle >= -158f && angle <= -114f)
                    { selectedIndex = changeAction(selectedIndex, 3); }
                    if (angle >= -113f && angle <= -69f)
                    { selectedIndex = changeAction(selectedIndex, 4); }
                    if (angle >= -68f && angle <= -24f)
                    { selectedIndex = changeAction(selectedIndex, 5); }
                    // Straight up, left of centre: the same icon as the 0..23 sector.
                    if (angle >= -23f && angle <= -1f)
                    { selectedIndex = changeAction(selectedIndex, 6); }
                }
            }
            else
            {
                bOpen = false;
            }
            // Only the selected sprite is advanced; if nothing is selected, actionAvailable(-1) is
            // -1, so no array index is used.
            if (actionAvailable(selectedIndex) >= 0) { actionIconSprites[selectedIndex].Update(gameTime); }

            // Assigns the field and tests it in one step, so the pause animation runs only while
            // paused.
            if ((this.bPaused = bPaused) == true) { pauseIcon.Update(gameTime); }
        }

        private void positionSelector(Controller controller)
        {
        }
        #region draw members

        public void drawActions(SpriteBatch spriteBatch)
        {
            if (bOpen)
            {
                drawActionsOpen(spriteBatch);
            }
            else
            {
                drawActionsClosed(spriteBatch);
            }
        }
        /// <summary>
        /// draw actions
        /// </summary>
        public void drawActionsOpen(SpriteBatch spriteBatch)
        {
            // Places the 8 slots on a circle of radius 120 whose reference point is (1110, 580).
            // The origin is shifted by the radius to (990, 460) before the circle is laid out.
            int rad = 120;
            Vector2 origin = new Vector2(1110, 580);

            origin.X -= rad;
            origin.Y -= rad;
            float angle;
            Vector2 pos = Vector2.Zero;
            // Slot index is the angle divided by 45. For example, i = 0 gives (120, 0) + (990,
            // 460) = (1110, 460); i = 90 gives (990, 580), below the centre, because screen Y
            // grows downward.
            for (int i = 0; i < 360; i += 45)
            {
                int iIndex = i / 45;

                angle = i * ((float)Math.PI / 180);
                pos.X = rad * (float)Math.Cos(angle);
                pos.Y = rad * (float)Math.Sin(angle);
                pos += origin;
                // Unselected icons are drawn at 0.25 scale and moved by 24px; the selected icon is
                // drawn at 0.5 scale and moved by 12px.
                if (iIndex != selectedIndex) // not selected
                {
                    pos += new Vector2(24, 24);
                    if (actionAvailable(iIndex) >= 0)
                    {
                        actionIconSprites[iIndex].Position = pos;
                        // Reset is called on every unselected icon's current animation on every
                        // draw, while updateHud only advances the selected one.
                        actionIconSprites[iIndex].Animations[actionIconSprites[iIndex].CurrentAnimation].Reset();
                        actionIconSprites[iIndex].Draw(spriteBatch, 0.25f, false);
                    }
                    else
                    {
                        // Unavailable slots show the blank icon at the same small scale.
                        spriteBatch.Draw(emptyIcon, pos, null, Color.White, 0, Vector2.Zero, 0.25f, SpriteEffects.None, 0f);
                    }
                }
                else // selected
                {
                    pos += new Vector2(12, 12);
                    // A selected slot that is not available draws nothing in its place.
                    if (actionAvailable(iIndex) >= 0)
                    {
                        actionIconSprites[iIndex].Position = pos;
                        actionIconSprites[iIndex].Draw(spriteBatch, 0.5f, false);
                    }
                }
                // Saves the position including the offset for that slot's state.
                actionPositions[iIndex] = pos;
            }

            // Shows the remaining uses of the selected slot; it reads 0 for slot 7 or when nothing
            // is selected.
            spriteBatch.DrawString(actionInfoFont, actionNumberAvailable(selectedIndex).ToString(), new Vector2(1015, 475), new Color(91, 255, 6, 255));
        }

        public void drawActionsClosed(SpriteBatch spriteBatch)
        {
            Vector2 pos = new Vector2(1110, 580);
            // When the picker is closed, only the selected icon is shown at the wheel's reference
            // point, or the blank icon if there is no usable selection.
            if (selectedIndex >= 0 && actionAvailable(selectedIndex) >= 0)
            {
                actionIconSprites[selectedIndex].Position = pos;
                actionIconSprites[selectedIndex].Draw(spriteBatch, 0.5f, false);
            }
            else
            {
                spriteBatch.Draw(emptyIcon, pos, null, Color.White, 0f, Vector2.Zero, 0.5f, SpriteEffects.None, 0f);
            }
        }
        /// <summary>
        /// score console
        /// </summary>
        public void drawScoreConsole(SpriteBatch spriteBatch)
        {
            // Draws the console at full scale, then three labelled readouts in separate colours:
            // saved count, out count over total, and the number required to win.
            spriteBatch.Draw(scoreConsole, new Vector2(80, 30), null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            Color colour = new Color(109, 172, 10, 255);
            spriteBatch.DrawString(consoleInfoFont, "IN", new Vector2(130, 45), colour);
            spriteBatch.DrawString(consoleInfoFont, _aliensIn.ToString(), new Vector2(130, 60), colour);
            colour = new Color(172, 25, 10, 255);
            spriteBatch.DrawString(consoleInfoFont, "OUT", new Vector2(200, 45), colour);
            spriteBatch.DrawString(consoleInfoFont, _aliensOut.ToString() + " / " + _aliensTotal.ToString(), new Vector2(200, 60), colour);
            colour = new Color(27, 255, 255, 255);
            spriteBatch.DrawString(consoleInfoFont, "Save to win: " + _aliensReq.ToString(), new Vector2(130, 90), colour);
        }

        /// <summary>
        /// draws doors and safe area
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void drawSafeArea(SpriteBatch spriteBatch)
        {
            // With the offset at 0 both doors sit at the origin; as the offset grows, the left
            // door moves left and the right door moves right by the same amount. The safe-area
            // frame is drawn last, over them.
            spriteBatch.Draw(doors[0], Vector2.Zero - doorOffset, Color.White);
            spriteBatch.Draw(doors[1], Vector2.Zero + doorOffset, Color.White);
            spriteBatch.Draw(safeArea, Vector2.Zero, null, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }
        public void drawPauseIcon(SpriteBatch spriteBatch)
        {
            // Draws only when the last updateHud call was given a paused flag.
            if (bPaused)
            {
                pauseIcon.Draw(spriteBatch, 0.5f, false);
            }
        }
        /// <summary>
        /// draws minimap
        /// </summary>
        /// <param name="cameraOffset"></param>
        public void drawMiniMap(SpriteBatch spriteBatch, float cameraOffset, Texture2D mapTex)
        {
            // Draws the supplied map texture at quarter scale at a fixed spot.
            spriteBatch.Draw(mapTex, new Vector2(100, 600), null, Color.White, 0f, Vector2.Zero, 0.25f, SpriteEffects.None, 0f);
        }
        #endregion
    }
}
