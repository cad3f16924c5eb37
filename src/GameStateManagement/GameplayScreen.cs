/*
 * Ties a level's scene to the lifetime of this screen. The scene and its assets sit on a content
 * manager that is created in LoadContent and unloaded in UnloadContent, so they go when the
 * ScreenManager removes the screen. The screen fades in from black over 1.5 seconds and out over
 * 0.5 seconds by drawing a black overlay over the finished scene.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using LGM_Game;

namespace GameStateManagement
{
    /// <summary>
    /// Plays one level: builds the scene on its own content manager, updates it while the screen
    /// is active (a popup over it stops the level) and draws it.
    /// </summary>
    class GameplayScreen : GameScreen
    {
        ContentManager content;
        SceneManager scene;
        int level;

        public GameplayScreen(int level)
        {
            this.level = level;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            scene = new SceneManager(ScreenManager.GraphicsDevice, content, ScreenManager);
            scene.LoadScene(level);

            // Building the scene can take a while; resetting elapsed time stops the first update
            // from counting the load as game time and trying to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Passing false keeps the level from transitioning off when covered; IsActive still
            // turns false when another screen has focus, which pauses updateScene below.
            base.Update(gameTime, otherScreenHasFocus, false);

            if (IsActive)
                scene.updateScene(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            scene.drawScene(ScreenManager.SpriteBatch);

            // No overlay once fully on. At TransitionPosition 0.5, TransitionAlpha is 127 and the
            // overlay alpha is 128, about half black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
