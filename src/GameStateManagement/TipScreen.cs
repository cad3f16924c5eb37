using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// Popup tip box drawn over the game. A confirms and B cancels, each raising its event and then
    /// closing the box.
    /// </summary>
    class TipScreen : GameScreen
    {
        string message;
        Texture2D gradientTexture;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;
        public TipScreen(string message)
            : this(message, true)
        { }
        public TipScreen(string message, bool includeUsageText)
        {
            // When includeUsageText is true, the button hints are appended on new lines, so they
            // add to the measured box height.
            const string usageText = "\nA button = ok" + "\nB button = cancel";
            if (includeUsageText) { this.message = message + usageText; }
            else { this.message = message; }

            // IsPopup keeps the screens beneath drawn, and they are dimmed in Draw.
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent TipScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            gradientTexture = content.Load<Texture2D>(@"MenuScreens/gradient");
        }

        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // The events receive whichever player actually pressed the button, which matters when
            // ControllingPlayer is null.
            PlayerIndex playerIndex;
            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null) { Accepted(this, new PlayerIndexEventArgs(playerIndex)); }
                // The event is raised before ExitScreen, so handlers run while this screen is
                // still in the manager.
                ExitScreen();
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null) { Cancelled(this, new PlayerIndexEventArgs(playerIndex)); }
                ExitScreen();
            }
        }

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Position the message box and its text.
            Vector2 msgPos = font.MeasureString(message);
            // The box is right-aligned so its right edge stays at x=1080 whatever the text width.
            // It has 32px padding on each side horizontally and 16px vertically; the text starts
            // 32px in from the left and 16px below the top at 100.
            Vector2 textPos = new Vector2(1080 - ((int)msgPos.X + 32), 116);
            Rectangle msgBounds = new Rectangle(1080 - ((int)msgPos.X + 64), 100, (int)msgPos.X + 64, (int)msgPos.Y + 32);
            // Only the alpha follows the transition, so the box and text fade in and out together
            // over 0.2 seconds.
            Color colour = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Draw the background rectangle.
            spriteBatch.Draw(gradientTexture, msgBounds, colour);

            // Draw the message box text.
            spriteBatch.DrawString(font, message, textPos, colour);

            spriteBatch.End();
        }
    }
}
