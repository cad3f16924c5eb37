#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace GameStateManagement
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    public class MenuEntry
    {
        #region Fields

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;
        int index;
        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        /// <remarks>
        /// The entries transition out of the selection effect when they are deselected.
        /// </remarks>
        float selectionFade;
        /// <summary>
        /// Type of menu, regarding size
        /// </summary>
        public string menuText;

        #endregion

        #region Properties


        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public int Index { get { return index; } set { index = value; } }

        #endregion

        #region Events


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;


        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Selected is null when no handler is attached.
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text)
        {
            this.text = text;
        }

        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                   GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            // The fade moves 4 units per second, so a full change between 0 and 1 takes 0.25
            // seconds. The value stays clamped to the range 0 to 1.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1f);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0f);
        }


        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                                 bool isSelected, GameTime gameTime)
        {
            // The arguments are red, green, blue and alpha bytes. The selected color differs from
            // the unselected one by its low red and full alpha.
            Color Selected = new Color(27, 255, 255, 255);
            Color NotSelected = new Color(225, 255, 255, 150); // grey-ish
            Color color = isSelected ? Selected : NotSelected;

            double time = gameTime.TotalGameTime.TotalSeconds;

            double pulsate = Math.Sin(time * 6) + 1;

            // Draw text, centered on the middle of each line.
            ScreenManager ScreenManager = screen.ScreenManager;
            SpriteBatch SpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont SpriteFont;
            // A null or unrecognized menuText falls through to ItemFont, as does "regular".
            switch (menuText)
            {
                case "regular":
                    SpriteFont = ScreenManager.ItemFont;
                    break;
                case "small":
                    SpriteFont = ScreenManager.ItemFontSmall;
                    break;
                default:
                    SpriteFont = ScreenManager.ItemFont;
                    break;
            }

            // LineSpacing / 2 is integer division, so a LineSpacing of 25 gives a vertical origin
            // of 12.
            Vector2 origin = new Vector2(0, SpriteFont.LineSpacing / 2);

            SpriteBatch.DrawString(SpriteFont, text, position, color, 0,
                                   origin, 1, SpriteEffects.None, 0);
        }


         /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                                 bool isSelected, GameTime gameTime,Boolean available)
        {
            // Same as the other Draw, except unselected entries get an alpha that depends on
            // availability.
            Color Selected = new Color(27, 255, 255, 255);
            Color NotSelected;
            // Available entries draw at alpha 150 and unavailable ones at 50. A selected entry
            // uses the Selected color whether or not it is available.
            if (available)
                NotSelected = new Color(225, 255, 255, 150); // grey-ish
            else
                NotSelected = new Color(225, 255, 255, 50); // grey-ish
            Color color = isSelected ? Selected : NotSelected;

            double time = gameTime.TotalGameTime.TotalSeconds;

            double pulsate = Math.Sin(time * 6) + 1;

            // Draw text, centered on the middle of each line.
            ScreenManager ScreenManager = screen.ScreenManager;
            SpriteBatch SpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont SpriteFont;
            switch (menuText)
            {
                case "regular":
                    SpriteFont = ScreenManager.ItemFont;
                    break;
                case "small":
                    SpriteFont = ScreenManager.ItemFontSmall;
                    break;
                default:
                    SpriteFont = ScreenManager.ItemFont;
                    break;
            }

            Vector2 origin = new Vector2(0, SpriteFont.LineSpacing / 2);

            SpriteBatch.DrawString(SpriteFont, text, position, color, 0,
                                   origin, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // Each value measures with the font Draw uses for it: ItemFontSmall for "small",
            // ItemFont for every other value, including null.
            switch (menuText)
            {
                case "regular":
                    return screen.ScreenManager.ItemFont.LineSpacing;
                case "small":
                    return screen.ScreenManager.ItemFontSmall.LineSpacing;
                default:
                    return screen.ScreenManager.ItemFont.LineSpacing;
            }
        }


        #endregion
    }
}
