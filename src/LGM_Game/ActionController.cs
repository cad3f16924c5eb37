/*
 * Drives an avatar's special actions, numbered 0 to 6 in the order of the sprite slots built in
 * loadActions (drill, block, explode, laser, jetpack, climb, build). loadActions must run before
 * anything else, since it creates every sprite and fetches the sounds. runAction places the
 * action's sprite, sets actionRunning and records the index. After that, updateAction,
 * updateAvatarPosition and drawAction run each frame, and each switches on avatar.status rather
 * than the index, so the status the avatar holds picks the behaviour. An action ends when one of
 * them clears actionRunning.
 */
using System;
using Microsoft.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using GameStateManagement;

namespace LGM_Game
{
    /// <summary>
    /// Holds one set of sprites and counters, so it tracks a single selected action at a time for
    /// the avatar passed in.
    /// </summary>
    class ActionController
    {
        SceneManager scene;

        /// <summary>
        /// Plain walk cycle shown while the avatar walks during the Explode and BuildStep states.
        /// </summary>
        AnimatingSprite walkSprite;
        /// <summary>
        /// Walk cycles drawn in the Jetpack and Climb states respectively.
        /// </summary>
        public AnimatingSprite walkJetPackSprite;
        public AnimatingSprite walkClimbSprite;
        /// <summary>
        /// Indexed by action number 0–6; the same number picks the texture from
        /// scene.getAnimationTexture and, in updateAction, the terrain stamp from
        /// scene.getDeformTexture.
        /// </summary>
        AnimatingSprite[] actionSprites;

        /// <summary>
        /// Set by runAction; the per-state update and draw code indexes actionSprites with it, so
        /// it must be 0–6 whenever those states use it.
        /// </summary>
        int selectedAction;
        bool bInAction;
        public bool actionRunning { get { return bInAction; } set { bInAction = value; } }
        /// <summary>
        /// Bricks one build lays before it ends; bricksLaid counts up to this and is then reset.
        /// </summary>
        int maxBrickCount = 5;
        AnimatingSprite brickSprite;
        Vector2 lastBrickPosition;
        /// <summary>
        /// Avatar position when the last brick was laid; BuildStep compares the avatar's X against
        /// it to decide when to lay the next one.
        /// </summary>
        Vector2 builderPosition;
        int bricksLaid;
        /// <summary>
        /// Drill depth: a drill ends once actionMovement.Y passes 50.
        /// </summary>
        Vector2 cutDepth = new Vector2(0, 50);
        /// <summary>
        /// Movement accumulated by the current action; beginAction zeroes it.
        /// </summary>
        Vector2 actionMovement = new Vector2(0, 0);
        AnimatingSprite blastSprite;
        /// <summary>
        /// Countdown for the Explode state; the constructor sets 3 s and the fuseLength setter
        /// replaces it.
        /// </summary>
        TimeSpan fuse;
        SpriteFont infoFont;

        /// <summary>
        /// Slots 0–6 hold the scene's sounds 0–6, and slot 7 holds its sound 10, which is played
        /// when the fuse runs out.
        /// </summary>
        Microsoft.Xna.Framework.Audio.SoundEffect[] sfx;
        /// <summary>
        /// Created on first use in updateAction and replayed whenever they stop, so each sound
        /// loops for as long as its state lasts.
        /// </summary>
        SoundEffectInstance climbInstance, rocketInstance, explodeInstance;
        AlienExplode exploder;
        /// <summary>
        /// Grounded calls counted during a drill; at 20 the drill is cut short.
        /// </summary>
        int drillFail;

        public TimeSpan fuseLength
        {
            set { fuse = value; }
        }

        /// <summary>
        /// Allocates storage and sets the 3 s fuse; the sprites stay null until loadActions runs.
        /// </summary>
        public ActionController(SceneManager scene)
        {
            this.scene = scene;
            actionSprites = new AnimatingSprite[7];
            sfx = new SoundEffect[8];
            fuse = new TimeSpan(0, 0, 3);
        }

