/*
 * Tests game rules below the menus: ground and bricks in MapPhysics, built from textures drawn by
 * predicates, an alien climbing a step, the Hud's action wheel steered by the right stick, action
 * counts, telepad destinations, and a level that ends on a death. Play, Hud, Controller, Map and
 * Teleporter are each set up directly inside the test that uses them.
 */
using System;
using System.Linq;
using GameStateManagement;
using LGM_Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static LGM.Tests.Helpers;

namespace LGM.Tests
{
    [Collection("game")]
    public class RulesTests
    {
        readonly GameFixture fixture;

        public RulesTests(GameFixture fixture) => this.fixture = fixture;

        /// <summary>
        /// Fills pixels in row-major order, so index i is x = i % width and y = i / width. For a
        /// width of 100, i = 6010 is (10, 60). Pixels where opaque is true become Color.Black and
        /// the rest become Color.Transparent.
        /// </summary>
        Texture2D Texture(int width, int height, Func<int, int, bool> opaque)
        {
            var texture = new Texture2D(fixture.Game.GraphicsDevice, width, height);
            texture.SetData(Enumerable.Range(0, width * height)
                .Select(i => opaque(i % width, i / width) ? Color.Black : Color.Transparent).ToArray());
            return texture;
        }

        /// <summary>
        /// The ground is every row from 60 down. The stencil's opaque half, drawn at (10, 55),
        /// covers x 10–14 and y 55–64, so ground at x 10 now starts at 65 while x 15 still starts
        /// at 60. The stamp at (95, 95) runs past the 100×100 edge and must not throw. The brick
        /// added with addData spans x 30–39 with its top at 47, and a fully opaque cut over it
        /// leaves pixelGrid at 2. From below at y 58, getCeiling finds 49 under the brick and -1
        /// where nothing is overhead.
        /// </summary>
        [Fact]
        public void CutsClearOnlyTheMapsOwnGroundAndBricksStandOnIt()
        {
            Texture2D map = Texture(100, 100, (x, y) => y >= 60);
            var physics = new MapPhysics(map);
            uint[] data = new uint[100 * 100];
            Assert.Equal(new[] { 60, 10 }, physics.getHeight(10, 0, 5));
            Assert.True(physics.getHeight(10, 70, 5, 20));
            Assert.False(physics.getHeight(10, 50, 5, 20));

            Texture2D stencil = Texture(10, 10, (x, y) => x < 5);
            physics.updateMapStructure(stencil, new Vector2(10, 55), ref data, ref map);
            Assert.Equal(new[] { 65, 10 }, physics.getHeight(10, 0, 4));
            Assert.Equal(new[] { 60, 15 }, physics.getHeight(15, 0, 4));
            physics.updateMapStructure(stencil, new Vector2(95, 95), ref data, ref map);

            physics.addData(30, 50, 10, 3);
            Assert.Equal(2, physics.pixelGrid[39, 47]);
            Assert.Equal(0, physics.pixelGrid[40, 47]);
            Assert.Equal(new[] { 47, 30 }, physics.getHeight(30, 10, 5));
            Assert.Equal(new[] { 60, 30 }, physics.getHeight(30, 20, 5));
            physics.updateMapStructure(Texture(10, 10, (x, y) => true), new Vector2(30, 45), ref data, ref map);
            Assert.Equal(2, physics.pixelGrid[30, 48]);
            Assert.Equal(49, physics.getCeiling(32, 58, 1));
            Assert.Equal(-1, physics.getCeiling(50, 58, 1));
        }

        /// <summary>
        /// Level 1 gets a 10-row ledge at y 590–599 over x 250–499 and a one-row line at y 579 from
        /// x 400. The first alien climbs onto the ledge at 590, but the line is 590 − 579 = 11
        /// pixels higher, so it turns back near x 390.
        /// </summary>
        [Fact]
        public void AliensWalkUpTenPixelStepsAndTurnAtEleven()
        {
            var play = new Play(fixture, 1);
            int[,] grid = play.Map.physics.pixelGrid;
            for (int x = 250; x < 500; x++)
                for (int y = 590; y < 600; y++)
                    grid[x, y] = 1;
            for (int x = 400; x < 500; x++)
                grid[x, 579] = 1;
            play.Until(() => play.Aliens[0] != null);
            Avatar alien = play.Aliens[0];
            play.Until(() => alien.avatarOrientation == Avatar.AvatarOrientation.Left, 30);
            Assert.Equal(590, alien.getHeight());
            Assert.InRange(alien.position.X, 385, 395);
        }

        internal Hud NewHud(int[] actions) =>
            new Hud(new ContentManager(fixture.Game.Services, "Content"), actions);

