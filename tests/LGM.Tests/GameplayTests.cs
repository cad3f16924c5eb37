/*
 * Plays real levels in the shared game through the Play helper, frame by frame. The tests check
 * level data, spawning and walking, the cursor and camera, each action, teleporters, winning,
 * losing, the tutorial and sign-in changes. Private state is read and set by name with Field and
 * SetField, so renaming those fields breaks tests at run time, not at build. All tests share one
 * ScreenManager and the signed-in gamer list.
 */
using System;
using System.Linq;
using GameStateManagement;
using LGM_Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static LGM.Tests.Helpers;
using Status = LGM_Game.Avatar.AvatarStatus;

namespace LGM.Tests
{
    /// <summary>
    /// Joins the collection defined beside GameFixture, so all these tests share one game and xUnit
    /// runs them one at a time.
    /// </summary>
    [Collection("game")]
    public class GameplayTests
    {
        readonly GameFixture fixture;

        public GameplayTests(GameFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// Returns once the first alien has come out, so Aliens[0] is set.
        /// </summary>
        Play Start(int level)
        {
            var play = new Play(fixture, level);
            play.Until(() => play.Aliens[0] != null);
            return play;
        }

        /// <summary>
        /// Any nonzero grid value counts as solid, bricks included, whose value is 2. Coordinates
        /// are truncated to whole pixels.
        /// </summary>
        static bool Solid(Play play, float x, float y) => play.Map.physics.pixelGrid[(int)x, (int)y] != 0;

        [Fact]
        public void TheLevelsAreTwentyOneWithTheTutorialFirstAndEachDoorOnGround()
        {
            var levels = new Levels();
            Assert.Equal(21, levels.LevelCount());
            var tutorial = Assert.IsType<TutorialLevel>(levels.getLevel(0));
            Assert.Equal("Tutorial", tutorial._name);
            Assert.Contains(Enumerable.Range(0, 21), i => levels.getLevel(i)._teleporters != null);
            var content = new Microsoft.Xna.Framework.Content.ContentManager(fixture.Game.Services, "Content");
            for (int i = 0; i < levels.LevelCount(); i++)
            {
                Level level = levels.getLevel(i);
                Assert.Equal(7, level._actions.Length);
                Assert.InRange(level._saves, 1, level._aliens);
                var map = new Map(content, level._map);
                // Checks the doors-on-ground rule: for level 1's entry at (100, 560), the first
                // height found must be 600.
                Assert.Equal(level._startY + 40, map.getHeight(level._startX, level._startY, 10)[0]);
                Assert.Equal(level._endY + 40, map.getHeight(level._endX, level._endY, 10)[0]);
            }
        }

        [Fact]
        public void AliensComeOutEverySpawnIntervalAndWalkUpStepsAndDownDrops()
        {
            var play = new Play(fixture, 1);
            var doors = Field<Hud>(play.Scene, "hud");
            // Level 1 brackets the first arrival between 3.9 and 4.1 seconds and the second
            // between 6.9 and 7.1, 3 seconds apart as its spawn rate gives.
            play.Seconds(3.9);
            Assert.Null(play.Aliens[0]);
            play.Seconds(0.2);
            Avatar first = play.Aliens[0];
            Assert.Equal(Avatar.AvatarOrientation.Right, first.avatarOrientation);
            Assert.True(Field<Vector2>(doors, "doorOffset").X > 0);
            play.Seconds(2.8);
            Assert.Null(play.Aliens[1]);
            play.Seconds(0.2);
            Assert.NotNull(play.Aliens[1]);

            // Past x 500 the alien is 12 higher than the door's 560, and past 820 it is at 608. It
            // is still walking, so a step up and a drop down both leave it in Walk.
            play.Until(() => first.position.X > 500);
            Assert.Equal(548, first.position.Y);
            play.Until(() => first.position.X > 820);
            Assert.Equal(608, first.position.Y);
            Assert.Equal(Status.Walk, first.status);
        }

        [Fact]
        public void AliensTurnAtWallsAndDieOffTheEdge()
        {
            var play = Start(2);
            Avatar first = play.Aliens[0];
            first.updateAvatarSpeed(2);
            // On level 2 the wall turns the alien between x 680 and 700, and after the turn its
            // direction's X is -0.6.
            play.Until(() => first.avatarOrientation == Avatar.AvatarOrientation.Left);
            Assert.InRange(first.position.X, 680, 700);
            Assert.Equal(-0.6f, first.Direction.X, 0.001f);
            play.Until(() => play.Aliens[0] == null, 60);
            Assert.Equal(1, Field<int>(play.Scene, "deadAliens"));
        }

        [Fact]
        public void AHardLandingSplats()
        {
            var play = Start(6);
            Avatar first = play.Aliens[0];
            play.Until(() => first.status == Status.Splatting, 60);
            // Level 6's door at Y 260 gives a long fall, and the splat comes with a downward speed
            // above 11.
            Assert.True(first.velocity.Y > 11);
            play.Until(() => play.Aliens[0] == null);
        }

        [Fact]
        public void TheCursorFollowsTheLeftStickAndLocksOnAnAlienFacingTheTrigger()
        {
            var play = Start(1);
            Vector2 before = play.Controller.position;
            play.Pad(left: new Vector2(1, 0));
            play.Frames(5);
            // Full stick for 5 frames moves the cursor 40, which is 8 a frame.
            Assert.Equal(before.X + 40, play.Controller.position.X);

            Avatar alien = play.Aliens[0];
            // Puts the cursor at the alien's position less (12, 8), a point the lock accepts.
            SetField(play.Controller, "cursorPosition", alien.position - new Vector2(12, 8));
            play.Pad();
            play.Frames(1);
            Assert.True(play.Controller.targetLocked);
            // This alien faces right, so the left trigger drops the lock and leaves no arrow
            // (nArrow -1); the right trigger locks it again.
            play.Pad(leftTrigger: 1);
            play.Frames(1);
            Assert.False(play.Controller.targetLocked);
            Assert.Equal(-1, Field<int>(play.Scene, "nArrow"));
            play.Pad(rightTrigger: 1);
            play.Frames(1);
            Assert.True(play.Controller.targetLocked);
        }

        [Fact]
        public void TheRightStickScrollsTheCameraUnlessTheShoulderTurnsTheWheel()
        {
            var play = Start(7);
            play.Pad(right: new Vector2(1, 0));
            play.Frames(10);
            // At 12 a frame to the right, the offset reaches -120 after 10 frames. After 110
            // frames it has stopped at -640 rather than -1320.
            Assert.Equal(-120, Field<float>(play.Scene, "cameraOffset"));
            play.Frames(100);
            Assert.Equal(-640, Field<float>(play.Scene, "cameraOffset"));

            play.Pad(Buttons.RightShoulder, right: new Vector2(-1, 0));
            play.Frames(10);
            // With RB held the stick no longer scrolls and turns the wheel instead: stick left
            // picks slot 4, the jetpack.
            Assert.Equal(-640, Field<float>(play.Scene, "cameraOffset"));
            Assert.Equal(4, play.Hud.actionIndex);
        }

        [Fact]
        public void AGivesTheChosenActionAndCountsItDown()
        {
            var play = Start(1);
            // 200 frames passes the 180 frames of level 1's 3 second spawn rate, so a second alien
            // is out.
            play.Frames(200);
            var actions = Field<int[]>(play.Hud, "availableActions");
            play.Give(play.Aliens[0], 1);
            Assert.Equal(Status.Block, play.Aliens[0].status);
            // Level 1 gives one block, now used up, and giving an action sets the wheel choice
            // back to -1.
            Assert.Equal(0, actions[1]);
            Assert.Equal(-1, play.Hud.actionIndex);

            // A used-up slot cannot be chosen, so aiming at the second alien gives it nothing.
            play.Wheel(1);
            Assert.Equal(-1, play.Hud.actionIndex);
            play.Aim(play.Aliens[1]);
            Assert.Equal(Status.Walk, play.Aliens[1].status);

            play.Give(play.Aliens[1], 3);
            Assert.Equal(Status.Laser, play.Aliens[1].status);
            // The blocker refuses climb and the climb count stays at 1, so a refused action costs
            // nothing.
            play.Give(play.Aliens[0], 5);
            Assert.Equal(Status.Block, play.Aliens[0].status);
            Assert.Equal(1, actions[5]);
        }

        [Fact]
        public void YPausesTheLevel()
        {
            var play = Start(1);
            Avatar alien = play.Aliens[0];
            // Y is held for one frame and then released, so the pause toggles once.
            play.Pad(Buttons.Y);
            play.Frames(1);
            play.Pad();
            play.Frames(2);
            Vector2 at = alien.position;
            play.Frames(60);
            Assert.Equal(at, alien.position);
            Assert.True(Field<bool>(play.Hud, "bPaused"));
            play.Pad(Buttons.Y);
            play.Frames(1);
            play.Pad();
            play.Frames(60);
            Assert.True(alien.position.X > at.X);
        }

        [Fact]
        public void DrillDigsThroughTheFloor()
        {
            var play = Start(3);
            Avatar alien = play.Aliens[0];
            play.Until(() => alien.position.X > 300);
            play.Give(alien, 0);
            Assert.Equal(Status.Drill, alien.status);
            play.Until(() => !alien.actionRunning());
            // Level 3's entry ground is at 500, so the pixel at 515 just below it must be cut.
            Assert.False(Solid(play, alien.position.X + 5, 515));
            play.Until(() => alien.position.Y == 576);

            // On bricks, which a drill cannot cut, it gives up after 20 grounded frames.
            play.Map.physics.addData((int)alien.position.X - 20, alien.getHeight() + 5, 60, 5);
            play.Wheel(0);
            play.Aim(alien, after: 0);
            int frames = 0;
            // Counts frames until the drill gives up on the strip of bricks just laid.
            for (; alien.actionRunning(); frames++)
                play.Frames(1);
            Assert.Equal(20, frames);
        }

        [Fact]
        public void ABlockerTurnsTheOthersBack()
        {
            var play = Start(5);
            Avatar blocker = play.Aliens[0];
            play.Until(() => blocker.position.X > 800);
            play.Give(blocker, 1);
            play.Until(() => play.Aliens[1] != null);
            Avatar next = play.Aliens[1];
            play.Until(() => next.avatarOrientation == Avatar.AvatarOrientation.Left, 30);
            // The next alien turns between x 770 and 810, just before the blocker that stopped
            // past 800.
            Assert.InRange(next.position.X, 770, 810);
            Assert.Equal(Status.Block, blocker.status);
        }

        [Fact]
        public void ABombCountsDownExplodesCutsACraterAndBursts()
        {
            var play = Start(1);
            Avatar alien = play.Aliens[0];
            play.Until(() => alien.position.X > 300);
            play.Give(alien, 2);
            Assert.Equal(Status.Explode, alien.status);
            float x = alien.position.X;
            play.Until(() => alien.status == Status.Exploding, 4);
            // The alien keeps walking during the countdown.
            Assert.True(alien.position.X > x);
            play.Until(() => alien.status == Status.Explosion, 4);
            // The crater is cut at 605 but does not reach 640, where the ground stays.
            Assert.False(Solid(play, alien.position.X + 8, 605));
            Assert.True(Solid(play, alien.position.X + 8, 640));
            var exploder = Field<AlienExplode>(Field<object>(alien, "actions"), "exploder");
            // The exploder's effect is still running when the explosion starts; the alien is then
            // removed and counted dead.
            Assert.False(exploder.complete());
            play.Until(() => play.Aliens[0] == null, 3);
            Assert.Equal(1, Field<int>(play.Scene, "deadAliens"));
        }

        [Fact]
        public void TheLaserCutsThroughTheWallAhead()
        {
            var play = Start(2);
            Avatar alien = play.Aliens[0];
            play.Until(() => alien.position.X > 620);
            play.Give(alien, 3);
            Assert.Equal(Status.Laser, alien.status);
            play.Until(() => !alien.actionRunning(), 5);
            // The wall pixel at (720, 560) is cut, while the floor at 600 stays.
            Assert.False(Solid(play, 720, 560));
            Assert.True(Solid(play, 720, 600));
            play.Until(() => alien.position.X > 780, 15);
            // 556 is level 2's ground of 600 less 44, so the alien walks on through the cut at
            // floor level.
            Assert.Equal(556, alien.position.Y);
        }

        [Fact]
        public void TheJetpackFiresInALongFallAndLandsSoftly()
        {
            var play = Start(6);
            Avatar alien = play.Aliens[0];
            // Given at the door of level 6, the jetpack waits for the long fall before it fires.
            play.Give(alien, 4);
            Assert.Equal(Status.Jetpack, alien.status);
            play.Until(() => alien.status == Status.Jetpacking, 60);
            play.Until(() => !alien.actionRunning(), 10);
            play.Frames(30);
            Assert.Equal(Status.Walk, alien.status);
            // It lands in Walk, not a splat, at Y 576, which is ground 620 less 44.
            Assert.Equal(576, alien.position.Y);
        }

        [Fact]
        public void ClimbScalesTheWall()
        {
            var play = Start(2);
            Avatar alien = play.Aliens[0];
            play.Give(alien, 5);
            Assert.Equal(Status.Climb, alien.status);
            // Climb is given before the wall is reached; it waits as Climb and turns to Climbing
            // at the wall.
            play.Until(() => alien.status == Status.Climbing, 40);
            play.Until(() => !alien.actionRunning(), 20);
            play.Frames(60);
            // The alien ends on top of the wall, whose top is at 480, and past x 700.
            Assert.Equal(480, alien.getHeight());
            Assert.True(alien.position.X > 700);
        }

        [Fact]
        public void BuildLaysFiveBricksAsStepsOverTheGap()
        {
            var play = Start(4);
            Avatar alien = play.Aliens[0];
            play.Until(() => alien.position.X > 525);
            play.Give(alien, 6);
            Assert.Equal(Status.Build, alien.status);
            play.Until(() => !alien.actionRunning(), 30);
            // Each brick is a step 7 pixels higher than the last.
            Assert.Equal(5, play.Scene.bricks.Count);
            // It stands on the fourth brick; the fifth is the next step.
            Assert.Equal(600 - 4 * 7, alien.getHeight());
            // A pixel inside the fifth brick, 20 right and 23 down from its corner, holds 2, the
            // grid value bricks use.
            Assert.Equal(2, play.Map.physics.pixelGrid[(int)play.Scene.bricks[4].X + 20, (int)play.Scene.bricks[4].Y + 23]);
            play.Until(() => alien.position.X > 640, 10);
            play.Frames(120);
            Assert.Equal(Status.Walk, alien.status);
            // Once past x 640 it has crossed and walked back down to the ground at 600.
            Assert.Equal(600, alien.getHeight());
        }

        [Fact]
        public void TheSuicideSlotArmsEveryAlien()
        {
            var play = Start(1);
            play.Until(() => play.Aliens[1] != null);
            // Slot 7 is the unlimited suicide slot: one A arms every alien that is out, here two.
            play.Wheel(7);
            play.Pad(Buttons.A);
            play.Frames(1);
            Assert.All(play.Aliens.Take(2), a => Assert.Equal(Status.Explode, a.status));
            Assert.Equal(2, Field<int>(play.Scene, "numberOfAliens"));
            play.Pad();
            play.Until(() => play.Screens.GetScreens().Any(), 10);
            // With every alien that came out blown up, the level ends lost.
            Assert.StartsWith("Level lost", Field<string>(Assert.IsType<PopUpScreen>(play.Screens.GetScreens().Last()), "message"));
        }

        [Fact]
        public void TeleportersSendEachAlienToTheNextDestination()
        {
            var play = Start(7);
            Avatar first = play.Aliens[0];
            play.Until(() => first.status == Status.Dematerialise, 40);
            play.Until(() => first.status == Status.Walk, 5);
            // The first alien reaches the first destination within a pixel; the second
            // materialises exactly at the second.
            Assert.Equal(new Vector2(1400, 556), first.position, new Vector2Comparer());
            Avatar second = play.Aliens[1];
            play.Until(() => second.status == Status.Materialise, 10);
            Assert.Equal(new Vector2(1450, 556), second.position);
        }

        [Fact]
        public void SavingEnoughAliensWinsAndUnlocksTheNextLevel()
        {
            var play = Start(1);
            // Set to 1 so that the win on level 1 shows as a rise to 2.
            play.Screens.levelsCompleted = 1;
            play.Until(() => play.Screens.GetScreens().Any(), 90);
            Assert.Equal(5, play.Saved);
            var popup = Assert.IsType<PopUpScreen>(Assert.Single(play.Screens.GetScreens()));
            Assert.StartsWith("Level complete", Field<string>(popup, "message"));
            Assert.Equal(2, play.Screens.levelsCompleted);
        }

        [Fact]
        public void LosingEveryAlienLosesTheLevel()
        {
            var play = Start(5);
            play.Screens.levelsCompleted = 5;
            play.Until(() => play.Screens.GetScreens().Any(), 90);
            Assert.StartsWith("Level lost", Field<string>(Assert.Single(play.Screens.GetScreens()), "message"));
            Assert.Equal(5, play.Screens.levelsCompleted);

            // The last alien saved with too few in ends the level too.
            play = Start(1);
            // Requiring 6 when only 5 aliens come out makes the win impossible.
            play.Hud.aliensRequired = 6;
            play.Until(() => play.Screens.GetScreens().Any(), 90);
            Assert.Equal(5, play.Saved);
            Assert.StartsWith("Level lost", Field<string>(Assert.Single(play.Screens.GetScreens()), "message"));
            // Still 5, because the ScreenManager and its count carry over from the first play.
            Assert.Equal(5, play.Screens.levelsCompleted);
        }

        [Fact]
        public void TheTutorialStopsAtEachMarkerUntilA()
        {
            var play = Start(0);
            Avatar alien = play.Aliens[0];
            play.Until(() => alien.position.X >= 200, 10);
            play.Frames(60);
            Vector2 at = alien.position;
            // The alien holds at the first marker, x 200, and no second alien comes out while the
            // tip is up.
            Assert.Equal(200, at.X, 0.5);
            Assert.Null(play.Aliens[1]);
            play.Pad(Buttons.A);
            play.Frames(1);
            play.Pad();
            play.Frames(60);
            // One A takes the tip down and the alien walks on.
            Assert.True(alien.position.X > at.X);
        }

        [Fact]
        public void AnotherGamerReturnsToTheMenuAndASignOutAsksForSignIn()
        {
            var play = Start(1);
            Gamer.SignedInGamers.gamers.Clear();
            // With nobody signed in, one frame signs a gamer in again on the first controller, and
            // no screen is up.
            play.Frames(1);
            Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
            Assert.Empty(play.Screens.GetScreens());

            Gamer.SignedInGamers.gamers[PlayerIndex.One] = new SignedInGamer("Another");
            play.Frames(1);
            // A different gamertag sends the game back through a LoadingScreen; Single fails
            // unless exactly one is there.
            play.Screens.GetScreens().OfType<LoadingScreen>().Single();
        }

        class Vector2Comparer : System.Collections.Generic.IEqualityComparer<Vector2>
        {
            /// <summary>
            /// Vectors within one pixel of each other count as equal.
            /// </summary>
            public bool Equals(Vector2 a, Vector2 b) => Vector2.Distance(a, b) < 1;
            /// <summary>
            /// A constant hash keeps near vectors, which compare equal, in the same bucket.
            /// </summary>
            public int GetHashCode(Vector2 v) => 0;
        }
    }
}