        /// <summary>
        /// Builds the walk, brick, blast and seven action sprites, and caches the sounds, the font
        /// and the explosion particles. The climb and jetpack walk cycles are started here; most
        /// textures and all the sounds are taken from scene.
        /// </summary>
        public void loadActions(ContentManager content)
        {
            walkSprite = new AnimatingSprite();
            // In every sheet here the first argument is the third times a frame size: 9 × 192 =
            // 1728, and for the blast 11 × 600 = 6600.
            SpriteAnimation walkf = new SpriteAnimation(1728, 192, 9, 0, 0);
            walkSprite.Animations.Add("Walk", walkf);
            walkSprite.Position = Vector2.Zero;
            walkSprite.Texture = content.Load<Texture2D>("SpriteSheets/Alien_Walk_Sheet");
            walkSprite.Animations["Walk"].FramesPerSecond = 7;
            walkSprite.CurrentAnimation = "Walk";

            walkClimbSprite = new AnimatingSprite();
            SpriteAnimation walkClimbf = new SpriteAnimation(1728, 192, 9, 0, 0);
            walkClimbSprite.Animations.Add("Walk", walkClimbf);
            walkClimbSprite.Position = new Vector2(400, 300);
            // Scene animation textures 12 and 13 hold the climb and jetpack walk cycles; 0–6 hold
            // the action sheets built below.
            walkClimbSprite.Texture = scene.getAnimationTexture(12);
            walkClimbSprite.Animations["Walk"].FramesPerSecond = 7;
            walkClimbSprite.CurrentAnimation = "Walk";
            walkClimbSprite.StartAnimation();

            walkJetPackSprite = new AnimatingSprite();
            SpriteAnimation walkJetPackf = new SpriteAnimation(1728, 192, 9, 0, 0);
            walkJetPackSprite.Animations.Add("Walk", walkJetPackf);
            walkJetPackSprite.Position = new Vector2(400, 300);
            walkJetPackSprite.Texture = scene.getAnimationTexture(13);
            walkJetPackSprite.Animations["Walk"].FramesPerSecond = 7;
            walkJetPackSprite.CurrentAnimation = "Walk";
            walkJetPackSprite.StartAnimation();

            brickSprite = new AnimatingSprite();
            SpriteAnimation brickf = new SpriteAnimation(3264, 192, 17, 0, 0);
            brickSprite.Animations.Add("Brick", brickf);
            brickSprite.Position = Vector2.Zero;
            brickSprite.Texture = content.Load<Texture2D>("SpriteSheets/Block_Materialize_Sheet");
            brickSprite.Animations["Brick"].FramesPerSecond = 7;
            brickSprite.CurrentAnimation = "Brick";

            blastSprite = new AnimatingSprite();
            SpriteAnimation blastf = new SpriteAnimation(6600, 200, 11, 0, 0);
            blastSprite.Animations.Add("Blast", blastf);
            blastSprite.Position = Vector2.Zero;
            blastSprite.Texture = content.Load<Texture2D>("SpriteSheets/LaserCanonBlast_Sheet");
            blastSprite.Animations["Blast"].FramesPerSecond = 6;
            blastSprite.CurrentAnimation = "Blast";

            // One local is reused for each action sprite, and the slot it is stored in is the
            // action number that runAction takes.
            AnimatingSprite sprite = new AnimatingSprite();
            SpriteAnimation anim = new SpriteAnimation(960, 192, 5, 0, 0);
            sprite.Animations.Add("Drill", anim);
            sprite.Position = Vector2.Zero;
            sprite.Texture = scene.getAnimationTexture(0);
            sprite.Animations["Drill"].FramesPerSecond = 7;
            sprite.CurrentAnimation = "Drill";
            actionSprites[0] = sprite;

            sprite = new AnimatingSprite();
            anim = new SpriteAnimation(2496, 192, 13, 0, 0);
            sprite.Animations.Add("Block", anim);
            sprite.Position = Vector2.Zero;
            sprite.Texture = scene.getAnimationTexture(1);
            sprite.Animations["Block"].FramesPerSecond = 9;
            sprite.CurrentAnimation = "Block";
            actionSprites[1] = sprite;

            sprite = new AnimatingSprite();
            anim = new SpriteAnimation(2112, 192, 11, 0, 0);
            sprite.Animations.Add("Explode", anim);
            sprite.Position = Vector2.Zero;
            sprite.Texture = scene.getAnimationTexture(2);
            sprite.Animations["Explode"].FramesPerSecond = 6;
            sprite.CurrentAnimation = "Explode";
            actionSprites[2] = sprite;

            sprite = new AnimatingSprite();
            anim = new SpriteAnimation(1920, 192, 10, 0, 0);
            sprite.Animations.Add("Laser", anim);
            sprite.Position = Vector2.Zero;
            sprite.Texture = scene.getAnimationTexture(3);
            sprite.Animations["Laser"].FramesPerSecond = 6;
            sprite.CurrentAnimation = "Laser";
            actionSprites[3] = sprite;

            sprite = new AnimatingSprite();
            anim = new SpriteAnimation(3072, 192, 16, 0, 0);
            sprite.Animations.Add("JetPack", anim);
            sprite.Position = Vector2.Zero;
            sprite.Texture = scene.getAnimationTexture(4);
            sprite.Animations["JetPack"].FramesPerSecond = 6;
            sprite.CurrentAnimation = "JetPack";
            actionSprites[4] = sprite;

            sprite = new AnimatingSprite();
            anim = new SpriteAnimation(2112, 192, 11, 0, 0);
            sprite.Animations.Add("Climb", anim);
            sprite.Position = Vector2.Zero;
            sprite.Texture = scene.getAnimationTexture(5);
            sprite.Animations["Climb"].FramesPerSecond = 9;
            sprite.CurrentAnimation = "Climb";
            actionSprites[5] = sprite;

            sprite = new AnimatingSprite();
            anim = new SpriteAnimation(2112, 192, 11, 0, 0);
            sprite.Animations.Add("Build", anim);
            sprite.Position = Vector2.Zero;
            sprite.Texture = scene.getAnimationTexture(6);
            sprite.Animations["Build"].FramesPerSecond = 7;
            sprite.CurrentAnimation = "Build";
            actionSprites[6] = sprite;

            sfx[0] = scene.getSoundEffect(0);
            sfx[1] = scene.getSoundEffect(1);
            sfx[2] = scene.getSoundEffect(2);
            sfx[3] = scene.getSoundEffect(3);
            sfx[4] = scene.getSoundEffect(4);
            sfx[5] = scene.getSoundEffect(5);
            sfx[6] = scene.getSoundEffect(6);
            sfx[7] = scene.getSoundEffect(10);

            infoFont = content.Load<SpriteFont>("GameFonts/consoleInfo");

            // Particle effect that takes over in the Explosion state after the blast.
            exploder = new AlienExplode();
            exploder.LoadContent(content);
        }

