/*
 * Drives the menu screens by calling HandleInput with made-up key and pad presses, then checks
 * which screen ends up on top and whether the game asked to exit. It also covers sign-in and save
 * loading, the limits of the level select, and the return from a level's end. The ScreenManager
 * comes from the shared fixture, so the constructor empties its stack and sets trial mode before
 * every test, and tests that need the full game turn trial mode off themselves. Frames runs the
 * real game loop whenever a step needs transitions or loads to complete.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static LGM.Tests.Helpers;

namespace LGM.Tests
{
    [Collection("game")]
    public class MenuTests
    {
        readonly GameFixture fixture;
        readonly ScreenManager screens;

        /// <summary>
        /// Screens left by an earlier test in the "game" collection would otherwise sit on the
        /// stack and change what Top finds.
        /// </summary>
        public MenuTests(GameFixture fixture)
        {
            this.fixture = fixture;
            screens = fixture.Screens;
            foreach (GameScreen screen in screens.GetScreens())
                screens.RemoveScreen(screen);
            Guide.IsTrialMode = true;
        }

        /// <summary>
        /// Fails the test unless the last, topmost screen has type T, and returns it as that type.
        /// </summary>
        T Top<T>() where T : GameScreen => Assert.IsType<T>(screens.GetScreens().Last());

        /// <summary>Runs game frames until the screens settle: transitions end, loads finish.</summary>
        void Frames(int count = 90)
        {
            for (int i = 0; i < count; i++)
                fixture.Game.RunOneFrame();
        }

        /// <summary>
        /// An empty InputState must leave the intro alone, while Space dismisses it.
        /// </summary>
        [Fact]
        public void SelectDismissesTheIntro()
        {
            var intro = new IntroScreen();
            screens.AddScreen(intro, null);
            intro.HandleInput(new InputState());
            Assert.False(intro.IsExiting);
            intro.HandleInput(Press(Keys.Space));
            Assert.True(intro.IsExiting);
        }

        /// <summary>
        /// Enter, Space and pad A all select, and Escape and pad B close the sub-screens. The three
        /// Ups from Credits at index 2 go 2→1→0 and then wrap to the last entry, 3, which opens
        /// BuyNowScreen in trial mode.
        /// </summary>
        [Fact]
        public void MainMenuMovesAndOpensControlsAndCredits()
        {
            var menu = new MainMenuScreen();
            screens.AddScreen(menu, null);
            menu.HandleInput(Press(Keys.Down));
            menu.HandleInput(Press(Keys.Enter));
            var controls = Top<ControlsScreen>();
            controls.HandleInput(Press(Keys.Escape));
            Assert.True(controls.IsExiting);

            menu.HandleInput(Press(Keys.Down));
            menu.HandleInput(Press(Buttons.A));
            var credits = Top<CreditsScreen>();
            credits.HandleInput(Press(Buttons.B));
            Assert.True(credits.IsExiting);

            menu.HandleInput(Press(Keys.Up));
            menu.HandleInput(Press(Keys.Up));
            menu.HandleInput(Press(Keys.Up));
            menu.HandleInput(Press(Keys.Space));
            Top<BuyNowScreen>();
        }

        /// <summary>
        /// Reads Game's private _shouldExit flag by reflection and clears it, so one check does not
        /// leak into the next check or into later tests on the shared game.
        /// </summary>
        static bool ExitRequested(Game game)
        {
            var field = typeof(Game).GetField("_shouldExit",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            bool requested = (bool)field.GetValue(game);
            field.SetValue(game, false);
            return requested;
        }

        /// <summary>
        /// Three Downs from entry 0 reach entry 3, the same exit entry that the wrap-around in the
        /// previous test reaches.
        /// </summary>
        [Fact]
        public void ExitInTrialOffersTheFullGameAndBLeaves()
        {
            var menu = new MainMenuScreen();
            screens.AddScreen(menu, null);
            for (int i = 0; i < 3; i++)
                menu.HandleInput(Press(Keys.Down));
            menu.HandleInput(Press(Keys.Space));
            var buy = Top<BuyNowScreen>();

            buy.HandleInput(Press(Buttons.A));
            Assert.False(ExitRequested(fixture.Game));

            buy.HandleInput(Press(Buttons.B));
            Assert.True(ExitRequested(fixture.Game));
        }

        /// <summary>
        /// Outside trial mode, Escape on the main menu asks for confirmation with a
        /// MessageBoxScreen, where B declines and A confirms.
        /// </summary>
        [Fact]
        public void ExitOutsideTrialAsksAndOkLeaves()
        {
            Guide.IsTrialMode = false;
            var menu = new MainMenuScreen();
            screens.AddScreen(menu, null);
            menu.HandleInput(Press(Keys.Escape));
            var box = Top<MessageBoxScreen>();

            box.HandleInput(Press(Buttons.B));
            Assert.False(ExitRequested(fixture.Game));
            box.HandleInput(Press(Buttons.A));
            Assert.True(ExitRequested(fixture.Game));
        }

        /// <summary>
        /// Starts with nobody signed in, no storage and no progress, and writes a save file with
        /// Level = 4 where the game will look for it. The first Enter only signs in player one,
        /// leaving the stack at background plus menu. The second Enter shows the Guide without
        /// adding screens. One frame later the save has been read, the background has switched to 1
        /// and the level select is on top. The third Enter, with the save already loaded, opens
        /// another level select without the Guide.
        /// </summary>
        [Fact]
        public void StartGameSignsInThenLoadsTheSaveAndOpensTheLevelSelect()
        {
            Gamer.SignedInGamers.gamers.Clear();
            screens.storage = null;
            screens.GameSaveLoaded = false;
            screens.levelsCompleted = 0;
            string folder = new Microsoft.Xna.Framework.Storage.StorageDevice().OpenContainer("LGM_Storage").Path;
            using (var file = File.Create(Path.Combine(folder, "lgm.sav")))
                new XmlSerializer(typeof(MainMenuScreen.SaveGameData))
                    .Serialize(file, new MainMenuScreen.SaveGameData { Level = 4 });
            screens.AddScreen(new BackgroundScreen(0), null);
            var menu = new MainMenuScreen();
            screens.AddScreen(menu, null);

            menu.HandleInput(Press(Keys.Enter));
            Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            Assert.Equal(2, screens.GetScreens().Length);

            menu.HandleInput(Press(Keys.Enter));
            Assert.True(Guide.IsVisible);
            Assert.Equal(2, screens.GetScreens().Length);

            fixture.Game.RunOneFrame();
            Assert.False(Guide.IsVisible);
            Assert.Equal(4, screens.levelsCompleted);
            Assert.True(screens.GameSaveLoaded);
            Assert.Equal(1, Field<int>(screens.GetScreens()[0], "background"));
            Top<LevelMenuScreen>();

            menu.HandleInput(Press(Keys.Enter));
            Assert.False(Guide.IsVisible);
            Assert.Equal(2, screens.GetScreens().Count(s => s is LevelMenuScreen));
        }

        /// <summary>
        /// saveProgess keeps the higher value: 2 becomes 6, and a later save of 3 leaves 6.
        /// Clearing storage and progress then shows that a fresh start reads 6 back from the save.
        /// </summary>
        [Fact]
        public void SavedProgressIsLoadedOnTheNextStart()
        {
            screens.storage = new Microsoft.Xna.Framework.Storage.StorageDevice();
            screens.levelsCompleted = 2;
            screens.saveProgess(6, PlayerIndex.One);
            screens.saveProgess(3, PlayerIndex.One);
            Assert.Equal(6, screens.levelsCompleted);

            Guide.ShowSignIn(1, false);
            screens.storage = null;
            screens.levelsCompleted = 0;
            var menu = new MainMenuScreen();
            screens.AddScreen(menu, null);
            menu.HandleInput(Press(Keys.Enter));
            fixture.Game.RunOneFrame();
            Assert.Equal(6, screens.levelsCompleted);
        }

        /// <summary>
        /// Builds the stack background(1), main menu and level select with the given progress, and
        /// runs one Update with Frame before returning.
        /// </summary>
        LevelMenuScreen LevelSelect(int levelsCompleted)
        {
            screens.levelsCompleted = levelsCompleted;
            screens.AddScreen(new BackgroundScreen(1), null);
            screens.AddScreen(new MainMenuScreen(), null);
            var levels = new LevelMenuScreen();
            screens.AddScreen(levels, null);
            levels.Update(Frame, false, false);
            return levels;
        }

        static int Selected(LevelMenuScreen screen) => Field<int>(screen, "selectedEntry");

        /// <summary>
        /// In trial mode with 20 levels done, Down visits only 1, 5 and 10 and stops at 10. Right
        /// from 10 stays put, and Up goes back to 5.
        /// </summary>
        [Fact]
        public void TrialLevelSelectOnlyReachesTheTrialLevels()
        {
            var levels = LevelSelect(20);
            foreach (int expected in new[] { 1, 5, 10, 10 })
            {
                levels.HandleInput(Press(Keys.Down));
                Assert.Equal(expected, Selected(levels));
            }
            levels.HandleInput(Press(Keys.Right));
            Assert.Equal(10, Selected(levels));
            levels.HandleInput(Press(Keys.Up));
            Assert.Equal(5, Selected(levels));
        }

        /// <summary>
        /// With only level 1 unlocked, neither Down nor Right moves past 1, and two Ups from 1 land
        /// back on 1.
        /// </summary>
        [Fact]
        public void LevelSelectStaysWithinTheUnlockedLevels()
        {
            Guide.IsTrialMode = false;
            var levels = LevelSelect(1);
            levels.HandleInput(Press(Keys.Down));
            Assert.Equal(1, Selected(levels));
            levels.HandleInput(Press(Keys.Down));
            Assert.Equal(1, Selected(levels));
            levels.HandleInput(Press(Keys.Right));
            Assert.Equal(1, Selected(levels));
            levels.HandleInput(Press(Keys.Up));
            levels.HandleInput(Press(Keys.Up));
            Assert.Equal(1, Selected(levels));

            // Right goes to the same row of the right column, which starts at 11.
            levels = LevelSelect(12);
            levels.HandleInput(Press(Keys.Right));
            Assert.Equal(11, Selected(levels));
            levels.HandleInput(Press(Keys.Right));
            Assert.Equal(11, Selected(levels));
            levels.HandleInput(Press(Keys.Left));
            Assert.Equal(0, Selected(levels));
        }

        /// <summary>
        /// LevelSelect set the bottom background to 1, and cancelling sets it back to 0.
        /// </summary>
        [Fact]
        public void CancellingTheLevelSelectReturnsToTheMainMenuBackground()
        {
            var levels = LevelSelect(0);
            levels.HandleInput(Press(Keys.Escape));
            Assert.True(levels.IsExiting);
            Assert.Equal(0, Field<int>(screens.GetScreens()[0], "background"));
        }

        /// <summary>
        /// The first Update records no press and the second sees player two holding B, so B arrives
        /// as a new press. The state is set on LGM_Game.GamePad, not on the XNA GamePad, and is
        /// cleared to null afterwards so later tests read no input.
        /// </summary>
        [Fact]
        public void TheMenusReadThePadThatTheLevelReads()
        {
            var levels = LevelSelect(0);
            var input = new InputState();
            input.Update();
            LGM_Game.GamePad.SetState(PlayerIndex.Two, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.B));
            input.Update();
            LGM_Game.GamePad.SetState(PlayerIndex.Two, null);
            levels.HandleInput(input);
            Assert.True(levels.IsExiting);
        }

        /// <summary>
        /// With 3 levels done, Down selects level 1 and Space puts a LoadingScreen on top. After 90
        /// frames the GameplayScreen for level 1 is the only screen left.
        /// </summary>
        [Fact]
        public void ChoosingALevelLoadsItsGameplay()
        {
            Guide.ShowSignIn(1, false);
            var levels = LevelSelect(3);
            levels.HandleInput(Press(Keys.Down));
            levels.HandleInput(Press(Keys.Space));
            Assert.IsType<LoadingScreen>(screens.GetScreens().Last());
            Frames();
            var gameplay = Assert.IsType<GameplayScreen>(Assert.Single(screens.GetScreens()));
            Assert.Equal(1, Field<int>(gameplay, "level"));
            Assert.NotNull(Field<LGM_Game.SceneManager>(gameplay, "scene"));
        }

        /// <summary>
        /// For both results, 0 and 1, Space on the pop-up rebuilds the stack with a main menu that
        /// has no controlling player under a level select owned by inGamePlayer. The stack is
        /// emptied after each pass so the next pass starts fresh.
        /// </summary>
        [Fact]
        public void APressOnTheLevelEndReturnsToTheLevelSelectOverTheMainMenu()
        {
            screens.inGamePlayer = PlayerIndex.Two;
            foreach (int result in new[] { 0, 1 })
            {
                screens.AddScreen(new PopUpScreen(result), null);
                Top<PopUpScreen>().HandleInput(Press(Keys.Space));
                Frames();
                Assert.Collection(screens.GetScreens(),
                    s => Assert.IsType<BackgroundScreen>(s),
                    s => Assert.Null(Assert.IsType<MainMenuScreen>(s).ControllingPlayer),
                    s => Assert.Equal(PlayerIndex.Two, Assert.IsType<LevelMenuScreen>(s).ControllingPlayer));
                foreach (GameScreen screen in screens.GetScreens())
                    screens.RemoveScreen(screen);
            }
        }
    }
}
