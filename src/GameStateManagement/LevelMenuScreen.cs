using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace GameStateManagement
{  
    /// <summary>
    /// Levels Select Menu screen
    /// </summary>

    class LevelMenuScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Highest entry index that Draw shows, not a count. With 21 levels it is 20.
        /// </summary>
        int numberOfLevels;
        /// <summary>
        /// Highest unlocked entry index. Entries above it get a padlock and can't be reached. For
        /// example, 3 leaves entries 0 to 3 selectable.
        /// </summary>
        int levelsCompleted;

        // Levels available in the trial version.
        int selectedIndex = 0;
        /// <summary>
        /// These are menu entry indexes, not positions; selectedIndex walks this array, so trial
        /// navigation only ever lands on these entries.
        /// </summary>
        int[] trialLevels = { 0, 1, 5, 10 };
        #endregion

        #region Initialization


        public LevelMenuScreen()
            :base("Select Level")
        {
            // List of all levels that can be played.
            LGM_Game.Levels levels = new LGM_Game.Levels(); 

            // For each level a menu entry is added.
            for (int i = 0; i < levels.LevelCount(); i++)
            {
                LGM_Game.Level level = levels.getLevel(i);
                MenuEntry entry = new MenuEntry(level._name);
                entry.Selected += entry_Selected;
                // GameplayScreen is built from this index, so it must match the level's position
                // in Levels.
                entry.Index = i;

                // Levels are loaded by number rather than by name.
                MenuEntries.Add(entry);
            }

            // The Draw loops use <= on this value, so every entry from 0 to LevelCount() - 1 is
            // drawn.
            numberOfLevels = levels.LevelCount() - 1; // -1 as a level "class" (9,9) is used for the "loading..." screen.

            menuText = "small";

            menuSpacing = 0; // Very cramped specification because I can't be bothered to figure out why the bottom bar moves when the lock is displayed!
         }
        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the level selected menu item is selected.
        /// </summary>
        private void entry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // gets current selected menu entry
            MenuEntry menuEntry = (MenuEntry)sender;

            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex,
                            new GameplayScreen(menuEntry.Index));
            // Records which pad chose the level, for use once gameplay starts.
            ScreenManager.inGamePlayer = e.PlayerIndex;
        }

        /// <summary>
        /// When the user cancels the Level Select screen, go back to the Main menu.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
            this.ScreenManager.changeBackground(0);
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// 
        /// In trial mode only the trial levels can be selected.
        /// </summary>
        public override void HandleInput(InputState input)
        {

            // Trial mode replaces normal navigation entirely. Left and right are ignored there.
            if (Guide.IsTrialMode)
            {
                HandleTrialInput(input);
                return;
            }

            int entryNo = 0;
            if (input.IsMenuUp(ControllingPlayer))
            {
                entryNo = selectedEntry - 1;
                // Leaving early also skips the select, cancel and buy checks for this frame.
                if (entryNo > levelsCompleted)
                {
                    return;
                }
                selectedEntry--;

                // Wrapping up from the top jumps to the highest unlocked level, not to the last
                // entry.
                if (selectedEntry < 0)
                    selectedEntry = levelsCompleted;
                // levelsCompleted may exceed the entry count, so the selection is kept inside the
                // list.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                entryNo = selectedEntry + 1;
                // Down can only wrap to 0 once every entry is unlocked. Otherwise the step past
                // levelsCompleted is refused first.
                if (entryNo > levelsCompleted)
                {
                    return;
                }
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                // The column step is the left column's size, half the entry count rounded up, as
                // Draw splits them. With 21 entries it is 11.
                entryNo = selectedEntry + (menuEntries.Count + 1) / 2;
                if (entryNo > levelsCompleted)
                {
                    return;
                }
                int temp = selectedEntry;
                selectedEntry += (menuEntries.Count + 1) / 2;

                // A jump that would leave the list is undone, leaving the selection where it was.
                if (selectedEntry >= menuEntries.Count || selectedEntry < 0)
                    selectedEntry = temp;

            }

            if (input.IsMenuLeft(ControllingPlayer))
            {
                entryNo = selectedEntry - (menuEntries.Count + 1) / 2;
                if (entryNo > levelsCompleted)
                {
                    return;
                }
                int temp = selectedEntry;
                selectedEntry -= (menuEntries.Count + 1) / 2;

                if (selectedEntry >= menuEntries.Count || selectedEntry < 0)
                    selectedEntry = temp;
            }



            PlayerIndex playerIndex;

            // Accept or cancel the menu?
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }

            // Display the Marketplace (i.e. buy the game) if they press X
            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                if (PlayerIndexExtensions.CanBuyGame(playerIndex))
                    if (Guide.IsTrialMode)
                        Guide.ShowMarketplace(playerIndex);

        }

        /// <summary>
        /// Responds to user input, covering the trial levels only.
        /// </summary>
        /// <param name="input"></param>
        public void HandleTrialInput(InputState input)
        {
            // selectedIndex stops at both ends of trialLevels and does not wrap.
            if (input.IsMenuUp(ControllingPlayer))
            {
                if (selectedIndex > 0)
                {
                    selectedIndex--;
                    selectedEntry = trialLevels[selectedIndex];
                }
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                if (selectedIndex < trialLevels.Length - 1)
                {
                    selectedIndex++;
                    selectedEntry = trialLevels[selectedIndex];
                }
            }

            PlayerIndex playerIndex;

            // Accept or cancel the menu?
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                OnSelectEntry(selectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
               OnCancel(playerIndex);
            }

            // Display the Marketplace (i.e. buy the game) if they press X
            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                if (PlayerIndexExtensions.CanBuyGame(playerIndex))
                    if (Guide.IsTrialMode)
                        Guide.ShowMarketplace(playerIndex);
        }


        #endregion

        #region Update and Draw
        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Copied every update, so a newly unlocked level shows here without rebuilding the
            // screen.
            levelsCompleted = this.ScreenManager.levelsCompleted;

            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Nothing is highlighted while another screen has focus.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }
        }


        /// <summary>
        /// Re-aligns the levels menu screen
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.TitleFont;

            // half the entries will appear in from the left, the other half from the right
            Vector2 position1 = new Vector2(200, 250);
            Vector2 position2 = new Vector2(850, 250);

            // transition offset
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
            {
                position1.X -= transitionOffset * 256;
                position2.X -= transitionOffset * 256;
            }
            else
            {
                position1.X += transitionOffset * 512;
                position2.X += transitionOffset * 512;
            }

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Splits the entries into columns. With numberOfLevels 20, the left column holds 0 to
            // 10 and the right holds 11 to 20.
            int halfEntries = numberOfLevels / 2;

            for (int i = 0; i <= halfEntries; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // Gives the baseline for the menu entries
                menuEntry.menuText = menuText;
                // Y grows before drawing, so the first entry sits one entry height below 250.
                position1.Y += (menuEntry.GetHeight(this) + menuSpacing);

                bool isSelected = IsActive && (i == selectedEntry);
                bool trial = false;

                if (Guide.IsTrialMode)
                {
                    // Only the left column checks trialLevels. In trial mode every right-column
                    // entry is padlocked.
                    for (int j = 0; j < trialLevels.Length; j++)
                    {
                        if (i == trialLevels[j])
                        {
                            trial = true;
                            break;
                        }
                    }
                    if (trial)
                    {
                        // The last argument is true for playable entries and false for padlocked
                        // ones.
                        menuEntry.Draw(this, position1, isSelected, gameTime, true); 
                    }
                    else
                    {
                        menuEntry.Draw(this, position1, isSelected, gameTime, false); 
                        Vector2 position3 = position1;
                        // The padlock sits 25 px left of and 13 px above the entry's position,
                        // scaled to 0.23.
                        position3.X -= 25;
                        position3.Y -= 13;
                        spriteBatch.Draw(ScreenManager.padLock, position3, null, Color.White, 0, Vector2.Zero, 0.23f, SpriteEffects.None, 1);
                    }
                }
                else if (i > levelsCompleted)
                {
                    menuEntry.Draw(this, position1, isSelected, gameTime, false);
                    Vector2 position3 = position1;
                    position3.X -= 25;
                    position3.Y -= 13;
                    spriteBatch.Draw(ScreenManager.padLock, position3, null, Color.White, 0, Vector2.Zero, 0.23f, SpriteEffects.None, 1);
                }
                else
                {
                    menuEntry.Draw(this, position1, isSelected, gameTime, true);
                }

                
            }

            for (int i = halfEntries + 1; i <= numberOfLevels; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                menuEntry.menuText = menuText;
                bool isSelected = IsActive && (i == selectedEntry);

                position2.Y += (menuEntry.GetHeight(this) + menuSpacing);

                // Trial mode always padlocks the right column, whatever trialLevels holds.
                if (Guide.IsTrialMode)
                {
                    menuEntry.Draw(this, position2, isSelected, gameTime, false);
                    Vector2 position3 = position2;
                    position3.X -= 25;
                    position3.Y -= 13;
                    spriteBatch.Draw(ScreenManager.padLock, position3, null, Color.White, 0, Vector2.Zero, 0.23f, SpriteEffects.None, 1);
                }
                else if (i > levelsCompleted)
                {
                    menuEntry.Draw(this, position2, isSelected, gameTime, false);
                    Vector2 position3 = position2;
                    position3.X -= 25;
                    position3.Y -= 13;
                    spriteBatch.Draw(ScreenManager.padLock, position3, null, Color.White, 0, Vector2.Zero, 0.23f, SpriteEffects.None, 1);
                }
                else
                {
                    menuEntry.Draw(this, position2, isSelected, gameTime, true);
                }
            }

            if (Guide.IsTrialMode)
            {
                spriteBatch.Draw(ScreenManager.buyItNow, new Vector2(450, 580), null, Color.White, 0, Vector2.Zero, 0.5f, SpriteEffects.None, 1);
            }

            spriteBatch.End();
        }
        #endregion
    }
}
