/*
 * Adds tips to level 0. checkMarkers reports whether a tip is up, handleInput takes it down on A
 * and moves to the next marker, and draw shows it; the test shows the scene holding still
 * meanwhile. markers and tips are parallel arrays indexed by nextMarker, and loadContent must run
 * before draw, or the font and box are null.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LGM_Game
{
    /// <summary>
    /// Level 0: when the first alien reaches a marker the scene stops and a tip is shown until the
    /// player presses A.
    /// </summary>
    public class TutorialLevel : Level
    {
        /// <summary>
        /// These are X positions in map coordinates, rising. Marker i shows tips[i], so tips needs
        /// at least as many entries as markers.
        /// </summary>
        int[] markers = { 200, 330, 520 };
        string[] tips =
        {
            "Aliens walk out of the door by themselves.\nMove the cursor onto one with the left stick:\nit locks on. A trigger picks aliens facing that way.",
            "Hold RB and turn the right stick to choose an action,\nthen press A to give it to the locked alien.\nWithout RB the right stick scrolls the view.",
            "A wall! Climb over it or laser through it,\nor the aliens turn back and fall off the edge.\nY pauses. Save 3 aliens to win.",
        };
        int nextMarker;
        bool showingTip;

        SpriteFont font;
        Texture2D tipBox;

        public TutorialLevel(string name, string map, string back, int startX, int startY, int endX, int endY,
                             int aliens, int saves, int spawnRate, Avatar.AvatarOrientation direction, int[] actions)
            : base(name, map, back, startX, startY, endX, endY, aliens, saves, spawnRate, direction, actions)
        {
        }

        public void loadContent(ContentManager content)
        {
            font = content.Load<SpriteFont>("GameFonts/consoleInfo");
            tipBox = content.Load<Texture2D>("MenuScreens/gradient");
        }

        /// <summary>
        /// True while a tip is up; an alien passing the next marker puts that marker's tip up.
        /// </summary>
        public bool checkMarkers(Avatar[] aliens)
        {
            if (showingTip)
                return true;
            // Once the last tip is dismissed, the level plays like any other.
            if (nextMarker >= markers.Length)
                return false;
            foreach (Avatar alien in aliens)
            {
                // Null slots are skipped. With the first marker at 200, an alien at x 200.3 raises
                // the tip, and only reaching the next marker's x raises the next one.
                if (alien != null && alien.position.X >= markers[nextMarker])
                {
                    showingTip = true;
                    return true;
                }
            }
            return false;
        }

        public void handleInput(Controller controller)
        {
            if (showingTip && controller.select())
            {
                showingTip = false;
                // Moving on keeps an alien that is already past this marker from raising the same
                // tip again.
                nextMarker++;
            }
        }

        public void draw(SpriteBatch spriteBatch)
        {
            if (!showingTip)
                return;
            string tip = tips[nextMarker] + "\n\nPress A to carry on.";
            Vector2 size = font.MeasureString(tip);
            // Centres on a 1280 wide screen, 180 down: a 600 wide tip starts at x 340.
            Vector2 position = new Vector2((1280 - size.X) / 2, 180);
            // The box is padded 24 px on each side and 16 above and below, so that tip, if 120
            // high, gets a 648 by 152 box at (316, 164).
            spriteBatch.Draw(tipBox, new Rectangle((int)position.X - 24, (int)position.Y - 16,
                                                   (int)size.X + 48, (int)size.Y + 32), Color.White);
            spriteBatch.DrawString(font, tip, position, Color.White);
        }
    }
}
