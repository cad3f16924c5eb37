/*
 * A popup over the main menu that darkens what lies beneath and draws a centred title image with a
 * prompt under it. Both fade with TransitionAlpha. Selecting starts a 0.5 second transition off,
 * after which GameScreen removes the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// The title card shown over the main menu at start; the select button dismisses it.
    /// </summary>
    class IntroScreen : GameScreen
    {
        Texture2D introTexture;

        public IntroScreen()
        {
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // Loaded through the game's shared content manager, so the texture stays loaded after
            // this screen is removed.
            introTexture = ScreenManager.Game.Content.Load<Texture2D>("MenuScreens/intro");
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            // Select also accepts Space, Enter and Start, not only the A shown in the prompt.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
                ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Color colour = new Color(255, 255, 255, (int)TransitionAlpha);
            const string message = "Press A to start";

            // Fully on, this gives 255 * 2 / 3 = 170, leaving the menu at about a third of its
            // brightness; it falls to 0 as the screen fades out.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Integer division centres the image; a texture larger than the viewport gets a
            // negative offset.
            Vector2 position = new Vector2((viewport.Width - introTexture.Width) / 2,
                                           (viewport.Height - introTexture.Height) / 2);
            // The prompt is centred by its measured width and sits 20 pixels below the bottom of
            // the image.
            Vector2 textPosition = new Vector2((viewport.Width - font.MeasureString(message).X) / 2,
                                               position.Y + introTexture.Height + 20);

            // NonPremultiplied blending makes the alpha in the colour fade both the image and the
            // text.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(introTexture, position, colour);
            spriteBatch.DrawString(font, message, textPosition, colour);
            spriteBatch.End();
        }
    }
}
