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
            Accepted += (sender, e) => ReturnToLevelSelect();
            Cancelled += (sender, e) => ReturnToLevelSelect();
        }

        void ReturnToLevelSelect()
        {
            LoadingScreen.Load(ScreenManager, false, null,
                               new BackgroundScreen(1), new MainMenuScreen(), new LevelMenuScreen());
        }
    }
}
