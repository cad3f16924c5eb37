/*
 * Hosts the game: it asks for a 1280×720 back buffer, loads content from "Content", and registers
 * the gamer services component and a screen manager with its first screens. Each frame it clears
 * to black, then base.Draw lets the registered components, screens included, draw over that.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;

namespace LGM
{
    class GameRoot : Game
    {
        
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public GameRoot()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // The guide's stand-in completes the storage selector from this component, on a later
            // frame than the screens open it.
            Components.Add(new GamerServicesComponent(this));

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            // Added in this order, so the intro screen goes on last, above the menu and the
            // background.
            screenManager.AddScreen(new BackgroundScreen(0), null);
            screenManager.AddScreen(new MainMenuScreen(), null);
            screenManager.AddScreen(new IntroScreen(), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
