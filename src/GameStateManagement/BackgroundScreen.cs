/*
 * Draws one full-screen texture behind the other screens, using art loaded on a content manager
 * this screen owns. The texture name is built from the number given to the constructor. Draw tints
 * the texture by TransitionAlpha, so it fades in from black and back out over half a second each
 * way.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// Sits behind the menus and draws a full-screen picture: 0 the main menu's, 1 the level
    /// select's. It never transitions off when covered.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;
        int background;

        public BackgroundScreen(int background)
        {
            this.background = background;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The content manager is made once and reused if LoadContent runs again; unloading it
            // in UnloadContent releases the texture along with it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            // For example, 0 loads "MenuScreens/background0" and 1 loads
            // "MenuScreens/background1".
            backgroundTexture = content.Load<Texture2D>("MenuScreens/background" + background);
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Only the covered flag is dropped; focus is still passed on, so IsActive still turns
            // false under a focused screen.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            // Opaque blending ignores alpha, so the fade darkens the colour channels instead: 255
            // draws the texture as is, 0 draws black, and TransitionPosition 0.5 gives 127.
            byte fade = TransitionAlpha;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(fade, fade, fade));
            spriteBatch.End();
        }
    }
}
