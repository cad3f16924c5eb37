using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace GameStateManagement
{
    /// <summary>
    /// The controls screen with the credits image; cancel returns to the menu.
    /// </summary>
    class CreditsScreen : ControlsScreen
    {
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            backgroundTexture = content.Load<Texture2D>("MenuScreens/credits");
        }
    }
}