        /// <summary>
        /// Starts action index on avatar and remembers it. beginAction does not read
        /// selectedAction, so this order does not matter to it; the later per-frame calls use the
        /// stored index.
        /// </summary>
        public void runAction(int index, Avatar avatar)
        {
            beginAction(index,avatar);
            selectedAction = index;
        }

        /// <summary>
        /// Positions and starts the sprite for the chosen action and sets bInAction. Apart from the
        /// explode-from-block case it leaves avatar.status alone, and the status decides what the
        /// per-frame methods do. For index 66, or any index outside 0–6, this call only zeroes
        /// actionMovement.
        /// </summary>
        private void beginAction(int index, Avatar avatar)
        {
            actionMovement = new Vector2(0, 0);

            switch (index)
            {
                case 0:
                    actionSprites[index].Position = avatar.getActionPositionReferece();
                    actionSprites[index].StartAnimation();
                    sfx[0].Play();
                    bInAction = true;
                    break;
                case 1:
                    actionSprites[index].Position = avatar.getActionPositionReferece();
                    actionSprites[index].StartAnimation();
                    sfx[1].Play();
                    bInAction = true;
                    break;
                case 2:
                    // A blocker told to explode skips the countdown: the fuse is emptied and it
                    // goes straight to Exploding.
                    if (avatar.status == Avatar.AvatarStatus.Block)
                    {
                        fuse = new TimeSpan(0, 0, 0);
                        avatar.status = Avatar.AvatarStatus.Exploding;
                    }
                    else
                    {
                        // Otherwise only the walk sprite is placed; the fuse counts down in
                        // updateAction's Explode case.
                        walkSprite.Position = avatar.getActionPositionReferece();
                    }
                    bInAction = true;
                    break;
                case 3:
                    actionSprites[index].Position = avatar.getActionPositionReferece();
                    actionSprites[index].StartAnimation();

                    // The blast starts 6 px above the action reference, the same lift that
                    // updateAction applies each frame.
                    Vector2 v = avatar.getActionPositionReferece();
                    v.Y -= 6;
                    blastSprite.Position = v;
                    sfx[3].Play();
                    bInAction = true;
                    break;
                // Jetpack and climb start silently, with only their walk sprites placed; their
                // sounds begin in the Jetpacking and Climbing states.
                case 4:
                    walkJetPackSprite.Position = avatar.getActionPositionReferece();
                    bInAction = true;
                    break;
                case 5:
                    walkClimbSprite.Position = avatar.getActionPositionReferece();
                    bInAction = true;
                    break;
                case 6:
                    actionSprites[index].Position = avatar.getActionPositionReferece();
                    actionSprites[index].StartAnimation();
                    sfx[6].Play();
                    bInAction = true;
                    break;
                case 66:
                    break;
            }
        }

