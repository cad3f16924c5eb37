/*
 * Starts one game shared by every test in the "game" collection. Helpers build input states and
 * read and write private fields by name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameStateManagement;
using LGM;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LGM.Tests
{
    /// <summary>
    /// One game for the whole run (MonoGame has one window): started for a frame, as Program does,
    /// with saves kept in a folder of the test's own.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public GameFixture()
        {
            // Set before the game is made, so that LocalApplicationData, which .NET takes from
            // XDG_DATA_HOME on Linux, points into a fresh temporary folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME",
                Directory.CreateTempSubdirectory("lgm-tests").FullName);
            Game = new GameRoot();
            // One frame runs the game's start-up before any test uses it.
            Game.RunOneFrame();
        }

        internal GameRoot Game { get; }

        public ScreenManager Screens => Game.Components.OfType<ScreenManager>().Single();

        public void Dispose() => Game.Dispose();
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }

    static class Helpers
    {
        /// <summary>
        /// 166667 ticks is about 16.7 ms, one frame at 60 frames a second.
        /// </summary>
        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromTicks(166667));

        public static InputState Press(Keys key)
        {
            var input = new InputState();
            input.CurrentKeyboardStates[0] = new KeyboardState(key);
            return input;
        }

        public static InputState Press(Buttons button)
        {
            var input = new InputState();
            input.CurrentGamePadStates[0] = new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button);
            return input;
        }

        /// <summary>
        /// Walks up the base types, so a private field declared by a base class is found too.
        /// </summary>
        static FieldInfo FindField(Type type, string name) =>
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
            ?? FindField(type.BaseType, name);

        public static T Field<T>(object owner, string name) => (T)FindField(owner.GetType(), name).GetValue(owner);

        public static void SetField(object owner, string name, object value) =>
            FindField(owner.GetType(), name).SetValue(owner, value);
    }
}
