/*
 * Moves an enemy back and forth along a row of tiles. Each Update either walks it at MoveSpeed or,
 * when the tile ahead is impassable at foot or head height, halts it for MaxWaitTime seconds and
 * then reverses Direction. IsShot starts a hurt timer counted in milliseconds, and Draw tints the
 * sprite with the hurt color until that timer runs out. Only live enemies update or draw. The
 * collision test reads levelTiles, levelWidth and levelHeight, so they must be assigned before
 * Update runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;

namespace CaveBottom
{
    public class Enemy_Bouncer
    {
        public int Id;
        public int PosX;
        public int PosY;
        public FaceDirection Direction;
        public float MaxWaitTime;
        public float MoveSpeed;
        public TileTexture RunAnimation;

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
        /// <summary>
        /// Counted in milliseconds, because Update subtracts ElapsedGameTime.TotalMilliseconds from
        /// hurtAnimationTimer.
        /// </summary>
        [ContentSerializerIgnore]
        public float hurtAnimationTime = 200;

        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle
        {
            // The rectangle is bottom-centred on Position: Position (100, 200) with FrameWidth 30
            // and Height 40 gives (85, 160, 30, 40).
            get
            {
                return new Rectangle((int)Position.X - (RunAnimation.FrameWidth / 2), (int)Position.Y - RunAnimation.Height, RunAnimation.FrameWidth, RunAnimation.Height);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (IsAlive)
            {
                if (hurtAnimationTimer > 0)
                {
                    hurtAnimationTimer -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                    // Clamping to exactly zero matters, because Draw uses the normal color only
                    // when hurtAnimationTimer == 0.
                    if (hurtAnimationTimer < 0.0f)
                    {
                        hurtAnimationTimer = 0.0f;
                    }
                }

                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;


                // The integer half-width, signed by Direction, marks the leading edge. With Width
                // 30, Direction 1 and X 100 this is 115, so tileX is 2 - 1 = 1 and the tile
                // checked ahead is column 2. The bottom edge is exclusive, hence the -1: feet at
                // 640 stand in row 15, so the floor row 16 under them is not an obstacle.
                float halfBowWidth = Position.X + (localBounds.Width / 2 * (int)Direction);
                int tileX = (int)Math.Floor(halfBowWidth / tileWidth) - (int)Direction;
                int tileY = (int)Math.Floor((Position.Y - 1) / tileHeight);

                // While waiting, the enemy does not move. In the frame where the wait reaches
                // zero, Direction is negated, so the next frame tests the tile on the other side.
                if (WaitTime > 0)
                {
                    WaitTime = Math.Max(0.0f, WaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);
                    if (WaitTime <= 0.0f)
                    {
                        Direction = (FaceDirection)(-(int)Direction);
                    }
                }
                else
                {
                    // check for path blockage, change direction
                    if (Global.GetCollision(tileX + (int)Direction, tileY - 1, levelWidth, levelHeight, levelTiles) == Global.TileCollision.Impassable ||
                    Global.GetCollision(tileX + (int)Direction, tileY, levelWidth, levelHeight, levelTiles) == Global.TileCollision.Impassable)
                    {
                        // An impassable tile in either the foot row tileY or the row above it
                        // starts the wait, and the position stays unchanged this frame.
                        WaitTime = MaxWaitTime;
                    }
                    else
                    {
                        // Move in the current direction.
                        Vector2 velocity = new Vector2((int)Direction * MoveSpeed * elapsed, 0.0f);
                        Position += velocity;
                    }
                }
            }
        }

        /// <summary>
        /// Only restarts the hurt tint timer; Life and IsAlive are left unchanged.
        /// </summary>
        public void IsShot()
        {
            hurtAnimationTimer = hurtAnimationTime;
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                sprite.PlayAnimation(RunAnimation);

                // A positive Direction draws the sprite mirrored horizontally.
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
