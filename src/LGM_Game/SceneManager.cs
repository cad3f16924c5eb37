/*
 * Runs one level of the game. LoadScene reads a level description and loads its map, textures,
 * sounds and render targets. updateScene then advances, once per frame, the start delay, pause,
 * camera, spawning, aliens, targeting and actions, and drawScene draws the deformed terrain,
 * doors, bricks, aliens, cursor and HUD. LoadScene must run before either per-frame method, and
 * both also need the door sprites, sounds and screen manager that only the three-argument
 * constructor sets up. Each Avatar is built with this instance, which offers it saveAlien,
 * openExit, the texture and sound getters and the public bricks list. Results are shown by pushing
 * pop-up 0 when too few aliens were saved or pop-up 1 when enough were, and a win also saves the
 * next level index.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;
#endregion

namespace LGM_Game
{
    public class SceneManager
    {
        #region Fields
        /// <summary>
        /// Gamertag captured at construction; updateScene leaves for the main menu when the gamer
        /// signed in at the active index has a different tag.
        /// </summary>
        String gamerName;
        /// <summary>
        /// Toggled by the Y button; while true, updateScene still updates the HUD and camera but
        /// stops before spawning, aliens and actions.
        /// </summary>
        bool bPaused;

        Levels levels;
        Level level;
        /// <summary>
        /// Index of the loaded level; raised by one on a win and then passed to saveProgess.
        /// </summary>
        int _levelIndex;
        /// <summary>
        /// Set only when level index 0 is loaded; updateScene and drawScene use it whenever the
        /// level's name is "Tutorial".
        /// </summary>
        TutorialLevel tLevel;

        /// <summary>
        /// Total the end-of-level test counts against: the level ends when saved plus dead reaches
        /// it. suicideAllLGM lowers it to the number already spawned.
        /// </summary>
        int numberOfAliens;
        int deadAliens;
        TimeSpan spawnRate;
        TimeSpan spawnTime;
        Vector2 spawnLocation;
        Vector2 saveLocation;
        GraphicsDevice device;
        ContentManager content;
        Map map;
        Avatar[] aliens;
        Controller controller;
        Hud hud;
        /// <summary>
        /// Horizontal camera translation, clamped each unpaused or paused frame to between
        /// -(map.width - 1280) and 0.
        /// </summary>
        float cameraOffset;
        /// <summary>
        /// Start delay; see updateScene for how its Seconds component decides when the wait ends.
        /// </summary>
        TimeSpan waitToBegin;

        /// <summary>
        /// Positions drawn with brickTex at quarter scale; being public, the list can be filled
        /// from outside this class.
        /// </summary>
        public List<Vector2> bricks;

        Texture2D brickTex, cursor, cursorLocked, arrow, arrowLocked;
        /// <summary>
        /// Cursor arrow direction: -1 left, 1 right, 0 none.
        /// </summary>
        int nArrow;

        Texture2D[] deformTextures;
        Texture2D[] spriteAnimations;

        /// <summary>
        /// Once set, the exit door's opening animation advances; nothing in this class clears it.
        /// </summary>
        bool bDoorOpen;
        Texture2D door;

        AnimatingSprite animStartDoor;
        AnimatingSprite animEndDoor;

        Texture2D background;
        public SpriteBatch mapSpriteBatch;
        /// <summary>
        /// Swapped with deformScene each time deformations are stamped, so one of the two holds the
        /// accumulated result while the other is drawn into.
        /// </summary>
        RenderTarget2D target;

        Effect effect;
        RenderTarget2D shaderRenderTarget;

        SoundEffect positive;
        SoundEffect negative;
        SoundEffect[] alien_sfx;
        SoundEffect[] exit_sfx;
        double exitIndex;
        Random r;

        ScreenManager screenManager;

        /// <summary>
        /// Set by the first suicideAllLGM call; later calls only play the negative sound.
        /// </summary>
        bool suicideAll;

        Texture2D deformScene;
        float zoomLevel;

        public float speed;

        /// <summary>
        /// Number of aliens spawned so far, which is also the array slot the next alien goes into.
        /// </summary>
        int aliensInPlay;
        #endregion

        public GraphicsDevice graphicsDevice
        {
            get { return device; }
        }

        public Avatar[] levelPopulation
        {
            get { return aliens; }
        }

        #region Constructor

        /// <summary>
        /// Sets up only the device, controller, sprite batch, a back-buffer-sized target and empty
        /// level data. It loads no sounds or door sprites and leaves the screen manager unset, so
        /// the per-frame methods need the other constructor.
        /// </summary>
        public SceneManager(GraphicsDevice device, ContentManager content)
        {
            this.device = device;
            this.content = content;
            this.controller = new Controller();
            this.spawnTime = TimeSpan.FromSeconds(0);
            mapSpriteBatch = new SpriteBatch(device);
            device.Clear(Color.Black);
            target = new RenderTarget2D(mapSpriteBatch.GraphicsDevice, device.PresentationParameters.BackBufferWidth,
                      device.PresentationParameters.BackBufferHeight);
            levels = new Levels();
            bricks = new List<Vector2>();
        }


        /// <summary>
        /// Besides the shared setup, loads the feedback and exit sounds and both door sprites, and
        /// binds the controller to the screen manager's in-game player.
        /// </summary>
        public SceneManager(GraphicsDevice device, ContentManager content, ScreenManager screenManager)
        {
            this.device = device;
            this.content = content;
            this.controller = new Controller();
            this.spawnTime = TimeSpan.FromSeconds(0);
            mapSpriteBatch = new SpriteBatch(device);
            device.Clear(Color.Black);
            levels = new Levels();
            bricks = new List<Vector2>();
            positive = content.Load<SoundEffect>("Audio/positive_sound");
            negative = content.Load<SoundEffect>("Audio/negative_sound");

            animStartDoor = new AnimatingSprite();
            // Both doors use the same sheet and frame layout; only their frame rates differ, 10
            // for the entrance and 8 for the exit.
            SpriteAnimation anim = new SpriteAnimation(2400, 240, 6, 0, 0);
            animStartDoor.Animations.Add("Open", anim);
            animStartDoor.Position = Vector2.Zero;
            animStartDoor.Texture = content.Load<Texture2D>("Exits/Door_Sprite_Sheet");
            animStartDoor.Animations["Open"].FramesPerSecond = 10;
            animStartDoor.CurrentAnimation = "Open";

            animEndDoor = new AnimatingSprite();
            anim = new SpriteAnimation(2400, 240, 6, 0, 0);
            animEndDoor.Animations.Add("Open", anim);
            animEndDoor.Position = Vector2.Zero;
            animEndDoor.Texture = content.Load<Texture2D>("Exits/Door_Sprite_Sheet");
            animEndDoor.Animations["Open"].FramesPerSecond = 8;
            animEndDoor.CurrentAnimation = "Open";

            exit_sfx = new SoundEffect[3];
            exit_sfx[0] = content.Load<SoundEffect>("Audio/Exit_Home");
            exit_sfx[1] = content.Load<SoundEffect>("Audio/Exit_Wahoo");
            exit_sfx[2] = content.Load<SoundEffect>("Audio/Exit_Weee");

            // Seeded from the current second, so there are only 60 possible seeds.
            r = new Random(DateTime.Now.Second);

            this.screenManager = screenManager;

            waitToBegin = new TimeSpan(0, 0, 4);
            speed = 1.0f;

            controller.activePlayer = screenManager.inGamePlayer;
            // Recorded so updateScene can tell when a different gamer signs in at the same index.
            gamerName = Gamer.SignedInGamers[controller.activePlayer].Gamertag;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Replaces the alien array, map, HUD and both map-sized render targets with those of the
        /// chosen level.
        /// </summary>
        public void LoadScene(int levelIndex)
        {
            _levelIndex = levelIndex;
            level = levels.getLevel(levelIndex);

            // Level 0 is the tutorial; the same level object is cast to TutorialLevel so its
            // markers and overlay can be used.
            if (levelIndex == 0)
            {
                tLevel = (TutorialLevel)levels.getLevel(levelIndex);
                tLevel.loadContent(content);              
            }

            numberOfAliens = level._aliens;
            deadAliens = 0;
            aliens = new Avatar[numberOfAliens];
            this.map = new Map(content, level._map);
            background = content.Load<Texture2D>(level._back);
            spawnLocation = new Vector2(level._startX, level._startY);
            saveLocation = new Vector2(level._endX, level._endY);
            spawnRate = new TimeSpan(0, 0, level._spawnRate);
            // Starting the timer one second short of the rate makes the first alien appear after
            // one second of play rather than a full interval: with a 5 s rate the timer starts at
            // 4 s and reaches 5 s one second later.
            spawnTime = spawnRate.Subtract(new TimeSpan(0, 0, 1));
            map.setSafeZone(saveLocation);

            // Teleporters are optional in a level; without them the new map keeps its own value.
            if (level._teleporters != null)
            {
                map.teleporters = level._teleporters;
            }
            
            hud = new Hud(content, level._actions);
            cursor = content.Load<Texture2D>("HUD/cursor");
            cursorLocked = content.Load<Texture2D>("HUD/cursorTarget");
            arrow = content.Load<Texture2D>("HUD/arrow");
            arrowLocked = content.Load<Texture2D>("HUD/arrowTarget");
            hud.aliensRequired = level._saves;
            hud.aliensTotal = level._aliens;

            controller.mapSize = new Vector2(map.width, map.height);

            effect = content.Load<Effect>("FX/Deform");
            door = content.Load<Texture2D>("Exits/Door");

            loadDeformTextures();
            loadSpriteSheetAnimations();
            loadSoundEffects();

            this.brickTex = content.Load<Texture2D>("deforms/brick");

            // Within this class only its Format is read, to give deformScene the back buffer's
            // format.
            shaderRenderTarget = new RenderTarget2D(graphicsDevice, graphicsDevice.PresentationParameters.BackBufferWidth,
                      graphicsDevice.PresentationParameters.BackBufferHeight, false, graphicsDevice.PresentationParameters.BackBufferFormat,
                      DepthFormat.None, graphicsDevice.PresentationParameters.MultiSampleCount, RenderTargetUsage.DiscardContents);
            

            // Both deformation targets are the map's size, and drawScene stamps into them with no
            // camera transform, so stamp positions are map coordinates.
            target = new RenderTarget2D(mapSpriteBatch.GraphicsDevice, (int)(map.width), (int)(map.height));
            deformScene = new RenderTarget2D(graphicsDevice, (int)(map.width), (int)(map.height), false, shaderRenderTarget.Format, DepthFormat.None);
        }

        /// <summary>
        /// Returns the texture in the given slot; slots 1 and 4 hold null, and an index outside 0
        /// to 4 throws.
        /// </summary>
        public Texture2D getDeformTexture(int index)
        {
            return deformTextures[index];
        }

        /// <summary>
        /// Returns the alien sprite sheet in the given slot; valid slots are 0 to 13.
        /// </summary>
        public Texture2D getAnimationTexture(int index)
        {
            return spriteAnimations[index];
        }

        /// <summary>
        /// Returns the alien sound in the given slot; valid slots are 0 to 10.
        /// </summary>
        public SoundEffect getSoundEffect(int index)
        {
            return alien_sfx[index];
        }

       
        /// <summary>
        /// The early returns decide what runs: nothing while no gamer is signed in, only tutorial
        /// input while a marker holds, only the HUD during the start delay, and HUD plus camera
        /// while paused.
        /// </summary>
        public void updateScene(GameTime gameTime)
        {
            if (!checkSignedIn(controller.activePlayer))
                return;

            // Queues the return to the main menu but does not return, so the rest of this frame
            // still runs.
            if (Gamer.SignedInGamers[controller.activePlayer].Gamertag != gamerName)
            {
                LoadingScreen.Load(screenManager, false, null, new BackgroundScreen(1), new MainMenuScreen());
            }

            // While checkMarkers reports true the scene is frozen: no pause toggle, spawning or
            // alien updates, only tutorial input.
            if (level._name == "Tutorial" && tLevel.checkMarkers(aliens))
            {
                // Still require input from the gamepad.
                controller.updateController(gameTime);
                tLevel.handleInput(controller);
                return;
            }

            // The pause toggle is read before this frame's updateController call.
            if ((controller.yButton()))
            {
                if (bPaused)
                {
                    bPaused = false;
                }
                else
                {
                    bPaused = true;
                }
            }

            controller.updateController(gameTime);

            // Seconds is the seconds component, not TotalSeconds, so the wait ends once less than
            // a second remains: starting from 4 s, play begins after about 3 s. A negative
            // remainder also ends it.
            if (waitToBegin.Seconds > 0)
            {
                waitToBegin = waitToBegin.Subtract(gameTime.ElapsedGameTime);

                // Paused is passed as false, so the HUD never shows as paused during the delay.
                hud.updateHud(gameTime, controller, false);

                return;
            }

            if (!animStartDoor.Animations["Open"].Complete)
            {
                // stop playback at the last frame:
                animStartDoor.Animations["Open"].Update(gameTime, true);
            }

            // The exit door is drawn every frame, but its animation only advances once bDoorOpen
            // is set.
            if (bDoorOpen)
            {
                if (!animEndDoor.Animations["Open"].Complete)
                {
                    // stop playback at the last frame:
                    animEndDoor.Animations["Open"].Update(gameTime, true);
                }
            }
            

            hud.updateHud(gameTime, controller, bPaused);

            // Holding the right shoulder freezes the camera; otherwise the stick moves the view
            // opposite to the stick's sign, and the controller receives the offset before the
            // clamp below.
            if (!(controller.rightShoulder()))
            {
                cameraOffset -= controller.rightStickX();
                controller.offset = (int)cameraOffset;
            }
            
            if (cameraOffset > 0)
            {
                cameraOffset = 0;
            }

            // With a 2000-pixel-wide map the offset stays between -720 and 0.
            if (cameraOffset < -(map.width - 1280))
            {
                cameraOffset = -(map.width - 1280);
            }

            if (bPaused)
                return;

            // Reset only on unpaused frames, so while paused the last lock and arrow stay as they
            // were and are drawn that way.
            nArrow = 0;
            zoomLevel = 0;

            this.controller.targetLocked = false;

            // Time accumulates only on unpaused frames after the start delay.
            this.spawnTime += gameTime.ElapsedGameTime;
            
            this.addAlien();

            for (int i = 0; i < aliens.Length; i++)
            {
                if (aliens[i] != null)
                {
                    if (aliens[i].status == Avatar.AvatarStatus.Dead)
                    {
                        aliens[i] = null;
                        this.deadAliens++;
                        // Every alien is now accounted for, with saved ones counted by the HUD: 10
                        // aliens, 6 saved and this 4th death give 10 - (6 + 4) = 0. Fewer saved
                        // than required gives pop-up 0; otherwise pop-up 1 appears and the next
                        // level index is saved.
                        if ((numberOfAliens - (this.hud.aliensIn + this.deadAliens)) <= 0)
                        {
                            if (hud.aliensIn < hud.aliensRequired)
                            {
                                screenManager.AddScreen(new PopUpScreen(0), null);
                            }
                            else
                            {
                                screenManager.AddScreen(new PopUpScreen(1), null);
                                _levelIndex++;
                                screenManager.saveProgess(_levelIndex, controller.activePlayer);    
                            }
                        }
                    }
                    else
                    if (aliens[i].status == Avatar.AvatarStatus.Saved)
                    {
                        // Saved aliens leave the array here; the saved count itself is raised in
                        // saveAlien.
                        aliens[i] = null;
                        // NextDouble is in [0, 1), so exactly one range matches and one exit sound
                        // plays; the third range is the widest, so its sound is the most likely.
                        exitIndex = r.NextDouble();
                        if (exitIndex >= 0.0 && exitIndex <= 0.3)
                        { exit_sfx[0].Play(); }
                        if (exitIndex > 0.3 && exitIndex <= 0.6)
                        { exit_sfx[1].Play(); }
                        if (exitIndex > 0.6 && exitIndex <= 1.0)
                        { exit_sfx[2].Play(); }
                    }
                    else
                    {
                        // zoomLevel was set to 0 above, so every avatar receives 0.
                        aliens[i].updateAvatar(map, gameTime, zoomLevel);
                        
                        // Only the first qualifying alien in array order is locked in a frame;
                        // later ones are still updated but not tested.
                        if (!controller.targetLocked)
                        {
                            if (lockTarget(controller.rightTrigger(), controller.leftTrigger(), aliens[i]))
                            {
                                controller.targetLocked = true;
                                controller.targetNumber = i;
                            }

                            if (controller.rightTrigger())
                            { 
                                nArrow = 1; 
                            }
                            
                            if (controller.leftTrigger())
                            { 
                                nArrow = -1; 
                            }
                        }
                    }
                }
            }

            if (controller.targetLocked)
            {
                if (this.controller.select())
                {
                    if (hud.actionIndex >= 0)
                    {
                        // An alien already running an action accepts only action 2, and only if it
                        // is not already exploding; anything else gives the negative sound.
                        if (!aliens[controller.targetNumber].actionRunning())
                        {
                            aliens[controller.targetNumber].runAction(hud.actionIndex);
                            hud.actionUsed();
                            // Action 7 is applied to the target and then arms every other spawned
                            // alien through suicideAllLGM.
                            if (hud.actionIndex == 7)
                            { suicideAllLGM(); }
                            positive.Play();
                        }
                        else
                        {
                            if (hud.actionIndex == 2)
                            {
                                if ((aliens[controller.targetNumber].status != Avatar.AvatarStatus.Explode) && (aliens[controller.targetNumber].status != Avatar.AvatarStatus.Exploding))
                                {
                                    aliens[controller.targetNumber].runAction(hud.actionIndex);
                                    hud.actionUsed();
                                    positive.Play();
                                }
                                else
                                {
                                    negative.Play();
                                }
                            }
                            else
                            {
                                negative.Play();
                            }
                        }
                    }
                    else
                    {
                        negative.Play();
                    }
                }
            }

            // Action 7 works without a locked target; the negative sound below is only for other
            // actions. Once everyone is armed, a select on a locked target was answered above.
            if (hud.actionIndex == 7 && !(controller.targetLocked && suicideAll))
            {
                if (this.controller.select())
                {
                    suicideAllLGM();
                }
            }

            // With no locked target, select gives the negative sound for every action except 7,
            // which is handled above.
            if (controller.targetLocked == false)
            {
                if (hud.actionIndex != 7)
                {
                    if (this.controller.select())
                    {
                        negative.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Only the first call arms the aliens; later calls play the negative sound.
        /// </summary>
        private void suicideAllLGM()
        {
            // Lowering the total to the number already spawned stops addAlien from spawning more
            // and lets the level end once the spawned aliens are saved or dead. This runs on every
            // call.
            this.numberOfAliens = aliensInPlay;
            if (!suicideAll)
            {
                suicideAll = true;
                Random r = new Random();
                double result = 1.0;
                TimeSpan ts = new TimeSpan(0, 0, 0, 0, 0);
            
                for (int i = 0; i < aliens.Length; i++)
                {
                    if (aliens[i] != null)
                    {
                        // Each alien gets its own fuse of 0 to 750 ms, drawn from a Random local
                        // to this call.
                        result = (r.NextDouble() * 750.0);
                        ts = TimeSpan.FromMilliseconds(result);
                        aliens[i].fuseLength = ts;
                        aliens[i].runAction(2);
                    }
                }
            }
            else
            {
                negative.Play();
            }
        }

        /// <summary>
        /// An alien qualifies only if it is not in Jetpack, Climb or Explode status and intersects
        /// the controller's target area. A held right trigger accepts only aliens facing right and
        /// a held left trigger only those facing left, with right checked first when both are held;
        /// with neither held, any alien in the area qualifies. Each trigger also sets the arrow
        /// direction.
        /// </summary>
        public bool lockTarget(bool bRight, bool bLeft, Avatar alien)
        {
            if ((alien.status == Avatar.AvatarStatus.Jetpack) || (alien.status == Avatar.AvatarStatus.Climb) || (alien.status == Avatar.AvatarStatus.Explode))
            { return false; }

            if (alien.collisionSkin.Intersects(this.controller.targetArea))
            {
                if (bRight)
                {
                    nArrow = 1;
                    if (alien.avatarOrientation == Avatar.AvatarOrientation.Right)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (bLeft)
                    {
                        nArrow = -1;
                        if (alien.avatarOrientation == Avatar.AvatarOrientation.Left)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Spawns at most one alien per call, facing the level's direction cast to an orientation,
        /// then restarts the interval.
        /// </summary>
        private void addAlien()
        {
            // aliensInPlay < numberOfAliens keeps the slot inside the array, which LoadScene sized
            // to numberOfAliens and which suicideAllLGM only shrinks the limit of.
            if ((aliensInPlay < numberOfAliens) && (this.spawnTime >= this.spawnRate))
            {
                aliens[aliensInPlay] = new Avatar(content, this.spawnLocation, this);
                aliens[aliensInPlay].avatarOrientation = (Avatar.AvatarOrientation)level._direction;
                aliensInPlay++;
                this.spawnTime = TimeSpan.FromSeconds(0);
                hud.aliensOut += 1;
            }           
        }

        /// <summary>
        /// Counts one saved alien and opens the exit on the first save. Example: with 10 aliens and
        /// 2 dead, the save that makes 8 gives 10 - (8 + 2) = 0, and with 5 required pop-up 1
        /// appears.
        /// </summary>
        public void saveAlien()
        {
            if (!bDoorOpen)
            {
                bDoorOpen = true;
            }

            hud.aliensIn += 1;
            // When this save brings the count to zero the level ends here: won when enough aliens
            // were saved, else lost, as updateScene decides it on the last death.
            if ((numberOfAliens - (this.hud.aliensIn + this.deadAliens)) <= 0 && (hud.aliensIn >= hud.aliensRequired))
            {
                screenManager.AddScreen(new PopUpScreen(1), null);
                _levelIndex++;
                screenManager.saveProgess(_levelIndex, controller.activePlayer);
            }
            else if ((numberOfAliens - (this.hud.aliensIn + this.deadAliens)) <= 0)
            {
                screenManager.AddScreen(new PopUpScreen(0), null);
            }
        }

        /// <summary>
        /// Opens the exit without counting a save; calling it again has no effect.
        /// </summary>
        public void openExit()
        {
            if (!bDoorOpen)
            {
                bDoorOpen = true;
            }
        }

        /// <summary>
        /// Draws in layers: pending deformations are folded into the kept deformation texture
        /// first, then background and terrain under the camera, then doors, bricks, aliens and
        /// cursor under the camera, and the HUD last in screen space.
        /// </summary>
        public void drawScene(SpriteBatch spriteBatch)
        {
            Matrix cameraTranslation = Matrix.CreateTranslation(cameraOffset, 0, 0);
            device.Clear(Color.Black);

            // Stamping runs only on frames that have deformations, and the list is cleared after
            // use, so each deformation is drawn once and then lives on in deformScene.
            if (this.map.deformations.Count > 0)
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                // Matrix.Identity rather than the camera, so stamps land at map coordinates in the
                // map-sized texture.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, Matrix.Identity);
                spriteBatch.Draw(deformScene, Vector2.Zero, Color.White);
                foreach (Deformation deform in this.map.deformations)
                {
                    spriteBatch.Draw(deform.deform, deform.position, Color.White);
                }
                this.map.deformations.Clear();
                spriteBatch.End();
                device.SetRenderTarget(null);
                // The render target becomes deformScene, passed to the effect as "deformTexture"
                // when the terrain is drawn; the old deformScene is the next frame's target, as a
                // target is never drawn into itself.
                Texture2D drawn = target;
                target = (RenderTarget2D)deformScene;
                deformScene = drawn;
                device.Clear(Color.Black);
            }

            // Opaque blending makes the background overwrite what is below it.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, null, cameraTranslation);
            spriteBatch.Draw(background, Vector2.Zero, Color.White);
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, effect, cameraTranslation);
            // With deferred sorting the sprites are submitted at End, so the parameter set after
            // Begin is in place when the map is drawn.
            effect.Parameters["deformTexture"].SetValue(deformScene);
            spriteBatch.Draw(this.map.mapTex, Vector2.Zero, Color.White);
                
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, null, null, null, null, cameraTranslation);

            float offsetFromCenter = 50.0f;
            // Doors are drawn at quarter scale, 50 pixels left of and 20 above the spawn and save
            // points.
            Vector2 startOffset = new Vector2(spawnLocation.X - offsetFromCenter, spawnLocation.Y - 20);
            Vector2 endOffset = new Vector2(saveLocation.X - offsetFromCenter, saveLocation.Y - 20);
                       
            this.animStartDoor.Position = startOffset;  
            this.animStartDoor.Draw(spriteBatch, 0.25f, false);

            this.animEndDoor.Position = endOffset;  
            this.animEndDoor.Draw(spriteBatch, 0.25f, false);

            int i;

            for (i = 0; i < bricks.Count; i++)
            {
                spriteBatch.Draw(brickTex, bricks[i], null, Color.White, 0.0f, Vector2.Zero, 0.25f, SpriteEffects.None, 0.0f);
            }

            for (i = 0; i < this.aliens.Length; i++)
            {
                if (this.aliens[i] != null)
                    this.aliens[i].drawAvatar(spriteBatch);
            }

            // The locked cursor is drawn when a target was locked this frame, or kept from before
            // a pause.
            if (this.controller.targetLocked)
            {
                spriteBatch.Draw(cursorLocked, controller.position, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                if (this.nArrow == -1)
                {
                    // For -1 the arrow is drawn mirrored 30 pixels left of and above the cursor;
                    // for 1 it is drawn unmirrored 30 pixels right and above; 0 draws no arrow.
                    spriteBatch.Draw(arrowLocked, controller.position - new Vector2(30, 30), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
                }
                else
                {
                    if (this.nArrow == 1)
                    {
                        spriteBatch.Draw(arrowLocked, controller.position - new Vector2(-30, 30), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                    }
                }
            }
            else
            {
                spriteBatch.Draw(cursor, controller.position, null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                if (this.nArrow == -1)
                {
                    spriteBatch.Draw(arrow, controller.position - new Vector2(30, 30), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
                }
                else
                {
                    if (this.nArrow == 1)
                    {
                        spriteBatch.Draw(arrow, controller.position - new Vector2(-30, 30), null, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                    }
                }
            }
            spriteBatch.End();

            // This batch has no camera transform, so the HUD stays fixed on screen while the view
            // scrolls.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            this.hud.drawActions(spriteBatch);
            this.hud.drawScoreConsole(spriteBatch);
            this.hud.drawSafeArea(spriteBatch);
            this.hud.drawPauseIcon(spriteBatch);
            if (level._name == "Tutorial")
                tLevel.draw(spriteBatch);
            spriteBatch.End();
        }

        private void loadDeformTextures()
        {
            // Five slots, of which only 0, 2 and 3 are loaded.
            this.deformTextures = new Texture2D[5];
            this.deformTextures[0] = content.Load<Texture2D>("deforms/DrillCut");
            this.deformTextures[2] = content.Load<Texture2D>("deforms/Explosion");
            this.deformTextures[3] = content.Load<Texture2D>("deforms/LaserCannon");
        }

        private void loadSpriteSheetAnimations()
        {
            // These slot numbers are the indices getAnimationTexture returns from, so their order
            // must match the indices passed to it.
            spriteAnimations = new Texture2D[14];
            spriteAnimations[0] = content.Load<Texture2D>("SpriteSheets/Alien_Drill_Sheet");
            spriteAnimations[1] = content.Load<Texture2D>("SpriteSheets/Alien_Block_Sheet");
            spriteAnimations[2] = content.Load<Texture2D>("SpriteSheets/Alien_Explode_Sheet");
            spriteAnimations[3] = content.Load<Texture2D>("SpriteSheets/Alien_LaserCanon_Sheet");
            spriteAnimations[4] = content.Load<Texture2D>("SpriteSheets/Alien_RocketPack_Sheet1");
            spriteAnimations[5] = content.Load<Texture2D>("SpriteSheets/Alien_Climb_Sheet");
            spriteAnimations[6] = content.Load<Texture2D>("SpriteSheets/Alien_Builder_Sheet");
            spriteAnimations[7] = content.Load<Texture2D>("SpriteSheets/Alien_Falling_Sheet");
            spriteAnimations[8] = content.Load<Texture2D>("SpriteSheets/Alien_Walk_Sheet");
            spriteAnimations[9] = content.Load<Texture2D>("SpriteSheets/Alien_Dematerialise_Sheet");
            spriteAnimations[10] = content.Load<Texture2D>("SpriteSheets/Alien_Materialise_Sheet");
            spriteAnimations[11] = content.Load<Texture2D>("SpriteSheets/Alien_Splatter_Sheet");
            spriteAnimations[12] = content.Load<Texture2D>("SpriteSheets/Alien_Walk_Climber_Sheet");
            spriteAnimations[13] = content.Load<Texture2D>("SpriteSheets/Alien_Walk_RocketPack_Sheet");
        }

        private void loadSoundEffects()
        {
            // These slot numbers are the indices getSoundEffect returns from, so their order must
            // match the indices passed to it.
            alien_sfx = new SoundEffect[11];
            alien_sfx[0] = content.Load<SoundEffect>("Audio/Driller");
            alien_sfx[1] = content.Load<SoundEffect>("Audio/stop");
            alien_sfx[2] = content.Load<SoundEffect>("Audio/pop");
            alien_sfx[3] = content.Load<SoundEffect>("Audio/laser_blast");
            alien_sfx[4] = content.Load<SoundEffect>("Audio/rocket_pack");
            alien_sfx[5] = content.Load<SoundEffect>("Audio/climb");
            alien_sfx[6] = content.Load<SoundEffect>("Audio/brick_materialise");
            alien_sfx[7] = content.Load<SoundEffect>("Audio/splatter");
            alien_sfx[8] = content.Load<SoundEffect>("Audio/dematerialise");
            alien_sfx[9] = content.Load<SoundEffect>("Audio/materialise");
            alien_sfx[10] = content.Load<SoundEffect>("Audio/uho"); ;
        }

        /// <summary>
        /// When no gamer is signed in at the index, opens the sign-in guide for one player unless
        /// it is already visible and returns false, and updateScene then skips the frame.
        /// </summary>
        bool checkSignedIn(PlayerIndex activePlayer)
        {
            if (Gamer.SignedInGamers[activePlayer] == null)
            {
                if (!Guide.IsVisible)
                    Guide.ShowSignIn(1, false);
                return false;
            }
            return true;
        }

        #endregion

    }
}
