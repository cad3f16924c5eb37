using System;
using System.Linq;
using GameStateManagement;
using LGM_Game;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace LGM.Tests
{
    /// <summary>A level's scene as GameplayScreen builds it, driven a frame at a time.</summary>
    class Play
    {
        public readonly SceneManager Scene;
        public readonly ScreenManager Screens;
        TimeSpan total;

        public Play(GameFixture fixture, int level)
        {
            Screens = fixture.Screens;
            foreach (GameScreen screen in Screens.GetScreens())
                Screens.RemoveScreen(screen);
            Guide.ShowSignIn(1, false);
            Screens.inGamePlayer = PlayerIndex.One;
            Pad();
            Scene = new SceneManager(fixture.Game.GraphicsDevice,
                new ContentManager(fixture.Game.Services, "Content"), Screens);
            Scene.LoadScene(level);
        }

        public Avatar[] Aliens => Scene.levelPopulation;
        public Avatar First => Aliens.First(a => a != null);
        internal Hud Hud => Helpers.Field<Hud>(Scene, "hud");
        public Map Map => Helpers.Field<Map>(Scene, "map");
        public int Saved => Hud.aliensIn;

        /// <summary>Sets what the pad stand-in reports for player one.</summary>
        public void Pad(Buttons buttons = 0, Vector2 left = default, Vector2 right = default,
                        float leftTrigger = 0, float rightTrigger = 0)
        {
            LGM_Game.GamePad.SetState(PlayerIndex.One,
                new GamePadState(left, right, leftTrigger, rightTrigger, buttons));
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var step = TimeSpan.FromTicks(166667);
                total += step;
                Scene.updateScene(new GameTime(total, step));
                // As the game loop does each frame: finished sounds go back to the pool.
                FrameworkDispatcher.Update();
            }
        }

        public void Seconds(double seconds) => Frames((int)(seconds * 60));

        /// <summary>Runs until the condition holds, failing after the given time.</summary>
        public void Until(Func<bool> condition, double seconds = 60)
        {
            for (int i = 0; i < seconds * 60; i++)
            {
                if (condition())
                    return;
                Frames(1);
            }
            throw new Xunit.Sdk.XunitException("condition not reached in " + seconds + " s");
        }

        public Controller Controller => Helpers.Field<Controller>(Scene, "controller");

        /// <summary>Holds the right shoulder with the right stick at the action's sector of the wheel.</summary>
        public void Wheel(int action)
        {
            float degrees = new[] { 90f, 135f, 170f, -135f, -90f, -45f, 10f, 45f }[action];
            float radians = MathHelper.ToRadians(degrees);
            Pad(Buttons.RightShoulder, right: new Vector2((float)Math.Sin(radians), (float)Math.Cos(radians)));
            Frames(1);
            Pad();
            Frames(1);
        }

        /// <summary>Puts the cursor on the alien and presses A, as a player aiming with the stick.</summary>
        public void Aim(Avatar alien, Buttons buttons = Buttons.A, int after = 20)
        {
            float camera = MathHelper.Clamp(640 - alien.position.X, 1280 - Map.width, 0);
            Helpers.SetField(Scene, "cameraOffset", camera);
            Controller.offset = (int)camera;
            Helpers.SetField(Controller, "cursorPosition", alien.position - new Vector2(12, 8));
            Pad(buttons);
            Frames(1);
            Pad();
            Frames(after);
        }

        /// <summary>Chooses the action on the wheel and gives it to the alien.</summary>
        public void Give(Avatar alien, int action)
        {
            Wheel(action);
            Aim(alien);
        }

        public string Trace() => string.Join(" | ", Aliens.Where(a => a != null)
            .Select(a => $"{a.status} ({a.position.X:0},{a.position.Y:0})"));
    }
}
