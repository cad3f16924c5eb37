/*
 * Builds a fresh game root, runs one frame, and checks that its single screen manager then holds
 * the background, main menu and intro screens in that order.
 */
using System.Linq;
using GameStateManagement;
using Xunit;

namespace LGM.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture fixture;

        public StartTests(GameFixture fixture) => this.fixture = fixture;

        [Fact]
        public void GameRootStartsWithTheIntroOverTheBackgroundAndMainMenu()
        {
            var game = new LGM.GameRoot();
            game.RunOneFrame();
            var screens = game.Components.OfType<ScreenManager>().Single().GetScreens();
            // Assert.Collection fails unless there are exactly three screens, each matching its
            // check in this order.
            Assert.Collection(screens,
                s => Assert.IsType<BackgroundScreen>(s),
                s => Assert.IsType<MainMenuScreen>(s),
                s => Assert.IsType<IntroScreen>(s));
        }
    }
}
