using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace CaveBottom
{
    /// <summary>
    /// Our fearless adventurer!
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Cell size in pixels for level and animated tiles; a cell index is floor(pixel / 40), and
        /// GetBounds maps back with the same numbers.
        /// </summary>
        private const int tileWidth = 40;
        private const int tileHeight = 40;
        // Constants for controling horizontal movement
        private const float MoveAcceleration = 14000.0f;
        private const float MaxMoveSpeed = 300.0f;
        private const float GroundDragFactor = 0.58f;
        private const float AirDragFactor = 0.65f;

        // Constants for controlling vertical movement
        private const float MaxJumpTime = 0.5f;
        /// <summary>
        /// Negative Y is up on screen. DoJump scales this by 1 - (t / 0.5)^0.1 and by the integer
        /// value of Global.reverse: about -1008 after 1/60 s, about -234 at t = 0.25 s.
        /// </summary>
        private const float JumpLaunchVelocity = -3500.0f;
        /// <summary>
        /// Multiplied by the integer value of Global.reverse in ApplyPhysics, so the sign of that
        /// value sets which way gravity pulls.
        /// </summary>
        private const float GravityAcceleration = 3500.0f;
        /// <summary>
        /// Used as a clamp in both directions, so reversed gravity is capped at the same speed.
        /// </summary>
        private const float MaxFallSpeed = 800.0f;
        /// <summary>
        /// A small exponent makes the jump speed drop fast at first and flatten near the apex; see
        /// the example at JumpLaunchVelocity.
        /// </summary>
        private const float JumpControlPower = 0.1f;

        // Constants for controlling hurting and falling
        private const float MaxHurtTime = 1f;
        /// <summary>
        /// DoHurtY gives -2500 * (1 - t^0.02): about -197 after 1/60 s and about -34 at t = 0.5 s.
        /// It is not scaled by Global.reverse, so the hurt push is always toward negative Y.
        /// </summary>
        private const float HurtLaunchVelocity = -2500.0f;
        private const float HurtGravityAcceleration = 2500.0f;
        private const float HurtMaxFallSpeed = 800.0f;
        /// <summary>
        /// Also the speed threshold in Update: any horizontal speed above 0.02 counts as running.
        /// </summary>
        private const float HurtControlPower = 0.02f;

        // Input configuration
        private const float MoveStickScale = 1.0f;
        private const Buttons JumpButton = Buttons.A;

        #region properties
        public TileTexture idleAnimation;
        private TileTexture runAnimation;
        private TileTexture jumpAnimationUp;
        private TileTexture jumpAnimationDown;
        private TileTexture hurtAnimation;
        private TileTexture dieAnimation;

        /// <summary>
        /// Set in Update from the sign of Velocity.X and Global.reverse; it keeps its last value
        /// while Velocity.X is 0.
        /// </summary>
        public SpriteEffects flip = SpriteEffects.None;
        public AnimationPlayer sprite;

        // Sounds
        private SoundEffect jumpSound;
        private SoundEffect soundHurt;

        // For other use:
        public float prevPosY = 0;
        public float prevPosX = 0;

        public List<Tile> levelTiles;
        public List<Tile> animTiles;

        public List<Door> doors;

        public List<Enemy_Crawler> enemy_crawler;
        public List<Enemy_Circle> enemy_circle;
        public List<Item_BeamStream> item_beamstream;

        public int playerWidth = 40;
        public int playerHeight = 40;
        public int levelWidth;
        public int levelHeight;

        /// <summary>
        /// GetInput reads playerIndex.Value, so this must hold a value whenever GetInput runs.
        /// </summary>
        public PlayerIndex? playerIndex;

        public int Life;

        private bool isAlive;
        // Our fearless adventurer's current position.
        private Vector2 position;
        private float rotation;
        // The position of the player at the end of the previous update.
        private float previousBottom;

        //Our fearless adventurer's current velocity.
        private Vector2 velocity;

        // Content manager for this player.
        private ContentManager theContent;

        // Ground is true if the player is on the ground.
        // Ground is false if the player is in the air.
        public bool isOnGround;

        // Movement is the initial movement direction of the player.
        // Movement is -1.0f when the player is moving to the left.
        // Movement is  1.0f when the player is moving to the right.
        // Movement is  0.0f when the player is not moving.
        public float movement;

        // This behaves like an on/off switch 
        // and is active when the player is on the ground.
        public bool isJumping;

        // Jump is true if the player is currently jumping.
        private bool wasJumping;

        // jumpTime contains the time the player has been moving upwards when 
        // executing a jumping action.
        public float jumpTime;

        // This behave like an on/off switch 
        // and is active if the player is hit by an enemy.
        public bool isHurt;

        // Hurt is true if the player has previously been hurt.
        private bool wasHurt;

        // hurtTime is how long until the player can move again.
        private float hurtTime;
        #endregion
        #region Properties

        /// <summary>
        /// Gets whether or not the player's character is alive.
        /// </summary>
        public bool IsAlive
        {
            get { return isAlive; }
        }

        /// <summary>
        /// Gets the current position of the player character.
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// Gets the current rotation of the player character.
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }


        /// <summary>
        /// Gets and sets the player's character current velocity.
        /// </summary>
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }

        /// <summary>
        /// Gets whether or not the player's character currently standing on the ground.
        /// </summary>
        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        /// <summary>
        /// Gets the bounding rectangle of the player character in world space.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                // Position minus the sprite origin gives the sprite's top-left corner; rounding
                // keeps the box on whole pixels.
                int left = (int)Math.Round(Position.X - sprite.OriginTileTexture.X) + LocalBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.OriginTileTexture.Y) + LocalBounds.Y;

                return new Rectangle(left, top, LocalBounds.Width, LocalBounds.Height);
            }
        }

        /// <summary>
        /// Gets a rectangle which bounds this player character in world space.
        /// </summary>
        public Rectangle LocalBounds
        {
            get
            {
                // Bounding rectangle change depending if player is alive or not.
                if (isAlive)
                {
                    // While alive the box is 20 wide and 40 high; after death it is 40 wide and 20
                    // high, matching the die frames.
                    return new Rectangle(0, 0, 20, 40);
                }
                    return new Rectangle(0, 0, 40, 20);
            }
        }
        #endregion

        /// <summary>
        /// The tile, door, enemy and item lists are kept by reference, not copied, so changes the
        /// level makes to them are seen here.
        /// </summary>
        public Player(ContentManager content, List<Tile> levelTiles,
                      List<Tile> animTiles, int levelHeight, int levelWidth, 
                      List<Door> doors, int life, List<Enemy_Crawler> enemy_crawler,
                      List<Enemy_Circle> enemy_circle, List<Item_BeamStream> item_beamstream,
                      PlayerIndex? playerIndex)
        {
            theContent = content;
            this.playerIndex = playerIndex;

            this.levelTiles = levelTiles;
            this.animTiles = animTiles;
            this.levelHeight = levelHeight;
            this.levelWidth = levelWidth;
            this.doors = doors;
            this.enemy_crawler = enemy_crawler;
            this.enemy_circle = enemy_circle;
            this.item_beamstream = item_beamstream;

            Life = life;

            sprite.tile = false;
            LoadContent();
            // The position field is still its default (0, 0) here, so the player starts at the
            // origin until Reset or Position is given a real spawn point.
            Reset(position);
        }

        /// <summary>
        /// Loads the all needed textures and sounds
        /// </summary>
        public void LoadContent()
        {            
            idleAnimation = new TileTexture();
            idleAnimation.Texture = theContent.Load<Texture2D>("Sprites/Player/pi_idle");
            idleAnimation.FrameTime = 0.1f;
            idleAnimation.IsLooping = false;
            idleAnimation.FrameWidth = 20;
            idleAnimation.Height = 40;
            idleAnimation.Width = 20;

            runAnimation = new TileTexture();
            runAnimation.Texture = theContent.Load<Texture2D>("Sprites/Player/pi_walk");
            runAnimation.FrameTime = 0.08f;
            runAnimation.IsLooping = true;
            runAnimation.FrameWidth = 20;
            runAnimation.Height = 40;
            runAnimation.Width = 40;

            jumpAnimationUp = new TileTexture();
            jumpAnimationUp.Texture = theContent.Load<Texture2D>("Sprites/Player/pi_jump1");
            jumpAnimationUp.FrameTime = 0.1f;
            jumpAnimationUp.IsLooping = false;
            jumpAnimationUp.FrameWidth = 20;
            jumpAnimationUp.Height = 40;
            jumpAnimationUp.Width = 20;

            jumpAnimationDown = new TileTexture();
            jumpAnimationDown.Texture = theContent.Load<Texture2D>("Sprites/Player/pi_jump2");
            jumpAnimationDown.FrameTime = 0.1f;
            jumpAnimationDown.IsLooping = false;
            jumpAnimationDown.FrameWidth = 20;
            jumpAnimationDown.Height = 40;
            jumpAnimationDown.Width = 20;

            hurtAnimation = new TileTexture();
            // The hurt animation reuses the idle texture with a shorter frame time.
            hurtAnimation.Texture = theContent.Load<Texture2D>("Sprites/Player/pi_idle");
            hurtAnimation.FrameTime = 0.05f;
            hurtAnimation.IsLooping = false;
            hurtAnimation.FrameWidth = 20;
            hurtAnimation.Height = 40;
            hurtAnimation.Width = 20;
            

            dieAnimation = new TileTexture();
            dieAnimation.Texture = theContent.Load<Texture2D>("Sprites/Player/pi_die");
            dieAnimation.FrameTime = 0.08f;
            dieAnimation.IsLooping = false;
            // Die frames are 40x20, the same size LocalBounds returns once isAlive is false.
            dieAnimation.FrameWidth = 40;
            dieAnimation.Height = 20;
            dieAnimation.Width = 200;


            // Sound effects
            jumpSound = theContent.Load<SoundEffect>("Sound/Effects/pi_jump");
            // Also played by OnKilled, not only when a hurt starts.
            soundHurt = theContent.Load<SoundEffect>("Sound/Effects/pi_die");
        }


        // Reset the players position
        /// <summary>
        /// Resets the player to life.
        /// </summary>
        /// <param name="position">The position to come to life at.</param>
        public void Reset(Vector2 position)
        {
            // Only position, velocity, the alive flag and the animation are restored; Life,
            // jumpTime, isHurt and flip keep their values.
            Position = position;
            Velocity = Vector2.Zero;
            isAlive = true;
            sprite.PlayAnimation(idleAnimation);
        }


        /// <summary>
        /// Update runs every frame for the player character (character specific update).
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // Physics runs first so facing and animation below follow this frame's resolved
            // velocity.
            ApplyPhysics(gameTime);

            // Change the player's facing when he's walking
            if (Velocity.X > 0)
            {
                if (Global.reverse == Global.Reverse.False)
                {
                    flip = SpriteEffects.None;
                }

                else
                {
                    // With reversed gravity the sprite is also flipped vertically, so it is drawn
                    // upside down.
                    flip = SpriteEffects.FlipVertically;
                }
            }

            else if (Velocity.X < 0)
            {
                if (Global.reverse == Global.Reverse.False)
                {
                    flip = SpriteEffects.FlipHorizontally;
                }

                else
                {
                    flip = SpriteEffects.FlipHorizontally | SpriteEffects.FlipVertically;
                }
            }

            // Change the sprite phase according to the movement
            if (IsAlive && IsOnGround)
            {
                if (Math.Abs(Velocity.X) - HurtControlPower > 0)
                {
                    sprite.PlayAnimation(runAnimation);
                }

                else
                {
                    sprite.PlayAnimation(idleAnimation);
                }
            }

            // Clear input.
            movement = 0.0f;
            isJumping = false;
        }

        /// <summary>
        /// Gets player horizontal movement and jump commands from input.
        /// </summary>
        private void GetInput()
        {
            // Get game pad state
            GamePadState gamepadState = GamePad.GetState(playerIndex.Value);
            KeyboardState keyboardState = Keyboard.GetState();

            // Moves the player with thumbsticks
            movement = gamepadState.ThumbSticks.Left.X * MoveStickScale;
            // Stick dead zone: tilts under 0.5 count as no movement.
            if (Math.Abs(movement) < 0.5f)
            {
                movement = 0.0f;
            }

            // Moves the player with D-Pad
            if (gamepadState.IsButtonDown(Buttons.DPadLeft) || keyboardState.IsKeyDown(Keys.Left) || keyboardState.IsKeyDown(Keys.A))
            {
                // D-pad and keys override the stick at full strength; left wins when left and
                // right are both held.
                movement = -1.0f;
            }

            else if (gamepadState.IsButtonDown(Buttons.DPadRight) || keyboardState.IsKeyDown(Keys.Right) || keyboardState.IsKeyDown(Keys.D))
            {
                movement = 1.0f;
            }

            // Jump
            isJumping = gamepadState.IsButtonDown(JumpButton) || keyboardState.IsKeyDown(Keys.Z);
        }

        /// <summary>
        /// Check collision with item "beam stream"
        /// </summary>
        /// <returns>(-1: nothing/ 0: up/ 1: down)</returns>
        private int CheckItemBeamStreamCollision()
        {
            // -1 means no overlap; it is returned as is for an empty list or when nothing
            // overlaps.
            int itemDir = -1;
            foreach (Item_BeamStream itemBeamStream in item_beamstream)
            {
                // The first overlapping item in list order decides the direction, even if others
                // overlap too.
                if (this.BoundingRectangle.Intersects(itemBeamStream.BoundingRectangle))
                {
                    itemDir = (int)itemBeamStream.Direction;
                    break;
                }
            }

            return itemDir;
        }
        /// <summary>
        /// Updates the player's position and velocity.
        /// </summary>
        /// <param name="gameTime"></param>
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 previousPosition = Position;

            // Acceleration is added before drag and the speed clamp: at 60 updates per second full
            // input adds about 233 per frame, and on the ground v settles where (v + 233) * 0.58 =
            // v, about 322, which the clamp below cuts to 300.
            velocity.X += movement * MoveAcceleration * elapsed;

            // Inside a beam stream, gravity, jumping and hurting are all skipped for this frame.
            int beamStreamDirection = CheckItemBeamStreamCollision();
            if (beamStreamDirection == -1)
            {
                // Clamped in both directions so reversed gravity caps at the same 800.
                velocity.Y = MathHelper.Clamp(velocity.Y + (GravityAcceleration * (int)Global.reverse * elapsed), -MaxFallSpeed, MaxFallSpeed);
                // DoHurtY runs after DoJump, so while hurt its curve replaces the jump velocity.
                velocity.Y = DoJump(velocity.Y, gameTime);
                velocity.Y = DoHurtY(velocity.Y, gameTime);
            }

            else if (beamStreamDirection == 0)
            {
                // Direction 0 pushes toward negative Y: about -58 per frame at 60 updates per
                // second, capped at 320 either way.
                velocity.Y = MathHelper.Clamp(velocity.Y + (JumpLaunchVelocity * elapsed), -320.0f, 320.0f);
            }

            else
            {
                // Any other direction adds only 10 per second, with no cap.
                velocity.Y = velocity.Y + (10.0f * elapsed);
            }
            // Apply pseudo-drag horizontally.
            if (IsOnGround)
                velocity.X *= GroundDragFactor;
            else
                velocity.X *= AirDragFactor;
            velocity.X = MathHelper.Clamp(velocity.X, -MaxMoveSpeed, MaxMoveSpeed);

            Position += velocity * elapsed;
            // Position stays on whole pixels. A velocity under about 30 at 60 updates per second
            // moves less than half a pixel, rounds to no change, and the checks below then zero
            // it.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            // Collisions run after the move but before prevPosX and prevPosY are updated, so they
            // see the previous update's values.
            HandleCollisions(gameTime);
            prevPosY = previousPosition.Y;
            prevPosX = previousPosition.X;
            // An axis that ended where it started loses its velocity; this also keeps gravity from
            // building up while standing on the ground.
            if (Position.X == previousPosition.X)
                velocity.X = 0;

            if (Position.Y == previousPosition.Y)
                velocity.Y = 0;
        }

        /// <summary>
        /// Calculates the Y velocity accounting for jumping and
        /// animates accordingly.
        /// </summary>
        /// <remarks>
        /// During the accent of a jump, the Y velocity is completely
        /// overridden by a power curve. During the decent, gravity takes
        /// over. The jump velocity is controlled by the jumpTime field
        /// which measures time into the accent of the current jump.
        /// </remarks>
        /// <param name="velocityY">The current Y velocity.</param>
        /// <param name="gameTime">uses this to determine elapsed time</param>
        /// <returns></returns>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            // If the player wants to jump
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && IsOnGround) || jumpTime > 0.0f)
                {
                    // A jump starts only on a fresh press while on the ground and continues while
                    // jumpTime > 0. jumpTime is 0 only on its first frame, so the sound plays once
                    // per jump.
                    if (jumpTime == 0.0f)
                    {
                        jumpSound.Play(Global.volumeEffects, 0.0f, 0.0f);
                    }

                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // Change the sprite phase when the player is jumping
                    if (velocityY < 0)
                    {
                        // The sign tested is the incoming velocity, before the jump curve replaces
                        // it.
                        sprite.PlayAnimation(jumpAnimationUp);
                    }

                    else
                    {
                        sprite.PlayAnimation(jumpAnimationDown);
                    }
                }

                // Define jump possibilities
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Still feeling the effect of the jump button.
                    // Switch between jumping up and down when the player reversed the gravity
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow((jumpTime / MaxJumpTime), JumpControlPower)) * (int)Global.reverse;
                }

                else
                {
                    // Reached the apex of the jump
                    jumpTime = 0f;
                }
            }

            else
            {
                // Continues not jumping or cancels a jump in progress
                jumpTime = 0f;

                // Change the sprite phase when the player is falling
                if (!isOnGround && isAlive)
                {
                    // Falling animation whenever airborne, alive and not holding jump.
                    sprite.PlayAnimation(jumpAnimationDown);
                }
            }

            // Remembering the press means holding the button past the 0.5 s apex or after landing
            // does not start a new jump; it must be released first.
            wasJumping = isJumping;

            return velocityY;
        }

        /// <summary>
        /// Calculates the Y velocity accounting for hurting and falling and gravity reversion
        /// and animates accordingly.
        /// </summary>
        /// <remarks>
        /// During the accent of a falling, the Y velocity is completely
        /// overridden by a power curve. During the decent, gravity takes
        /// over. The hurt velocity is controlled by the hurtTime field
        /// which measures time into the accent of the current hurt.
        /// GETTING HURT = being killed
        /// </remarks>
        /// <param name="velocityY"></param>
        /// <param name="gameTime"></param>
        /// <returns></returns>
        private float DoHurtY(float velocityY, GameTime gameTime)
        {
            // isHurt is public and set from outside; the hurt lasts until hurtTime passes
            // MaxHurtTime (1 s).
            if (isHurt)
            {
                // Begin or continue a hurt
                if (!wasHurt || hurtTime > 0.0f)
                {
                    // hurtTime is 0 only on the first frame of a hurt, so the sound plays once per
                    // hurt.
                    if (hurtTime == 0.0f)
                    {
                        soundHurt.Play(Global.volumeEffects, 0.0f, 0.0f);
                    }

                    hurtTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // Set the sprite phase into hurt phase
                    sprite.PlayAnimation(hurtAnimation);
                }

                // Define hurt possibilities
                if (0.0f < hurtTime && hurtTime <= MaxHurtTime)
                {
                    // Still feeling the effect of the hurt
                    velocityY = HurtLaunchVelocity * (1.0f - (float)Math.Pow((hurtTime / MaxHurtTime), HurtControlPower));
                }
                
                else
                {
                    // The low point of the hurt
                    hurtTime = 0.0f;
                    // After 1 s the hurt ends; wasHurt then becomes false, so a later isHurt
                    // starts a fresh one.
                    isHurt = false;
                }
            }

            else
            {
                // Continue not hurting or cancel a hurt in progress
                hurtTime = 0f;
                isHurt = false;
            }

            wasHurt = isHurt;

            return velocityY;
        }

        /// <summary>
        /// Calculates the X velocity accounting for hurting and animates
        /// accordingly.
        /// </summary>
        /// <remarks>
        /// During the accent of a hurt, the X velocity is completely
        /// overridden by a power curve. During the decent, gravity takes
        /// over. The hurt velocity is controlled by the hurtTime field
        /// which measures time into the accent of the current hurt.
        /// </remarks>
        /// <param name="velocityX"></param>
        /// <param name="gameTime"></param>
        /// <returns></returns>
        private float DoHurtX(float velocityX, GameTime gameTime)
        {
            // Shares hurtTime and wasHurt with DoHurtY, so each call in one frame advances the
            // same timer. The result always points toward negative X.
            if (isHurt)
            {
                // Begin or continue a hurt
                if (!wasHurt || hurtTime > 0.0f)
                {
                    if (hurtTime == 0.0f)
                    {
                        soundHurt.Play(Global.volumeEffects, 0.0f, 0.0f);
                    }

                    hurtTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // Set the sprite phase into hurt phase
                    sprite.PlayAnimation(hurtAnimation);
                }

                // Define hurt possibilities
                if (0.0f < hurtTime && hurtTime <= MaxHurtTime)
                {
                    // Still feeling the effect of the hurt
                    velocityX = HurtLaunchVelocity * (1.0f - (float)Math.Pow((hurtTime / MaxHurtTime), HurtControlPower));
                }

                else
                {
                    // Reached the low point of the hurt
                    hurtTime = 0.0f;
                    isHurt = false;
                }
            }

            else
            {
                // Continues not hurting or cancels a hurt in progress
                hurtTime = 0.0f;
                isHurt = false;
            }

            wasHurt = isHurt;

            return velocityX;
        }

        /// <summary>
        /// Determines whether player is colliding a tile and handles the consequences.
        /// The consequences of the position, velocity, collision and sprite animation
        /// and sound are handled in this method.
        /// </summary>
        /// <param name="gameTime"></param>
        private void HandleCollisions(GameTime gameTime)
        {
            // Get the player's bounding rectangle and find things interacting with it.
            Rectangle bounds = BoundingRectangle;
            // Floor keeps negative coordinates in the right cell: -5 gives -1, not 0.
            int leftTile = (int)Math.Floor((float)bounds.Left / tileWidth);
            int rightTile;
            int topTile = (int)Math.Floor((float)bounds.Top / tileHeight);
            int bottomTile;

            // Right and Bottom are exclusive, hence the -1: Left 35 and Right 55 give columns 0 to
            // 1, and a Right of exactly 80 stays in column 1.
            rightTile = (int)Math.Ceiling(((float)bounds.Right / tileWidth)) - 1;
            bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / tileHeight)) - 1;

            // Reset flag to search for ground collision.
            isOnGround = false;
            
            // Static level tiles handle
            for (int y = topTile; y <= bottomTile; ++y)
            {
                // The scanned range comes from the bounds before any push, so tiles reached only
                // after a correction are not checked this frame.
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // If this tile is collidable,
                    Global.TileCollision collision = Global.GetCollision(x, y, levelWidth, levelHeight, levelTiles);
                    // Platforms are resolved only along Y; impassable tiles along either axis.
                    if (collision != Global.TileCollision.Passable)
                    {
                        // Determine collision depth (how much overlap there is).
                        Rectangle tileBounds = GetBounds(x, y);
                        Vector2 depth = bounds.GetIntersectionDepth(tileBounds);
                        // depth is zero when there is no overlap or the edges only touch.
                        if (depth.Length() > 0f)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);
                            // Moving down in normal gravity shrinks the vertical depth by 8, so
                            // landing near a corner resolves vertically instead of sideways: depth
                            // (10, 15) gives 7 < 10. prevPosY here is from the update before.
                            if (Global.reverse == Global.Reverse.False && prevPosY < Position.Y)
                                absDepthY = absDepthY - 8;

                            // Platforms always take this branch, whatever the depths.
                            if (absDepthY < absDepthX || collision == Global.TileCollision.Platform)
                            {
                                // If we crossed the top of a tile, we are on the ground.
                                if (previousBottom <= tileBounds.Bottom)
                                {
                                    // Ground needs the stored feet edge (Top when reversed) not to
                                    // be past the tile's bottom.
                                    isOnGround = true;
                                }

                                /* Ignore platforms, unless we are on the ground. */
                                // Resolve the collision along the Y axis.
                                if (collision == Global.TileCollision.Impassable || isOnGround)
                                {
                                    // if we were going up, cancel the jump if not on the ground anymore...
                                    if (depth.Y > 0 && !isOnGround)
                                    {
                                        // depth.Y > 0 means the player's centre is below the
                                        // tile's centre, a ceiling hit while airborne, which ends
                                        // the ascent.
                                        jumpTime = 0;
                                    }

                                    // Resolve the collision along the Y axis.
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);

                                    // Perform further collisions with the new bounds.
                                    bounds = BoundingRectangle;
                                }
                            }
                            else if (collision == Global.TileCollision.Impassable) /* Ignore platforms. */
                            {
                                // Resolve the collision along the X axis.
                                Position = new Vector2(Position.X + depth.X, Position.Y);

                                // Perform further collisions with the new bounds.
                                bounds = BoundingRectangle;
                            }
                        }
                    }
                }
            }

            // Animated tiles handle (currently only kills)
            if (isAlive)
            {
                // Skipped once dead, so later updates do not kill the player again.
                for (int y = topTile; y <= bottomTile; ++y)
                {
                    for (int x = leftTile; x <= rightTile; ++x)
                    {
                        // If this tile is collidable,
                        // using method "GetCollision()" from out Global.cs.
                        // Set calculation to the first level tiles, current player position and the world size paramether.
                        // By returning the collision we can read through the switch.
                        Global.TileCollision collision = Global.GetCollision(x, y, levelWidth, levelHeight, animTiles);
                        if (collision != Global.TileCollision.Passable)
                        {
                            // Determine collision depth (how much overlap there is).
                            Rectangle tileBounds = GetAnimatedBounds(x, y);
                            // Deadly tiles use only the central 20x20 of their cell, so grazing
                            // the cell's edge does not kill.
                            Vector2 depth = bounds.GetIntersectionDepth(tileBounds);
                            if (depth != Vector2.Zero)
                            {
                                // Pixel corner of the cell, used by the per-pixel test.
                                Vector2 source = new Vector2(x * tileWidth, y * tileHeight);

                                // If we just collide the player with a tile and this tile has an object to handle ...
                                if (animTiles[Global.lastCollisionTileIndex - 1].Id != 0)
                                {
                                    // Id 0 kills on box overlap alone; another Id kills only on a
                                    // per-pixel hit, and never if its AniPlayer has no
                                    // TileTexture.
                                    if (this.animTiles[Global.lastCollisionTileIndex - 1].AniPlayer.TileTexture != null)
                                    {
                                        // The test always uses the idle texture at position,
                                        // whatever animation is playing.
                                        if (Global.CheckPerPixel(this.idleAnimation.Texture, this.animTiles[Global.lastCollisionTileIndex - 1].AniPlayer.TileTexture.Texture, position, source))
                                        {
                                            // And all he collides with is killing our poor guy.
                                            OnKilled(string.Empty);
                                        }
                                    }
                                }

                                else
                                {
                                    OnKilled(string.Empty);
                                }
                            }
                        }
                    }
                }
            }

            // Save the new bounds bottom.
            if (Global.reverse == Global.Reverse.False)
            {
                // Keeps the edge facing the floor, Bottom in normal gravity and Top when reversed,
                // for the ground check in the next update.
                this.previousBottom = bounds.Bottom;
            }

            else
            {
                this.previousBottom = bounds.Top;
            }
        }

        /// <summary>
        /// Called when the player gets killed.
        /// </summary>
        /// <param name="nulla">Not used.</param>
        public void OnKilled(string nulla)
        {
            // A player who is already dead is not killed again, so each death counts once even
            // when several deadly tiles or enemies touch him in the same frame.
            if (!isAlive)
                return;

            Global.DeathCount++;
            isAlive = false;
            sprite.PlayAnimation(dieAnimation);
            soundHurt.Play(Global.volumeEffects, 0.0f, 0.0f);
        }

        /// <summary>
        /// The algorithm of Player Draw method, which is called when the player needs to be drawn.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Rotation is not applied; drawn at scale 1 with the facing set in Update.
            sprite.Draw(gameTime, spriteBatch, Position, flip, 0.0f, Color.White, 1);
        }

        /// <summary>
        /// The algorithm of Player GetBounds method, which is called when the player is calculated if he can choose a tile.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Rectangle GetBounds(int x, int y)
        {
            // Example: cell (3, 2) gives (120, 80, 40, 40).
            return new Rectangle(x * tileWidth, y * tileHeight, tileWidth, tileHeight);
        }

        /// <summary>
        /// The algorithm of Player GetAnimatedBounds method, which is called when the player is calculated if he get touched a tile.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public Rectangle GetAnimatedBounds(int x, int y)
        {
            // Example: cell (3, 2) gives (130, 90, 20, 20), the centre quarter of the cell.
            return new Rectangle(x * tileWidth + 10, y * tileHeight + 10, tileWidth / 2, tileHeight / 2);
        }
    }
}
