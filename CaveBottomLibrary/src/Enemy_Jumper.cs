using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;

namespace CaveBottom
{
    /// <summary>
    /// Enemy that hops in place about once a second under gravity and tile collision. Nothing here
    /// sets velocity.X, so it only moves sideways if a caller sets Velocity.
    /// </summary>
    public class Enemy_Jumper
    {
        // Constants for controling horizontal movement
        [ContentSerializerIgnore]
        private const float GroundDragFactor = 0.58f;
        [ContentSerializerIgnore]
        private const float AirDragFactor = 0.65f;

        // Constants for controlling vertical movement
        [ContentSerializerIgnore]
        private const float MaxJumpTime = 0.5f;
        /// <summary>
        /// Measured in pixels per second; negative is up because screen Y grows downward.
        /// </summary>
        [ContentSerializerIgnore]
        private const float JumpLaunchVelocity = -3500.0f;
        [ContentSerializerIgnore]
        private const float GravityAcceleration = 3500.0f;
        /// <summary>
        /// This also caps upward speed, because ApplyPhysics clamps to both signs.
        /// </summary>
        [ContentSerializerIgnore]
        private const float MaxFallSpeed = 800.0f;
        /// <summary>
        /// Exponent of the ascent curve. At 0.1, a thousandth of MaxJumpTime already gives
        /// 0.001^0.1 ≈ 0.50, halving the launch speed.
        /// </summary>
        [ContentSerializerIgnore]
        private const float JumpControlPower = 0.1f;

        public int Id;
        public int PosX;
        public int PosY;

        public FaceDirection Direction;
        public float MaxWaitTime;
        public float MoveSpeed;
        public TileTexture IdleAnimation;
        public TileTexture JumpAnimation;

        [ContentSerializerIgnore]
        public int Life;
        [ContentSerializerIgnore]
        public bool IsAlive;
        [ContentSerializerIgnore]
        public Vector2 Position;

        [ContentSerializerIgnore]
        public float WaitTime;
        [ContentSerializerIgnore]
        public Rectangle localBounds = new Rectangle();
        [ContentSerializerIgnore]
        public AnimationPlayer sprite;
        [ContentSerializerIgnore]
        public List<Tile> levelTiles;
        [ContentSerializerIgnore]
        public int levelWidth;
        [ContentSerializerIgnore]
        public int levelHeight;

        [ContentSerializerIgnore]
        public int tileWidth = 40;
        [ContentSerializerIgnore]
        public int tileHeight = 40;

        [ContentSerializerIgnore]
        public float hurtAnimationTimer;
        [ContentSerializerIgnore]
        public float hurtAnimationTime = 200;

        [ContentSerializerIgnore]
        bool isJumping;
        [ContentSerializerIgnore]
        bool wasJumping;
        [ContentSerializerIgnore]
        float jumpTime;

        [ContentSerializerIgnore]
        Vector2 velocity;
        [ContentSerializerIgnore]
        bool isOnGround;
        /// <summary>
        /// The bottom of the bounds after the last collision pass. A tile counts as ground only if
        /// this was at or above the tile's top.
        /// </summary>
        [ContentSerializerIgnore]
        float previousBottom;

        /// <summary>
        /// Seconds since the last jump request.
        /// </summary>
        [ContentSerializerIgnore]
        float timerToNextJump;

        [ContentSerializerIgnore]
        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        [ContentSerializerIgnore]
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        /// <summary>
        /// Gets a rectangle which bounds this enemy in world space.
        /// </summary>
        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle
        {
            get
            {
                return new Rectangle((int)Position.X - (IdleAnimation.FrameWidth / 2), (int)Position.Y - IdleAnimation.Height, IdleAnimation.FrameWidth, IdleAnimation.Height);
            }
        }

        public void Update(GameTime gameTime)
        {
            // isJumping is true for a single Update: it is set once a second has passed and
            // cleared at the end. A launch happens on that frame only if the enemy is on ground;
            // if it is airborne, the request is lost and the next one comes a second later. At 60
            // frames per second the launch gives about -1008, the next frame's clamp cuts it to
            // -800, and gravity ends the rise in about 0.23 s.
            if (!isJumping)
            {
                timerToNextJump += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (timerToNextJump >= 1)
                {
                    isJumping = true;
                    timerToNextJump = 0;
                }
            }

            // Apply Physics
            ApplyPhysics(gameTime);

            if (!isOnGround)
            {
                sprite.PlayAnimation(JumpAnimation);
            }
            else
            {
                sprite.PlayAnimation(IdleAnimation);
            }
            // Clearing the flag here makes each jump request last exactly one frame.
            isJumping = false;
        }

        /// <summary>
        /// Updates the enemy's velocity and position based on jumping, gravity, etc.
        /// </summary>
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = Position;

            // Base velocity is a combination of horizontal movement control and
            // acceleration downward due to gravity.
            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);

            // This runs after gravity, so during an ascent the curve fully replaces gravity's
            // effect.
            velocity.Y = DoJump(velocity.Y, gameTime);

