using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GameStateManagement
{
    /// <summary>
    /// Keeps the stack of screens, updates and draws them, and routes input to the topmost active
    /// one. It also holds the state the screens share: fonts, menu art, the chosen storage device
    /// and the player's progress.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        List<GameScreen> screens = new List<GameScreen>();
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        Texture2D blankTexture;

        bool isInitialized;

        public Texture2D padLock;
        public Texture2D buyItNow;

        /// <summary>Chosen once per run by the storage selector on Start Game.</summary>
        public StorageDevice storage;
        public bool GameSaveLoaded;
        /// <summary>Highest unlocked level index; 0 leaves only the first level open.</summary>
        public int levelsCompleted;
        /// <summary>The controller that chose the level being played.</summary>
        public PlayerIndex inGamePlayer;

        public SpriteBatch SpriteBatch { get { return spriteBatch; } }
        public SpriteFont Font { get; private set; }
        public SpriteFont TitleFont { get; private set; }
        public SpriteFont ItemFont { get; private set; }
        public SpriteFont ItemFontSmall { get; private set; }

        public ScreenManager(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            isInitialized = true;
        }

        protected override void LoadContent()
        {
            ContentManager content = Game.Content;

            spriteBatch = new SpriteBatch(GraphicsDevice);
            Font = content.Load<SpriteFont>("GameFonts/menufont");
            TitleFont = content.Load<SpriteFont>("GameFonts/titlefont");
            ItemFont = content.Load<SpriteFont>("GameFonts/itemfont");
            ItemFontSmall = content.Load<SpriteFont>("GameFonts/itemfontsmall");
            blankTexture = content.Load<Texture2D>("pixel");
            padLock = content.Load<Texture2D>("MenuScreens/padlock");
            buyItNow = content.Load<Texture2D>("MenuScreens/buyitnow");

            foreach (GameScreen screen in screens)
                screen.LoadContent();
        }

        protected override void UnloadContent()
        {
            foreach (GameScreen screen in screens)
                screen.UnloadContent();
        }

        /// <summary>
        /// Updates every screen from the top down; only the topmost active screen gets the input,
        /// and screens under a full-screen one are told they are covered.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update();

            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                screen.Draw(gameTime);
            }
        }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (isInitialized)
                screen.LoadContent();

            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen at once; ExitScreen lets it transition off first.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();

            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Draws a black sprite over the whole screen, to darken what is beneath popups.
        /// </summary>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            spriteBatch.Begin();
            spriteBatch.Draw(blankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, alpha));
            spriteBatch.End();
        }

        /// <summary>
        /// Swaps the background screen for one showing the given art: 0 the main menu's, 1 the
        /// level select's.
        /// </summary>
        public void changeBackground(int background)
        {
            for (int i = 0; i < screens.Count; i++)
            {
                if (screens[i] is BackgroundScreen)
                {
                    if (isInitialized)
                        screens[i].UnloadContent();
                    screens[i] = new BackgroundScreen(background);
                    screens[i].ScreenManager = this;
                    if (isInitialized)
                        screens[i].LoadContent();
                    return;
                }
            }
        }

        /// <summary>
        /// Unlocks up to the given level and writes the progress to lgm.sav, the file
        /// MainMenuScreen loads when storage is chosen.
        /// </summary>
        public void saveProgess(int level, PlayerIndex player)
        {
            if (level > levelsCompleted)
                levelsCompleted = level;
            if (storage == null || !storage.IsConnected)
                return;

            StorageContainer container = storage.OpenContainer("LGM_Storage");
            MainMenuScreen.SaveGameData data = new MainMenuScreen.SaveGameData();
            data.Level = levelsCompleted;
            using (FileStream stream = File.Create(Path.Combine(container.Path, "lgm.sav")))
            {
                new XmlSerializer(typeof(MainMenuScreen.SaveGameData)).Serialize(stream, data);
            }
            container.Dispose();
        }
    }
}
