namespace GameStateManagement
{
    /// <summary>
    /// End of a level: 1 says it was won, 0 that it was lost. Any press goes back to the level
    /// select, with the main menu under it.
    /// </summary>
    class PopUpScreen : TipScreen
    {
        public PopUpScreen(int result)
            : base((result == 1 ? "Level complete!" : "Level lost: too few aliens were saved.") +
                   "\nA button = continue", false)
        {
            Accepted += ReturnToLevelSelect;
            Cancelled += ReturnToLevelSelect;
        }

        /// <summary>
        /// The main menu is open to any pad, as at start; the level select listens to the player
        /// who played the level.
        /// </summary>
        void ReturnToLevelSelect(object sender, PlayerIndexEventArgs e)
        {
            LevelMenuScreen levelSelect = new LevelMenuScreen();
            levelSelect.ControllingPlayer = ScreenManager.inGamePlayer;
            LoadingScreen.Load(ScreenManager, false, null,
                               new BackgroundScreen(1), new MainMenuScreen(), levelSelect);
        }
    }
}