            // Apply velocity.
            Position += velocity * elapsed;
            // Positions are whole pixels. At 60 frames per second, a speed under about 30 pixels
            // per second rounds to no movement, which the check below then treats as stopped.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));

            // If the enemy is now colliding with the level, separate them.
            HandleCollisions(gameTime);

            // If the collision stopped us from moving, reset the velocity to zero.
            if (Position.Y == previousPosition.Y)
                velocity.Y = 0;
        }

        /// <summary>
        /// Calculates the Y velocity accounting for jumping and
        /// animates accordingly.
        /// </summary>
        private float DoJump(float velocityY, GameTime gameTime)
        {
            if (isJumping)
            {
                // Begin or continue a jump
                if ((!wasJumping && IsOnGround) || jumpTime > 0.0f)
                {
                    jumpTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    sprite.PlayAnimation(JumpAnimation);
                }

                // If we are in the ascent of the jump
                if (0.0f < jumpTime && jumpTime <= MaxJumpTime)
                {
                    // Fully override the vertical velocity with a power curve that gives more control over the top of the jump
                    velocityY = JumpLaunchVelocity * (1.0f - (float)Math.Pow(jumpTime / MaxJumpTime, JumpControlPower));
                }
                else
                {
                    // Reached the apex of the jump
                    jumpTime = 0.0f;
                }
            }
            else
            {
                // Continues not jumping or cancels a jump in progress
                jumpTime = 0.0f;
            }
            wasJumping = isJumping;

            return velocityY;
        }

        /// <summary>
        /// Detects and resolves all collisions between the enemy and its neighboring
        /// tiles. When a collision is detected, the enemy is pushed away along one
        /// axis to prevent overlapping. There is some special logic for the Y axis to
        /// handle platforms which behave differently depending on direction of movement.
        /// </summary>
        private void HandleCollisions(GameTime gameTime)
        {
            // Get the enemy's bounding rectangle and find neighboring tiles.
            Rectangle bounds = BoundingRectangle;
            // Ceiling minus one keeps an edge that lies exactly on a tile line out of the next
            // tile. A Right of 80 with 40-pixel tiles gives rightTile 1.
            int leftTile = (int)Math.Floor((float)bounds.Left / tileWidth);
            int rightTile = (int)Math.Ceiling(((float)bounds.Right / tileWidth)) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / tileHeight);
            int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / tileHeight)) - 1;

            // Reset flag to search for ground collision.
            isOnGround = false;

            // For each potentially colliding tile,
            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    // If this tile is collidable,
                    Global.TileCollision collision = Global.GetCollision(x, y, levelWidth, levelHeight, levelTiles);
                    if (collision != Global.TileCollision.Passable)
                    {
                        // Determine collision depth (with direction) and magnitude.
                        Rectangle tileBounds = GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);

                            // Resolve the collision along the shallow axis.
                            if (absDepthY < absDepthX || collision == Global.TileCollision.Platform)
                            {
                                // If we crossed the top of a tile, we are on the ground.
                                if (previousBottom <= tileBounds.Top)
                                {
                                    isOnGround = true;

                                    
                                }

                                // Ignore platforms, unless we are on the ground.
                                if (IsOnGround)
                                {
                                    // Resolve the collision along the Y axis.
                                    Position = new Vector2(Position.X, Position.Y + depth.Y); 

                                    // Perform further collisions with the new bounds.
                                    bounds = BoundingRectangle;
                                }
                                else if (collision == Global.TileCollision.Impassable && !IsOnGround)
                                {
                                    // A positive depth pushes the enemy down, meaning it hit a
                                    // tile from below; zeroing jumpTime ends the ascent.
                                    if (depth.Y > 0)
                                    {
                                        jumpTime = 0;
                                    }

                                    // Resolve the collision along the Y axis.
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);                                  

                                    // Perform further collisions with the new bounds.
                                    bounds = BoundingRectangle;
                                }
                            }
                            else if (collision == Global.TileCollision.Impassable)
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

            // Save the new bounds bottom.
            previousBottom = bounds.Bottom;
        }

        /// <summary>
        /// Gets the bounding rectangle of a tile in world space.
        /// </summary>        
        public Rectangle GetBounds(int x, int y)
        {
            // With 40-pixel tiles, tile (2, 3) is (80, 120, 40, 40).
            return new Rectangle(x * tileWidth, y * tileHeight, tileWidth, tileHeight);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                if (!isOnGround)
                {
                    sprite.PlayAnimation(JumpAnimation);
                }
                else
                {
                    sprite.PlayAnimation(IdleAnimation);
                }
                     
                
                // Positive directions draw the sprite mirrored.
                SpriteEffects flip = (int)Direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

                if (hurtAnimationTimer == 0)
                {
                    sprite.Draw(gameTime, spriteBatch, Position, flip, 0f, Global.normalColor, 1);                   
                }
                else
                {
                    sprite.Draw(gameTime, spriteBatch, Position, flip, 0f, Global.hurtColor, 1);                   
                }
            }
        }
    }
}
