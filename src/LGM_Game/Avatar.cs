using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace LGM_Game
{
    /// <summary>
    /// Create a player's avatar for our game using a sprite sheet and a defined set of 
    /// animations on the sprite sheet
    /// </summary>
    public class Avatar
    {
        /// <summary>
        /// Keep a reference to the gramescreen's scene manager 
        /// </summary>
        private SceneManager scene;
        /// <summary>
        /// List of different animations that coresspond to the 
        /// avatars different abilities in the game
        /// </summary>
        public enum AvatarStatus
        {
            /// <summary>
            /// Values 0 to 6 line up with action indices, because runAction casts the index
            /// straight to a status; the repeated-digit values only mark in-progress phases of
            /// those actions.
            /// </summary>
            Drill = 0, Block = 1, Explode = 2, Exploding = 22, Explosion = 222, Laser = 3,
            Jetpack = 4, Jetpacking = 44, Climb = 5,
            Climbing = 55, Build = 6, BuildStep = 66, Falling = 7,
            Dematerialise = 90, Materialise = 91, HitCeiling = 92, Splatting = 99,
            Walk = 100, Dead = 101, Saved = 102
        }
        public enum AvatarOrientation
        {
            None, Left, Right
        }

        /// <summary>
        /// Direction in which the avatar is currenlty facing
        /// </summary>
        Vector2 direction;
        /// <summary>
        /// position of avatar before level has restarted
        /// </summary>
        Vector2 lastPosition;
        /// <summary>
        /// Frame counter from 0 to 6; lastPosition is refreshed only when it is 0, so the saved
        /// position is at most seven moves old.
        /// </summary>
        int indexLP;
        /// <summary>
        /// The size of the torso/head bounding box, the lower part of the avatar is 
        /// a differcent bounding box and hence has a different size
        /// </summary>
        Vector2 torsoSize;
        Vector2 legSize;
        /// <summary>
        /// This stores the Bounding Box that is located in the torso region of the 
        /// avatar which is used to detect collisions in the avatars upper region
        /// The current implementation mearly uses the avatars position to calulate 
        /// and return this bounding box
        /// </summary>
        public BoundingBox torsoBounds;
        BoundingBox torsoBoundsLeft;
        BoundingBox torsoBoundsRight;
        /// <summary>
        /// This stores the Bounding Box that is located underneath the torso region of the 
        /// avatar which is used to detect collisions in the avatars lower region.
        /// The current implementation mearly uses the avatars position to calulate 
        /// and return this bounding box
        /// </summary>
        public BoundingBox legBounds;
        public BoundingBox headsUpBounds;

        /// <summary>
        /// The animations on the spritesheet relating to the avatars status
        /// They each have their own sprite for flexability and the freedom
        /// do show them blended together if rquired
        /// </summary>
        public AnimatingSprite walkSprite;
        public AnimatingSprite fallSprite;
        public AnimatingSprite dematerialiseSprite;
        public AnimatingSprite materialiseSprite;
        public AnimatingSprite splatterSprite;

        /// <summary>
        /// Determines wheather the avatar is on the ground or not - falling logic is currently done via these flags
        /// </summary>
        bool bGrounded;
        bool bLastGrounded;

        TimeSpan lastDirectionChange;
        float zoom;

        /// <summary>
        /// The velocity stores the Vector2 speed and direction if the avatar who may be in a falling state
        /// </summary>
        public Vector2 velocity;
        /// <summary>
        /// The height of the terrain at the avatars position
        /// </summary>
        int terrainHeight;
        int terrainLoc;
        /// <summary>
        /// The point where the avatar has collided with the wall
        /// </summary>
        int collisionPoint;
        /// <summary>
        /// Set after the first steep-wall hit. While it is set the avatar is not snapped back to
        /// terrain height, and a second hit reverts the position and turns the avatar round.
        /// </summary>
        bool bReverse;
        
        Vector2 teleLocation;

        /// <summary>
        /// The avatar's sounds effects
        /// </summary>
        SoundEffect sfxSplatter;
        bool bSplatPlayed;
        SoundEffectInstance sfxDemat;
        SoundEffectInstance sfxRemat;

        Texture2D pixel;
        /// <summary>
        /// Creates the Avatar object and loads the spritesheet from a xnb file
        /// </summary>
        public Avatar(ContentManager content, Vector2 startPosition, SceneManager scene)
        {
            //store a literal refrence to the scene manager that is passed 
            //into this function - this manager is the master object that
            //can draw and update everything in the world
            this.scene = scene;

            //get the sizes of the bounding boxes when the object is created
            //to be used in the setters/getters, to help make the class more 
            //flexable in expansion.
            torsoSize = new Vector2(15, 32); legSize = new Vector2(10, 12);
            // Five seconds; nothing in this class reads it after this.
            lastDirectionChange = new TimeSpan(0, 0, 5);

            torsoBounds = new BoundingBox(new Vector3(startPosition.X,
                startPosition.Y, 0), new Vector3((startPosition.X + torsoSize.X),
                (startPosition.Y + torsoSize.Y), 0));
            setLeftRightTorsoBounds(torsoBounds);
            // Legs are centred under the torso: (15 - 10) / 2 = 2, so the legs span X+2 to X+12.
            int legLeftX = (int)startPosition.X + (((int)torsoSize.X - (int)legSize.X) / 2);
            int legRightX = legLeftX + (int)legSize.X;
            legBounds = new BoundingBox(new Vector3(legLeftX,
                startPosition.Y + torsoSize.Y, 0),
                new Vector3(legRightX , (startPosition.Y + 
                (torsoSize.Y + legSize.Y)), 0));
            // A 1x1 probe above the head. updateAvatarPosition later keeps it 6 above and 3 right
            // of the torso corner.
            headsUpBounds = new BoundingBox(new Vector3((startPosition.X + 3),
                (startPosition.Y - 20), 0), new Vector3((startPosition.X + 4),
                (startPosition.Y - 19), 0));
            //get the sprite sheets for each action the avatar does
            //grab the walk animation texture first- load it to the 
            //AnimatingSprite object.
            walkSprite = new AnimatingSprite();
            // Sheet 1728 wide with 9 frames gives 192-pixel frames; the other sheets below follow
            // the same width / frames = 192 rule.
            SpriteAnimation walkAnim = new SpriteAnimation(1728, 192, 9, 0, 0);
            walkSprite.Animations.Add("Walk", walkAnim);
            walkSprite.Position = new Vector2(400, 300);
            walkSprite.Texture = scene.getAnimationTexture(8);
            walkSprite.Animations["Walk"].FramesPerSecond = 7;
            walkSprite.CurrentAnimation = "Walk";
            walkSprite.StartAnimation();

            //set up the Animating Falling Sprite to display in the event the avatar falls
            fallSprite = new AnimatingSprite();
            SpriteAnimation fallAnimation = new SpriteAnimation(1920, 192, 10, 0, 0);
            fallSprite.Animations.Add("Falling", fallAnimation);
            fallSprite.Position = Vector2.Zero;
            fallSprite.Texture = scene.getAnimationTexture(7);
            fallSprite.Animations["Falling"].FramesPerSecond = 10;
            fallSprite.CurrentAnimation = "Falling";
            fallSprite.StartAnimation();

            //the animating sprite that occurs at the start of the scene
            dematerialiseSprite = new AnimatingSprite();
            SpriteAnimation dematerialiseAnimation = new SpriteAnimation(2688, 192, 14, 0, 0);
            dematerialiseSprite.Animations.Add("Dematerialise", dematerialiseAnimation);
            dematerialiseSprite.Position = Vector2.Zero;
            dematerialiseSprite.Texture = scene.getAnimationTexture(9);
            dematerialiseSprite.Animations["Dematerialise"].FramesPerSecond = 11;
            dematerialiseSprite.CurrentAnimation = "Dematerialise";
            dematerialiseSprite.StartAnimation();

            //the teleport animation
            materialiseSprite = new AnimatingSprite();
            SpriteAnimation materialiseAnimation = new SpriteAnimation(2304, 192, 12, 0, 0);
            materialiseSprite.Animations.Add("Materialise", materialiseAnimation);
            materialiseSprite.Position = Vector2.Zero;
            materialiseSprite.Texture = scene.getAnimationTexture(10);
            materialiseSprite.Animations["Materialise"].FramesPerSecond = 11;
            materialiseSprite.CurrentAnimation = "Materialise";
            materialiseSprite.StartAnimation();

            //the avatars demise
            splatterSprite = new AnimatingSprite();
            SpriteAnimation splatterAnimation = new SpriteAnimation(1152, 192, 6, 0, 0);
            splatterSprite.Animations.Add("Splatter", splatterAnimation);
            splatterSprite.Position = Vector2.Zero;
            splatterSprite.Texture = scene.getAnimationTexture(11);
            // 60 fps over 6 frames makes the splat last about a tenth of a second.
            splatterSprite.Animations["Splatter"].FramesPerSecond = 60;
            splatterSprite.CurrentAnimation = "Splatter";
            splatterSprite.StartAnimation();

            //set up the Direction of the avatar - which direction they start in.
            direction = new Vector2(0.3f,0);

            //set up the inital walking status of the avatar
            status = AvatarStatus.Walk;
            prevStatus = status;

            //Initalize the actions controller, which is a object
            //that holds all the actions which the player can perform
            //with the avatar
            actions = new ActionController(scene);
            //load the avatar animations for the actions controller from
            //an xml file - where the animation details are specified
            //such as dimension, what sprite sheet to use.
            actions.loadActions(content);

            //load the sounds
            sfxSplatter = scene.getSoundEffect(7);
            sfxDemat = scene.getSoundEffect(8).CreateInstance();
            sfxRemat = scene.getSoundEffect(9).CreateInstance();

            _avatarOrientation = AvatarOrientation.Right;
            
            // Negative means no terrain was found under the avatar. setHeight ignores it and
            // checkEnvironmentCollision treats it as not grounded.
            terrainHeight = -1;

            pixel = content.Load<Texture2D>("pixel");

            // A downward velocity from the start, so the first frame in the air is treated as
            // falling.
            velocity = new Vector2(0,1);
        }

        /// <summary>
        /// Splits the torso into two halves of 7.5 pixels each, used to tell which side a blocker
        /// touched.
        /// </summary>
        private void setLeftRightTorsoBounds(BoundingBox torsoB)
        {
            Vector2 pos = new Vector2(torsoB.Min.X, torsoB.Min.Y);
            torsoBoundsLeft = new BoundingBox(new Vector3(pos.X, pos.Y, 0),
                new Vector3((pos.X + (torsoSize.X / 2)), (pos.Y + torsoSize.Y), 0));
            torsoBoundsRight = new BoundingBox(new Vector3((pos.X + (torsoSize.X / 2)), pos.Y, 0),
                new Vector3((pos.X + torsoSize.X), (pos.Y + torsoSize.Y), 0));
        }
        
        public void updateAvatar(Map map, GameTime gameTime, float zoom)
        {
            this.zoom = zoom;
            // Movement and collisions run first, so the zone and teleport checks below use this
            // frame's bounds.
            updateAvatar(map, gameTime); 
            BoundingBox doorZone = map.getDoorZone();
            if (doorZone.Intersects(torsoBounds))
            {
                scene.openExit();
            }
            if (map.getSafeZone().Intersects(torsoBounds))
            {
                status = AvatarStatus.Saved;
                scene.saveAlien();
            }
            // The pad is not asked again while the alien dematerialises on it, so each trip takes
            // the pad's next destination once.
            if (status != AvatarStatus.Dematerialise)
                teleLocation = map.checkTeleport(torsoBounds);
            // Zero means no teleport. Because of this, a teleport target at exactly (0,0) can
            // never be used.
            if (teleLocation != Vector2.Zero)
            {
                status = AvatarStatus.Dematerialise;
                dematerialiseSprite.Position = getActionPositionReferece();
            }
        }

       public void updateAvatar(Map map, GameTime gameTime)
        {
           
            //check the bounding boxes for collisions before the level updates and 
            //the avatar position recalculates
            //in the event of an action the calculations are made in the position update
            //function itself, because of the iterativness of an action
            if (!actionRunning() && status != AvatarStatus.Dematerialise &&
                status != AvatarStatus.Materialise && status != AvatarStatus.Splatting)
                status = AvatarStatus.Walk;

            // Only statuses that still move the avatar bounce off blockers.
            if (status == AvatarStatus.Walk || status == AvatarStatus.Climb ||
                status == AvatarStatus.Explode || status == AvatarStatus.Jetpack)
            {
                checkBlockCollisions();
            }
            checkEnvironmentCollision(map);

            

            //if an overlay action is occuring the position update must
            //be computed in the action function itself
            if (actions.actionRunning)
            {
                // Actions move the avatar themselves, so the plain walk and gravity update below
                // is skipped.
                Vector3 change = actions.updateAvatarPosition(grounded, this, gameTime);
                torsoBounds.Min += change;
                torsoBounds.Max += change;
                // The left and right halves must be rebuilt whenever the torso moves, or
                // block-side checks would use stale boxes.
                setLeftRightTorsoBounds(torsoBounds);
                legBounds.Min += change;
                legBounds.Max += change;
                    // The draw position is 15 left of the torso, which centres the 192-pixel frame
                    // on the hit box.
                    actions.updateAction(gameTime, new Vector2(torsoBounds.Min.X - 15, torsoBounds.Min.Y), direction, map, this);
            }
            else
            {
                if (status == AvatarStatus.Dematerialise)//run demat animation
                {
                    if (dematerialiseSprite.Animations["Dematerialise"].Complete)
                    {
                        status = AvatarStatus.Materialise;
                        // The move happens only after the dematerialise animation finishes, so the
                        // avatar fades out at its old spot.
                        setPosition(teleLocation);
                        materialiseSprite.Position = getActionPositionReferece();
                        // Reset so the next teleport plays from the first frame.
                        dematerialiseSprite.Animations["Dematerialise"].Reset();

                    }
                    else
                    {
                        if (sfxDemat.State != SoundState.Playing)
                            sfxDemat.Play();
                        dematerialiseSprite.Update(gameTime);
                    }
                }
                if (status == AvatarStatus.Materialise)
                {
                    if (materialiseSprite.Animations["Materialise"].Complete)
                    {
                        status = AvatarStatus.Walk;
                        materialiseSprite.Animations["Materialise"].Reset();
                    }
                    else
                    {
                        if (sfxRemat.State != SoundState.Playing)
                            sfxRemat.Play();
                        materialiseSprite.Update(gameTime);
                    }
                }
                if (status == AvatarStatus.Splatting)
                {
                    if (splatterSprite.Animations["Splatter"].Complete)
                    {
                        status = AvatarStatus.Dead;
                    }
                    else
                    {
                        // The flag keeps the splat sound to a single play for each death.
                        if (!bSplatPlayed)
                        {
                            sfxSplatter.Play();
                            bSplatPlayed = true;
                        }
                        splatterSprite.Update(gameTime);
                    }
                }
                updateAvatarPosition(gameTime);
                if (status == AvatarStatus.Falling)
                {
                    fallSprite.Position = new Vector2(torsoBounds.Min.X - 15, torsoBounds.Min.Y);
                }
                walkSprite.Position = new Vector2(torsoBounds.Min.X - 15, torsoBounds.Min.Y); //place the animated sprite  
                walkSprite.Update(gameTime);
            }
        }

        public void updateAvatarPosition(GameTime gameTime)
        {
            // While these animations play, the avatar is frozen in place.
            if (status == AvatarStatus.Dematerialise || status == AvatarStatus.Materialise ||
                status == AvatarStatus.Splatting)
            {
                return;
            }
            Vector2 vectorMove = new Vector2(0, 0);
            
            //attempt to detect a collision, and keep track of the line height as maily the
            //left of the screeen will be a gap
            if (getHeight() > terrainHeight && bReverse == true)
            {
                //we have hit some terrain so determine the side of the terrain which was struck - so we know whether
                //to reverse or not?
                if ((_avatarOrientation == AvatarOrientation.Right && terrainLoc >= collisionPoint) || 
                    (_avatarOrientation == AvatarOrientation.Left && terrainLoc <= collisionPoint))
                    ReverseDirection(); 
            }
            
            //apply gravity - via vectors - if the avatar is not on the ground then the gravity will be affecting them.
            if (!grounded)
            {
                // First frame off a ledge: the avatar drops 5 and keeps its walk X, so it moves
                // clear of the edge.
                if (bLastGrounded == true) //capture the last direction if the avatar was falling off 
                {
                    velocity = new Vector2(direction.X, 1);
                    vectorMove = new Vector2(direction.X, 5);
                    bLastGrounded = false;
                }
                else
                {
                    if (status != AvatarStatus.Jetpacking)
                    {
                        // Gravity adds 0.5 per frame. Velocity.Y reaches 3 after four frames (1 →
                        // 3), and only then does the falling animation show.
                        velocity.Y += 0.5f;
                        prevStatus = status;
                        if (velocity.Y >= 3)
                        {
                            status = AvatarStatus.Falling;
                            fallSprite.Update(gameTime);
                        }
                    }
                    // While in the air the horizontal drift stops and the avatar drops straight
                    // down.
                    velocity.X = 0;
                    vectorMove = velocity;
                }
                // Below the 720 limit the avatar counts as dead with no splat.
                if (position.Y > 720)
                    status = AvatarStatus.Dead;

            }
            else //we are on the ground so just apply the directional vector at a constant rate
            {
                
                // Landing faster than 11 (after about 20 frames of fall) kills by splat; the check
                // skips avatars already dead.
                if (velocity.Y > 11 && status != AvatarStatus.Dead)
                {
                    status = AvatarStatus.Splatting;
                    splatterSprite.Position = getActionPositionReferece();
                }
                    

                vectorMove = direction;
            }
            if (indexLP == 0)
                lastPosition = new Vector2(torsoBounds.Min.X, torsoBounds.Min.Y);
            if (indexLP > 5)
                indexLP = -1;
            indexLP++;
            Vector3 v = new Vector3(vectorMove.X, vectorMove.Y, 0.0f); //make the move by modifying 
            //the bounding boxes
            torsoBounds.Min += v;
            torsoBounds.Max += v;
            legBounds.Min += v;
            legBounds.Max += v;
            // The heads-up probe is rebuilt from the torso every move, not shifted with it.
            headsUpBounds.Min = torsoBounds.Min;
            headsUpBounds.Min.Y -= 6;
            headsUpBounds.Min.X += 3;
            headsUpBounds.Max = new Vector3(headsUpBounds.Min.X + 1, headsUpBounds.Min.Y + 1, 0);

            //if the avatar is not in a falling state and its bottom is above is leveling height it must"snap"
            //back to the level height.
            if (getHeight() > terrainHeight && bReverse == false)
            {
                setHeight(terrainHeight);
            }

            setLeftRightTorsoBounds(torsoBounds);
        }

        public void updateAvatarSpeed(float multiplier)
        {
            direction.X *= multiplier;
            direction.Y *= multiplier;
        }

        private void checkEnvironmentCollision(Map map)
        {
            // The map returns [terrain height, terrain x location]. A negative height means there
            // is no ground.
            int[] terrain = map.getHeight((int)position.X, (int)position.Y, 10);
            terrainHeight = terrain[0];
            terrainLoc = terrain[1];
            // The ceiling is sampled 4 right of and 10 below the torso corner.
            int ceiling = map.getCeiling((int)position.X + 4, (int)position.Y + 10, 1);
            
            // Ground below the feet, or no ground at all, means the avatar is airborne. Climbers
            // are held in place against the wall.
            if (terrainHeight > getHeight() ||  terrainHeight < 0)
            {
                if (status != AvatarStatus.Climbing)
                    grounded = false;
            }
            else if (terrainHeight < getHeight())
            {

                // A step of more than 10 pixels counts as a wall; smaller steps are walked up by
                // the snap in updateAvatarPosition.
                if ((getHeight() - terrainHeight) > 10 && terrainHeight >= 0)
                {
                    //we need to reverse if we are not able to climb.
                    collisionPoint = terrainLoc;
                    if (status != AvatarStatus.Climb && status != AvatarStatus.Climbing)
                    {
                        if (bReverse == true)
                        {
                            revertToLastPosition();
                            ReverseDirection();

                        }
                        bReverse = true;
                    }
                    else
                    {
                        status = AvatarStatus.Climbing;
                        // A ceiling within 40 of the feet blocks the climb: the avatar steps 5
                        // back, turns round and falls.
                        if (getHeight() - ceiling <= 40)
                        {
                            status = AvatarStatus.Falling;
                            grounded = false;
                            bLastGrounded = false;
                           
                            Vector2 stepBack = position;
                            if (avatarOrientation == AvatarOrientation.Right)
                                stepBack.X -= 5;
                            else
                                stepBack.X += 5;
                            setPosition(stepBack);
                            ReverseDirection();
                            // The terrain is sampled again just under the ceiling, so the fall
                            // lands against that height.
                            int[] underCeiling = map.getHeight((int)position.X, ceiling + 40, 1);
                            terrainHeight = underCeiling[0];
                            terrainLoc = underCeiling[1];
                        }
                    }
                }
                else
                {
                    bReverse = false;
                    grounded = true;
                }
                // Any step state other than Falling leaves the avatar standing.
                if (status != AvatarStatus.Falling )
                {
                    grounded = true;
                    
                }
                
            }
            else
            {
                grounded = true;
                bReverse = false;
            }
        }

        private void checkBlockCollisions()
        {
            for(int i = 0; i < scene.levelPopulation.Length; i++)
            {
                if (scene.levelPopulation[i] != null && scene.levelPopulation[i].status == AvatarStatus.Block)
                {
                    // Only torso boxes are compared. The Equals check stops a blocker from
                    // bouncing off itself.
                    if (collisionSkin.Intersects(scene.levelPopulation[i].collisionSkin) &&
                        !scene.levelPopulation[i].Equals(this))
                    {
                        if (torsoBoundsLeft.Intersects(scene.levelPopulation[i].collisionSkin))
                            collsionSide = AvatarOrientation.Left;
                        else
                            collsionSide = AvatarOrientation.Right;
                        // The avatar turns only when the blocker is on the side it is walking
                        // towards, so it does not bounce twice while walking away.
                        if (_collsionSide == _avatarOrientation)
                        {
                            ReverseDirection();
                        }
                    }
                }
            }
        }

        public void ReverseDirection()
        {
            // The speed is kept, so one changed by updateAvatarSpeed survives the turn.
            if (direction.X > 0)
            {
                direction.X = -direction.X;
                _avatarOrientation = AvatarOrientation.Left;
            }
            else
            {
                direction.X = -direction.X;
                _avatarOrientation = AvatarOrientation.Right;
            }
                
        }

        private AvatarOrientation _avatarOrientation, _collsionSide;
        public AvatarOrientation collsionSide
        {
            get
            {
                return _collsionSide;
            }
            set
            {
                _collsionSide = value;
            }
        }
        public AvatarOrientation avatarOrientation
        {
            get
            {
                return _avatarOrientation;
            }
            set
            {
                // Setting the orientation also resets the walk speed to ±0.3.
                setDirection(value);         
            }
        }
        
        ActionController actions;

        public bool actionRunning()
        {
            return actions.actionRunning;
        }

        
        private void setDirection(AvatarOrientation ao)
        {
            if (ao == AvatarOrientation.Left)
                direction.X = -0.3f;
            else
                direction.X = 0.3f;
            _avatarOrientation = ao;
        }

        public void revertToLastPosition()
        {
            setPosition(lastPosition);
        }

        /// <summary>
        /// To access the collision skins of the avatar's sprite sheet
        /// They are stored as bounding boxes.
        /// </summary>
        public BoundingBox collisionSkin { get { return torsoBounds; } }
        public BoundingBox torsoLeftSkin { get { return torsoBoundsLeft; } }
        public BoundingBox torsoRightSkin { get { return torsoBoundsRight; } }
        public BoundingBox feetSkin { get { return legBounds; } }
        public Vector2 position { get { return new Vector2(torsoBounds.Min.X, torsoBounds.Min.Y); } }
        /// <summary>
        /// Setting this to true also arms bLastGrounded, so the next airborne frame is handled as
        /// stepping off an edge.
        /// </summary>
        public bool grounded
        {
            get
            {
                return bGrounded;
            }
            set
            {
                bGrounded = value;
                if (value == true)
                {
                    bLastGrounded = true;
                }
            }
        }

        public int mapTerrainHeight
        {
            get
            {
                return terrainHeight;
            }
        }

        public Vector2 Direction
        {
            get
            {
                return direction;
            }
        }

        public TimeSpan fuseLength
        {
            set
            {
                actions.fuseLength = value;
            }
        }
        /// <summary>
        /// Invoke an action for the avatar to complete when the user
        /// has triggered a button.
        /// </summary>
        public void runAction(int index)
        {
            actions.runAction(index, this);
            // Assumes the action index matches an AvatarStatus value from 0 to 6.
            status = (AvatarStatus)index;
        }

        public AvatarStatus status;
        public AvatarStatus prevStatus;

        // call this method to set the position of all the bounding
        // boxes when given a position Vector2
        public void setPosition(Vector2 newPosition)
        {
            torsoBounds.Min = new Vector3(newPosition.X, newPosition.Y, 0);
            torsoBounds.Max = new Vector3((newPosition.X + torsoSize.X), 
                (newPosition.Y + torsoSize.Y), 0);
            int legLeftX = (int)torsoBounds.Min.X + (((int)torsoSize.X - (int)legSize.X) / 2);
            int legRightX = legLeftX + (int)legSize.X;
            legBounds.Min = new Vector3(legLeftX,
                newPosition.Y + torsoSize.Y, 0);
            legBounds.Max = new Vector3(legRightX, 
                (newPosition.Y + (torsoSize.Y + legSize.Y)), 0);
            setLeftRightTorsoBounds(torsoBounds);
        }

        /// <summary>
        /// y is the foot line. Torso and legs are stacked upward from it: 44 pixels in total, 32
        /// torso and 12 legs.
        /// </summary>
        public void setHeight(float y)
        {
            if (y < 0) //don't accept negative values - they mean there is no terrain
                return;
            torsoBounds.Min = new Vector3(torsoBounds.Min.X,
                y - (torsoSize.Y + legSize.Y), 0.0f);
            torsoBounds.Max = new Vector3((torsoBounds.Min.X 
                + torsoSize.X),
                y - (legSize.Y), 0.0f);
            int legLeftX = (int)torsoBounds.Min.X + (((int)torsoSize.X - (int)legSize.X) / 2);
            int legRightX = legLeftX + (int)legSize.X;
            legBounds.Min = new Vector3(legLeftX,
                y - legSize.Y, 0);
            legBounds.Max = new Vector3(legRightX,
                y, 0);
            setLeftRightTorsoBounds(torsoBounds);
        }

        /// <summary>
        /// The feet's Y, cut to an integer, is the height compared against terrain.
        /// </summary>
        public int getHeight()
        {
            return (int)legBounds.Max.Y;
        }

        public Vector2 getActionPositionReferece()
        {
            return new Vector2(torsoBounds.Min.X - 15, torsoBounds.Min.Y);
        }

        /// <summary>
        /// Draws the action according to which direaction the player control is orientated
        /// in
        /// </summary>
        /// <param name="spriteBatch"></param>
        public void drawAvatar(SpriteBatch spriteBatch)
        {
            float depth = 0.75f;
            // The layer depth scales with zoom. It stays in SpriteBatch's 0 to 1 range only while
            // 0.25 + 0.75 × zoom ≤ 1, that is while zoom ≤ 1.
            depth *= zoom;
            if (actions.actionRunning)
            {
                // A negative X direction draws the sprite unflipped, which faces left.
                if (direction.X < 0)
                    actions.drawAction(spriteBatch, 0.25f + depth, false, this);
                else
                    actions.drawAction(spriteBatch, 0.25f + depth, true, this);
                return;
            }

            if (status == AvatarStatus.Walk)
            {
                if (direction.X < 0)
                {
                    walkSprite.Draw(spriteBatch, 0.25f + depth, false);
                }
                else
                {
                    walkSprite.Draw(spriteBatch, 0.25f + depth, true);
                }
            }

            if (status == AvatarStatus.Falling)
                fallSprite.Draw(spriteBatch, 0.25f + depth, true);
            // Each timed animation draws only until it completes, which avoids a frame stuck at
            // the end.
            if ((status == AvatarStatus.Dematerialise && !dematerialiseSprite.Animations["Dematerialise"].Complete))
                dematerialiseSprite.Draw(spriteBatch, 0.25f + depth, true);
            if ((status == AvatarStatus.Materialise && !materialiseSprite.Animations["Materialise"].Complete))
                materialiseSprite.Draw(spriteBatch, 0.25f + depth, true);
            if ((status == AvatarStatus.Splatting && !splatterSprite.Animations["Splatter"].Complete)) 
                splatterSprite.Draw(spriteBatch, 0.25f + depth, true);
            
        }

        public void updateWalkSpritePosition(Vector2 pos)
        {
            walkSprite.Position = pos;
        }
    }

}
