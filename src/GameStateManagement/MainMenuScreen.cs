using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
namespace GameStateManagement
{
    public class MainMenuScreen : MenuScreen
    {
        [Serializable]
        public struct SaveGameData
        {
            public int Level;
        }
        private const string SAVE_FILENAME = "lgm.sav";
        private Object stateobj;
        private PlayerIndex pIndex;
        private StorageDevice device;
        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen()
            : base("Main Menu")
        {
            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry("Start Game");
            
            MenuEntry controlsMenuEntry = new MenuEntry("Controls");
            MenuEntry creditMenuEntry = new MenuEntry("Credits");
            MenuEntry exitMenuEntry = new MenuEntry("Exit");
            exitMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(OnCancel);
            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            controlsMenuEntry.Selected += controlsMenuEntry_Selected;
            creditMenuEntry.Selected += creditMenuEntry_Selected;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(controlsMenuEntry);
            MenuEntries.Add(creditMenuEntry);
            MenuEntries.Add(exitMenuEntry);
        }
        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        private void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Storage is chosen only once per run; after a device is stored here, later selections
            // skip the selector and go straight to the level menu check below.
            if (this.ScreenManager.storage == null)
            {
                // The storage selector and sign-in cannot be opened while the Guide is already on
                // screen, so the selection is ignored until it closes.
                if (!Guide.IsVisible)
                {
                    if (Gamer.SignedInGamers[e.PlayerIndex] != null)
                    {
                        // The selector finishes asynchronously; GetDevice runs later and opens the
                        // level menu itself, so this call does not wait for a device.
                        AsyncCallback callback = new AsyncCallback(GetDevice);
                        stateobj = "Get Device";
                        // Kept so the callback, which only receives the async result, knows which
                        // controller to open the level menu for.
                        pIndex = e.PlayerIndex;
                        Guide.BeginShowStorageDeviceSelector(e.PlayerIndex, callback, stateobj);
                    }
                    else if (!Guide.IsVisible)
                    {
                        // With nobody signed in to this controller, the sign-in panel is shown for
                        // one pane instead; the player must select Start Game again afterwards.
                        Guide.ShowSignIn(1, false);
                    }
                }
            }
            
            // On the first selection this is still false, since loading happens in the callback;
            // the level menu is then opened from GetDevice instead of here.
            if (this.ScreenManager.GameSaveLoaded == true)
            {
                this.ScreenManager.AddScreen(new LevelMenuScreen(),
                                     e.PlayerIndex);
                this.ScreenManager.changeBackground(1);
            }
        }

        void controlsMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new ControlsScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when the Credit menu entry is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void creditMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.AddScreen(new CreditsScreen(), e.PlayerIndex);
        }
        /// <summary>
        /// When the user cancels the main menu, ask if they want to exit the sample.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            const string message = "Are you sure you want to exit?";
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);
            // In trial mode the buy screen replaces the exit confirmation, so
            // ConfirmExitMessageBoxAccepted is never hooked up and the message box is unused.
            if (Guide.IsTrialMode)
                this.ScreenManager.AddScreen(new BuyNowScreen(), playerIndex); // we're in trial mode, so we need to add up the buy screen
            else
            {
                confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
                this.ScreenManager.AddScreen(confirmExitMessageBox, playerIndex);
            }
        }
        /// <summary>
        /// Event handler for when the user selects ok on the "are you sure
        /// you want to exit" message box.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.Game.Exit();
        }
        /// <summary>
        /// Callback for the storage device selector; a cancelled selection or a disconnected device
        /// leaves storage null so the next Start Game asks again.
        /// </summary>
        private void GetDevice(IAsyncResult result)
        {
            device = Guide.EndShowStorageDeviceSelector(result);
            if (device != null && device.IsConnected)
            {
                // The load result is ignored: a missing or unreadable save still marks the save as
                // loaded and opens the level menu, keeping whatever levelsCompleted held before.
                DoLoadGame(device);
                this.ScreenManager.GameSaveLoaded = true;
                this.ScreenManager.storage = device;
                this.ScreenManager.AddScreen(new LevelMenuScreen(), pIndex);    
                this.ScreenManager.changeBackground(1);
            }
        }
        /// <summary>
        /// Returns true only when the save file exists and deserializes; on any exception it
        /// returns false without rethrowing.
        /// </summary>
        private bool DoLoadGame(StorageDevice device)
        {
            if (device.IsConnected)
            {
                try
                {
                    // Both the container and the file are released on every way out: no file, a
                    // read, or an unreadable save.
                    using StorageContainer container = device.OpenContainer("LGM_Storage");
                    string filename = Path.Combine(container.Path, SAVE_FILENAME);
                    // A first run has no save file, which is reported as a failed load rather than
                    // an error.
                    if (!File.Exists(filename))
                    {
                        return false;
                    }

                    // Open the file
                    using FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read);

                    // Read the data from the file
                    XmlSerializer x = new XmlSerializer(typeof(SaveGameData));
                    // The file holds one SaveGameData serialized as XML; only its Level count is
                    // copied into the screen manager.
                    SaveGameData loadedGame = (SaveGameData)x.Deserialize(fs);
                    this.ScreenManager.levelsCompleted = loadedGame.Level;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

    }
}
