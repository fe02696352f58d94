/*
 * Runs a falling spike hazard that stays still until its public move flag is set. From then on,
 * Update pulls it down under gravity, snaps it to whole pixels and checks it against the level's
 * tile grid. Touching any impassable tile pushes it back out along the shallower overlap and
 * clears IsAlive, and Draw stops rendering it from then on. Fields without ContentSerializerIgnore
 * come from content. The level tiles, level size, sprite player and IdleAnimation must be set
 * before the first Update or Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace CaveBottom
{
    public class Enemy_FallingSpikes
    {

        [ContentSerializerIgnore]
        private const float GroundDragFactor = 0.58f;
        [ContentSerializerIgnore]
        private const float AirDragFactor = 0.65f;
        [ContentSerializerIgnore]
        private const float GravityAcceleration = 3500.0f;
        [ContentSerializerIgnore]
        public Rectangle localBounds = new Rectangle();
        /// <summary>
        /// Pixel size of one level tile. It turns the spike's bounds into tile indices and builds
        /// tile rectangles in GetBounds, so it must match the level's grid.
        /// </summary>
        [ContentSerializerIgnore]
        public int tileWidth = 40;
        [ContentSerializerIgnore]
        public int tileHeight = 40;

        /// <summary>
        /// Gravity changes only the Y part; X keeps whatever was set through the Velocity property.
        /// </summary>
        [ContentSerializerIgnore]
        private Vector2 velocity;
        [ContentSerializerIgnore]
        private bool isOnGround;
        /// <summary>
        /// Bottom edge left over from the previous collision pass, used to tell whether the spike
        /// was above a tile before it overlapped it.
        /// </summary>
        [ContentSerializerIgnore]
        private float previousBottom;

        public int Id;
        public int PosX;
        public int PosY;
        public FaceDirection Direction;

        public float MaxWaitTime;
        public float MoveSpeed;

        /// <summary>
        /// Caps vertical speed in both directions; a value of zero clamps velocity.Y to 0 every
        /// frame, so the spike never falls.
        /// </summary>
        public float MaxFallSpeed;

        public TileTexture IdleAnimation;

        /// <summary>
        /// Physics and animation run only while this is true.
        /// </summary>
        [ContentSerializerIgnore]
        public bool move;
        [ContentSerializerIgnore]
        public bool particleStarted;
        /// <summary>
        /// Cleared by any impassable-tile contact in HandleCollisions; Draw renders nothing while
        /// it is false.
        /// </summary>
        [ContentSerializerIgnore]
        public bool IsAlive;
        [ContentSerializerIgnore]
        public Vector2 Position;
        [ContentSerializerIgnore]
        public AnimationPlayer sprite;
        [ContentSerializerIgnore]
        public List<Tile> levelTiles;
        [ContentSerializerIgnore]
        public int levelWidth;
        [ContentSerializerIgnore]
        public int levelHeight;

        [ContentSerializerIgnore]
        public bool IsOnGround
        {
            get { return isOnGround; }
        }

        [ContentSerializerIgnore]
        public Vector2 Velocity
        {
            get { return velocity; }
            set { velocity = value;  }
        }

        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle
        {
            get
            {
                // Same bottom-centre box as the drawn sprite, so collision matches what the player
                // sees.
                return new Rectangle((int)Position.X - IdleAnimation.FrameWidth / 2,
                                    (int)Position.Y - IdleAnimation.Height,
                                    IdleAnimation.FrameWidth,
                                    IdleAnimation.Height);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (move)
            {
                ApplyPhysics(gameTime);
                sprite.PlayAnimation(IdleAnimation);
            }
        }


        /// <summary>
        /// At 60 frames per second, elapsed is about 0.0167, so each frame adds about 58.3 px/s of
        /// fall speed. The first frame moves 0.97 px, which rounds to 1.
        /// </summary>
        public void ApplyPhysics(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Vector2 previousPosition = Position;

            velocity.Y = MathHelper.Clamp(velocity.Y + GravityAcceleration * elapsed, -MaxFallSpeed, MaxFallSpeed);


            Position += velocity * elapsed;
            // Rounding keeps the bounds on whole pixels and lets the Y comparison below detect a
            // frame with no vertical movement.
            Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));


            HandleCollisions(gameTime);

            // If collision pushed the spike back to its old height, the stored speed is dropped so
            // it does not keep building against the tile.
            if (Position.Y == previousPosition.Y)
                velocity.Y = 0;
        }

        private void HandleCollisions(GameTime gameTime)
        {
            Rectangle bounds = BoundingRectangle;

            // Example: bounds X 80..120 with 40-px tiles give leftTile 2 and rightTile ceil(3)-1 =
            // 2. Subtracting one stops an edge that lies exactly on a tile line from reaching into
            // the next column.
            int leftTile = (int)Math.Floor((float)bounds.Left / tileWidth);
            int rightTile = (int)Math.Ceiling((float)bounds.Right / tileWidth) - 1;
            int topTile = (int)Math.Floor((float)bounds.Top / tileHeight);
            int bottomTile = (int)Math.Ceiling((float)bounds.Bottom / tileHeight) - 1;
            
            // Reset every pass and set again only by a tile found below previousBottom.
            isOnGround = false;

            for (int y = topTile; y <= bottomTile; ++y)
            {
                for (int x = leftTile; x <= rightTile; ++x)
                {
                    Global.TileCollision collision = Global.GetCollision(x, y, levelWidth, levelHeight, levelTiles);

                    if (collision != Global.TileCollision.Passable)
                    {
                        Rectangle tileBounds = GetBounds(x, y);
                        Vector2 depth = RectangleExtensions.GetIntersectionDepth(bounds, tileBounds);
                        if (depth != Vector2.Zero)
                        {
                            float absDepthX = Math.Abs(depth.X);
                            float absDepthY = Math.Abs(depth.Y);
                            // The collision is resolved on the axis with the smaller overlap.
                            // Platform tiles are always treated as vertical contacts.
                            if (absDepthY < absDepthX || collision == Global.TileCollision.Platform)
                            {
                                // Being grounded needs the spike's bottom from the last pass to
                                // have been at or above the tile's top.
                                if (previousBottom <= tileBounds.Top)
                                    isOnGround = true;

                                if (collision == Global.TileCollision.Impassable && (IsOnGround))
                                {
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);
                                    bounds = BoundingRectangle;
                                    IsAlive = false;
                                }
                                else if (collision == Global.TileCollision.Impassable && (!IsOnGround))
                                {
                                    Position = new Vector2(Position.X, Position.Y + depth.Y);
                                    bounds = BoundingRectangle;
                                    IsAlive = false;
                                }
                            }
                            else
                            {
                                if (collision == Global.TileCollision.Impassable)
                                {
                                    Position = new Vector2(Position.X + depth.X, Position.Y);
                                    bounds = BoundingRectangle;
                                    IsAlive = false;
                                }
                            }
                        }
                    }
                }
            }
            // Stored for the next pass's ground test, after any push-out has updated bounds.
            previousBottom = bounds.Bottom;
        }

        public Rectangle GetBounds(int x, int y)
        {
            return new Rectangle(x * tileWidth, y * tileHeight, tileWidth, tileHeight);
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                sprite.PlayAnimation(IdleAnimation);
                // Flips the sprite horizontally when Direction compares greater than zero.
                SpriteEffects flip = Direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

                sprite.Draw(gameTime, spriteBatch, Position, flip, 0.0f, Global.normalColor, 1);
            }
        }
    }
}