        /// <summary>
        /// The stick vector is (sin, cos), so 0° points straight up and 90° points right. The right
        /// shoulder is held, and the controller must update before the Hud reads it.
        /// </summary>
        static void Turn(Hud hud, Controller controller, float degrees)
        {
            float radians = MathHelper.ToRadians(degrees);
            LGM_Game.GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero,
                new Vector2((float)Math.Sin(radians), (float)Math.Cos(radians)), 0, 0, Buttons.RightShoulder));
            controller.updateController(Frame);
            hud.updateHud(Frame, controller, false);
        }

        /// <summary>
        /// Slot 4 is the only empty slot in actions. At -90° the index keeps the 7 picked at 45°
        /// instead of changing.
        /// </summary>
        [Fact]
        public void TheWheelPicksTheSectorsIconAndSkipsEmptySlots()
        {
            int[] actions = { 1, 1, 1, 1, 0, 1, 1 };
            var hud = NewHud(actions);
            var controller = new Controller();
            Assert.Equal(3, hud.actionIndex);
            foreach (var (degrees, index) in new[] { (-10f, 6), (90f, 0), (10f, 6), (45f, 7), (-90f, 7), (-45f, 5), (170f, 2), (-170f, 2), (-135f, 3), (135f, 1) })
            {
                Turn(hud, controller, degrees);
                Assert.Equal(index, hud.actionIndex);
            }
            LGM_Game.GamePad.SetState(PlayerIndex.One, null);
        }

        /// <summary>
        /// Two uses take slot 3 from 2 to 0, and the index then drops to -1. Index 7, reached at
        /// 45°, has no entry in the seven-element array and is still selected after three uses.
        /// </summary>
        [Fact]
        public void UsingAnActionCountsItDownUntilTheSlotEmptiesButSuicideNeverRunsOut()
        {
            int[] actions = { 0, 0, 0, 2, 0, 0, 0 };
            var hud = NewHud(actions);
            hud.actionUsed();
            Assert.Equal(1, actions[3]);
            Assert.Equal(3, hud.actionIndex);
            hud.actionUsed();
            Assert.Equal(0, actions[3]);
            Assert.Equal(-1, hud.actionIndex);

            var controller = new Controller();
            Turn(hud, controller, 45);
            for (int i = 0; i < 3; i++)
                hud.actionUsed();
            Assert.Equal(7, hud.actionIndex);
            LGM_Game.GamePad.SetState(PlayerIndex.One, null);
        }

        /// <summary>
        /// A box overlapping the pad returns its destinations in the order they were added, and the
        /// fourth call wraps back to the first. A box off the pad gets Vector2.Zero.
        /// </summary>
        [Fact]
        public void ATelepadSendsToEachDestinationInTurn()
        {
            var pad = new Teleporter(new Vector2(100, 100), true);
            pad.addLocation(new Vector2(1, 2));
            pad.addLocation(new Vector2(3, 4));
            pad.addLocation(new Vector2(5, 6));
            var content = new ContentManager(fixture.Game.Services, "Content");
            var map = new Map(content, "Maps/level1");
            map.teleporters = new[] { pad };
            var onPad = new BoundingBox(new Vector3(95, 110, 0), new Vector3(110, 142, 0));
            var offPad = new BoundingBox(new Vector3(200, 110, 0), new Vector3(215, 142, 0));
            Assert.Equal(Vector2.Zero, map.checkTeleport(offPad));
            Assert.Equal(new Vector2(1, 2), map.checkTeleport(onPad));
            Assert.Equal(new Vector2(3, 4), map.checkTeleport(onPad));
            Assert.Equal(new Vector2(5, 6), map.checkTeleport(onPad));
            Assert.Equal(new Vector2(1, 2), map.checkTeleport(onPad));
        }

        /// <summary>
        /// No screen appears once 4 aliens are saved. Picking wheel slot 7 and holding A for one
        /// frame then costs one alien, and the level still ends as complete.
        /// </summary>
        [Fact]
        public void ALevelEndingOnADeathIsWonWhenEnoughWereSaved()
        {
            var play = new Play(fixture, 1);
            play.Until(() => play.Saved == 4, 90);
            Assert.Empty(play.Screens.GetScreens());
            play.Wheel(7);
            play.Pad(Buttons.A);
            play.Frames(1);
            play.Pad();
            play.Until(() => play.Screens.GetScreens().Any(), 10);
            Assert.Equal(1, Field<int>(play.Scene, "deadAliens"));
            Assert.StartsWith("Level complete", Field<string>(play.Screens.GetScreens().Single(), "message"));
        }
    }
}