        /// <summary>
        /// Advances the sprite for the avatar's current status and applies its effect on the map:
        /// drilling, exploding and the laser cut terrain through map.DeformLevel, and building
        /// changes it through map.reformLevel. Some states also move the status on, such as
        /// Exploding to Explosion to Dead, and Build to BuildStep and back.
        /// </summary>
        public void updateAction(GameTime gameTime, Vector2 position, Vector2 direction, Map map, Avatar avatar)
        {
            switch (avatar.status)
            {
                case Avatar.AvatarStatus.Drill:
                    actionSprites[this.selectedAction].Position = position;
                    actionSprites[selectedAction].Update(gameTime);
                    // The drill stamps its deform texture every frame, 13 px right of and 35 px
                    // below the avatar position: at (100, 200) the stamp lands at (113, 235).
                    Texture2D tex = scene.getDeformTexture(this.selectedAction);
                    Vector2 v = position;
                    v.X += 13;
                    v.Y += 35;
                    Deformation d = new Deformation();
                    d.position = v;
                    d.deform = tex;
                    map.DeformLevel(d, scene.mapSpriteBatch);
                    break;
                case Avatar.AvatarStatus.Block:
                    actionSprites[this.selectedAction].Position = position;
                    actionSprites[selectedAction].Update(gameTime);
                    break;
                case Avatar.AvatarStatus.Explode:
                    // The avatar keeps walking while the fuse burns.
                    avatar.updateAvatarPosition(gameTime);
                    walkSprite.Position = position;
                    walkSprite.Update(gameTime);
                    // The fuse shrinks only while walking in Explode. The drawn countdown
                    // shows Seconds + 1, so 2.4 s remaining displays "3".
                    fuse -= gameTime.ElapsedGameTime;
                    if (fuse <= TimeSpan.Zero)
                    {
                        sfx[7].Play();
                        avatar.status = Avatar.AvatarStatus.Exploding;
                    }
                    break;
                case Avatar.AvatarStatus.Exploding:
                    actionSprites[this.selectedAction].Position = position;
                    actionSprites[selectedAction].Update(gameTime);
                    if (explodeInstance == null)
                    {
                        explodeInstance = sfx[2].CreateInstance();
                    }
                    if (explodeInstance.State == SoundState.Stopped)
                    {
                        explodeInstance.Play();
                    }
                    // Completion is tested on actionSprites[2], while the sprite updated and drawn
                    // is actionSprites[selectedAction]; they are the same sprite when the explode
                    // action is the selected one. On completion the crater is cut once at (−1,
                    // +15) from the position, the animation is reset for its next use, and the
                    // particles take over in Explosion.
                    if (actionSprites[2].Animations[actionSprites[2].CurrentAnimation].Complete)
                    {
                        Texture2D texExp = scene.getDeformTexture(this.selectedAction);
                        Vector2 vExp = position;
                        vExp.X -= 1;
                        vExp.Y += 15;
                        Deformation dExp = new Deformation();
                        dExp.position = vExp;
                        dExp.deform = texExp;
                        map.DeformLevel(dExp, scene.mapSpriteBatch);
                        actionSprites[2].Animations[actionSprites[2].CurrentAnimation].Reset();
                        avatar.status = Avatar.AvatarStatus.Explosion;
                        exploder.addParticle(avatar.getActionPositionReferece());
                    }
                    break;
                case Avatar.AvatarStatus.Laser:
                    actionSprites[this.selectedAction].Position = position;
                    actionSprites[selectedAction].Update(gameTime);
                    Texture2D texLaz = scene.getDeformTexture(this.selectedAction);
                    Vector2 vLaz = position;
                    // Facing right, the blast starts 30 px ahead. Facing left it is shifted back
                    // by the texture width less 5, so a 100 px wide deform texture starts at X−95
                    // and its stamp ends at X+5.
                    if(direction.X > 0)
                    {
                        vLaz.X += 30;
                    }
                    else
                    {
                        vLaz.X -= (texLaz.Width-5);
                    }
                    vLaz.Y -= 6;
                    blastSprite.Position = vLaz;
                    blastSprite.Update(gameTime);
                    // The blast loops for as long as the laser runs.
                    if (blastSprite.Animations["Blast"].Complete)
                    {
                        blastSprite.Animations["Blast"].Reset();
                    }
                    // The laser ends when its own firing animation completes, not when the blast
                    // does.
                    if (actionSprites[3].Animations[actionSprites[3].CurrentAnimation].Complete)
                    {
                        actionRunning = false;
                        actionSprites[3].Animations[actionSprites[3].CurrentAnimation].Reset();
                    }
                    // From frame 5 on, the deform texture is stamped at the blast position every
                    // frame, so the cut follows the beam.
                    if (actionSprites[3].Animations[actionSprites[3].CurrentAnimation].CurrentFrameNum >= 5)
                    {
                        Deformation dLaz = new Deformation();
                        dLaz.position = vLaz;
                        dLaz.deform = texLaz;
                        map.DeformLevel(dLaz, scene.mapSpriteBatch);
                    }
                    break;
                case Avatar.AvatarStatus.Jetpack:
                    avatar.updateAvatarPosition(gameTime);
                    walkJetPackSprite.Position = position;
                    walkJetPackSprite.Update(gameTime);
                    break;
                case Avatar.AvatarStatus.Jetpacking:
                    actionSprites[this.selectedAction].Position = position;
                    actionSprites[selectedAction].Update(gameTime);
                    if (rocketInstance == null)
                    {
                        rocketInstance = sfx[4].CreateInstance();
                    }
                    if (rocketInstance.State == SoundState.Stopped)
                    {
                        rocketInstance.Play();
                    }
                    break;
                case Avatar.AvatarStatus.Climb:
                    avatar.updateAvatarPosition(gameTime);
                    walkClimbSprite.Position = position;
                    walkClimbSprite.Update(gameTime);
                    break;
                case Avatar.AvatarStatus.Climbing:
                    actionSprites[this.selectedAction].Position = position;
                    actionSprites[selectedAction].Update(gameTime);
                    if (climbInstance == null)
                    {
                        climbInstance = sfx[5].CreateInstance();
                    }
                    if (climbInstance.State == SoundState.Stopped)
                    {
                        climbInstance.Play();
                    }

                    break;
                case Avatar.AvatarStatus.Build:
                    actionSprites[this.selectedAction].Position = position;
                    actionSprites[selectedAction].Update(gameTime);
                    // The brick sits 60 px along the facing direction and 15 px lower: at (200,
                    // 300) facing (1, 0) it is placed at (260, 315).
                    brickSprite.Position = position + (avatar.Direction * 60);
                    brickSprite.Position.Y += 15;
                    brickSprite.Update(gameTime);
                     if(brickSprite.Animations["Brick"].Complete)
                    {
                        
                        // With maxBrickCount at 5, each of the first four completed bricks sends
                        // the avatar to BuildStep to walk on; the fifth ends the build and resets
                        // the count.
                        bricksLaid++;
                        if (bricksLaid >= maxBrickCount)
                        {
                            actionRunning = false;
                            avatar.updateWalkSpritePosition(avatar.getActionPositionReferece());
                            bricksLaid = 0;
                        }
                        else
                        {
                            avatar.status = Avatar.AvatarStatus.BuildStep;
                            walkSprite.Position = avatar.getActionPositionReferece();

                        }
                        actionSprites[6].Animations[actionSprites[6].CurrentAnimation].Reset();
                        brickSprite.Animations["Brick"].Reset();


                        // v is the variable declared in the Drill case; switch sections share one
                        // scope, and it is assigned here before it is read.
                        v = new Vector2(brickSprite.Position.X, brickSprite.Position.Y);
                        scene.bricks.Add(v);
                        // The brick is recorded in scene.bricks, and the map is changed through
                        // reformLevel at an offset of (9, 25) from the brick position.
                        map.reformLevel((int)v.X + 9, (int)v.Y + 25, 32, 3);

                        lastBrickPosition = v;
                        // Where the avatar stood for this brick; BuildStep measures the walk to
                        // the next one from here.
                        builderPosition = avatar.position;
                    }
                    break;
                case Avatar.AvatarStatus.BuildStep:
                    avatar.updateAvatarPosition(gameTime);
                    // The avatar walks until it is 20 px or more from where it built, measured
                    // horizontally; then the build sound plays and Build lays the next brick.
                    if (Math.Abs(builderPosition.X - avatar.position.X) < 20)
                    {
                        walkSprite.Position = position;
                        walkSprite.Update(gameTime);
                    }
                    else
                    {
                        sfx[6].Play();
                        actionSprites[6].Position = avatar.getActionPositionReferece();
                        avatar.status = Avatar.AvatarStatus.Build;
                    }
                    break;
                case Avatar.AvatarStatus.Falling:
                    avatar.status = Avatar.AvatarStatus.Falling;
                    break;
                case Avatar.AvatarStatus.Explosion:
                    // Once the particles finish, the avatar is dead and the action is over.
                    exploder.update(gameTime);
                    if (exploder.complete())
                    {
                        avatar.status = Avatar.AvatarStatus.Dead;
                        actionRunning = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the per-call movement for the action states that move the avatar, and ends those
        /// actions when their goal is met; other states return a zero vector. The Falling case
        /// moves the collision bounds itself and also returns zero.
        /// </summary>
        public Vector3 updateAvatarPosition(bool grounded, Avatar avatar, GameTime gameTime)
        {
            Vector3 direction = new Vector3();
            switch (avatar.status)
            {
                case Avatar.AvatarStatus.Drill:
                    // Drilling sinks 1 px per call while the avatar is off the ground; calls made
                    // while grounded count toward drillFail instead.
                    if (grounded == false)
                        direction = new Vector3(0, 1.0f, 0);
                    else
                        drillFail++;

                    // After 20 grounded calls in total, not necessarily in a row, actionMovement.Y
                    // is forced to 51, so the depth test below ends the drill on this same call.
                    if (drillFail >= 20)
                    {
                        drillFail = 0;
                        actionMovement.Y = cutDepth.Y+1;
                    }

                    actionMovement.X += direction.X;
                    actionMovement.Y += direction.Y;

                    // With no grounded calls the drill ends on the 51st call, when the total first
                    // exceeds 50; the sprite is reset and both walk sprites are moved to the
                    // action reference.
                    if (actionMovement.Y > cutDepth.Y)
                    {
                        // The grounded count starts again for the next drill.
                        drillFail = 0;
                        actionRunning = false;
                        actionSprites[selectedAction].Animations[actionSprites[selectedAction].CurrentAnimation].Reset();
                        actionMovement = Vector2.Zero;
                        walkSprite.Position = avatar.getActionPositionReferece();
                        avatar.walkSprite.Position = avatar.getActionPositionReferece();
                    }
                    break;
                case Avatar.AvatarStatus.Climbing:
                    // The climber rises 0.3 px per call while mapTerrainHeight is below
                    // avatar.getHeight(); once it is not, the climber takes one step along its
                    // facing direction and the climb ends.
                    if (avatar.mapTerrainHeight < avatar.getHeight())
                    {
                        direction = new Vector3(0, -0.3f, 0);
                        actionMovement.X += direction.X;
                        actionMovement.Y += direction.Y;
                    }
                    else
                    {
                        direction = new Vector3(avatar.Direction, 0);
                        actionMovement.X += direction.X;
                        actionMovement.Y += direction.Y;
                        actionRunning = false;
                        actionSprites[selectedAction].Animations[actionSprites[selectedAction].CurrentAnimation].Reset();
                        walkSprite.Position = avatar.getActionPositionReferece();
                        avatar.walkSprite.Position = avatar.getActionPositionReferece();
                    }
                    break;
                case Avatar.AvatarStatus.Jetpacking:
                    // Jetpacking moves +1 in Y per call while mapTerrainHeight is above
                    // avatar.getHeight(), then takes one step in the facing direction and ends.
                    if (avatar.mapTerrainHeight > avatar.getHeight())
                    {
                        direction = new Vector3(0, 1, 0);
                        actionMovement.X += direction.X;
                        actionMovement.Y += direction.Y;
                    }
                    else
                    {
                        direction = new Vector3(avatar.Direction, 0);
                        actionMovement.X += direction.X;
                        actionMovement.Y += direction.Y;
                        actionRunning = false;
                        actionSprites[selectedAction].Animations[actionSprites[selectedAction].CurrentAnimation].Reset();
                        walkSprite.Position = avatar.getActionPositionReferece();
                        avatar.walkSprite.Position = avatar.getActionPositionReferece();
                        // rocketInstance is created in updateAction's Jetpacking case, so that
                        // case must have run before this branch is reached.
                        if(rocketInstance.State!=SoundState.Stopped)
                        {
                            rocketInstance.Stop();
                        }
                    }
                    break;
                case Avatar.AvatarStatus.Falling:
                     if(!avatar.grounded)
                     {
                         // Gravity adds 0.5 per call to the vertical speed while the horizontal
                         // speed is held at zero, and the torso and leg bounds are shifted by that
                         // speed.
                         avatar.velocity.Y += 0.5f;
                         avatar.fallSprite.Update(gameTime);
                         avatar.velocity.X = 0;

                         Vector2 vcol = avatar.velocity;
                         Vector3 colDir = new Vector3(vcol.X, vcol.Y, 0);
                         avatar.torsoBounds.Min += colDir;
                         avatar.torsoBounds.Max += colDir;
                         avatar.legBounds.Min += colDir;
                         avatar.legBounds.Max += colDir;

                         // A fall after Jetpack fires the jetpack once the speed reaches 9, which
                         // takes 18 airborne calls from 0, so such a fall never reaches the splat
                         // threshold of more than 10.
                         if(avatar.prevStatus == Avatar.AvatarStatus.Jetpack && avatar.velocity.Y>=9)
                         {
                             avatar.status = Avatar.AvatarStatus.Jetpacking;
                         }

                         // Below Y 720, the screen height, the avatar is dead.
                         if(avatar.position.Y > 720)
                         {
                             avatar.status = Avatar.AvatarStatus.Dead;
                         }
                     }
                     else
                     {
                         
                         // Landing faster than 10 splats the avatar; from 0 that takes at least 21
                         // airborne calls, reaching 10.5. A softer landing restores the status
                         // held before the fall, and only a return to Walk ends the action.
                         if (avatar.velocity.Y > 10 && avatar.status != Avatar.AvatarStatus.Dead)
                         {

                             avatar.status = Avatar.AvatarStatus.Splatting;
                             avatar.splatterSprite.Position = avatar.getActionPositionReferece();
                             actionRunning = false;
                         }
                         else
                         {
                             avatar.status = avatar.prevStatus;
                             if (avatar.prevStatus == Avatar.AvatarStatus.Walk)
                             {
                                 actionRunning = false;
                             }
                         }

                     }

                     break;

            }
            return direction;
        }

        /// <summary>
        /// Draws what the current status shows; statuses with no case draw nothing here. Laser and
        /// Build draw a second sprite after the action sprite.
        /// </summary>
        public void drawAction(SpriteBatch spriteBatch, float scale, bool flip, Avatar avatar)
        {
            switch (avatar.status)
            {
                case Avatar.AvatarStatus.Drill:
                    actionSprites[this.selectedAction].Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Block:
                    actionSprites[this.selectedAction].Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Explode:
                    // The countdown is drawn 5 px right of and 10 px above the avatar position.
                    spriteBatch.DrawString(infoFont,(fuse.Seconds+1).ToString(), new Vector2((int)avatar.position.X+5, (int)avatar.position.Y-10), Color.Red);
                    walkSprite.Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Exploding:
                    actionSprites[this.selectedAction].Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Laser:
                    actionSprites[this.selectedAction].Draw(spriteBatch, scale, flip);
                    blastSprite.Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Jetpack:
                    walkJetPackSprite.Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Jetpacking:
                    actionSprites[this.selectedAction].Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Climb:
                    walkClimbSprite.Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Climbing:
                    actionSprites[this.selectedAction].Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Build:
                    actionSprites[this.selectedAction].Draw(spriteBatch, scale, flip);
                    brickSprite.Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.BuildStep:
                    walkSprite.Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Falling:
                    // The fall sprite is placed from the torso bounds, which the Falling update
                    // moves, 15 px left of their corner.
                    avatar.fallSprite.Position = new Vector2(avatar.torsoBounds.Min.X-15, avatar.torsoBounds.Min.Y);
                    avatar.fallSprite.Draw(spriteBatch, scale, flip);
                    break;
                case Avatar.AvatarStatus.Explosion:
                    exploder.draw(spriteBatch);
                    break;
            }
        }

    }
}
