/*
 * Moves an enemy vertically between two Y limits in one triggered round trip. Once move is set, it
 * travels with direction -1 (decreasing Y) until it reaches maxPosY. It then turns to direction 1,
 * and on reaching minPosY it resets direction to -1 and clears move. So maxPosY is the smaller Y
 * value and minPosY the larger. Draw always plays RunAnimation at Position, whether or not the
 * enemy is moving.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;

namespace CaveBottom
{
    public class Enemy_Maggot
    {
        public int Id;
        public int PosX;
        public int PosY;

        [ContentSerializerIgnore]
        public bool move;
        /// <summary>
        /// Starts at -1, so the first triggered movement decreases Y.
        /// </summary>
        [ContentSerializerIgnore]
        public int direction = -1;

        public float MoveSpeed;
        public TileTexture RunAnimation;

        [ContentSerializerIgnore]
        public Vector2 Position;
        
        [ContentSerializerIgnore]
        public int maxPosY;

        [ContentSerializerIgnore]
        public int minPosY;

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

        /// <summary>
        /// Gets a rectangle which bounds this enemy in world space.
        /// </summary>
        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle
        {
            get
            {
                return new Rectangle((int)Position.X - (RunAnimation.FrameWidth / 2), (int)Position.Y - RunAnimation.Height, RunAnimation.FrameWidth, RunAnimation.Height);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (move)
            {
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

                // Example with maxPosY 100 and minPosY 200: from Y 150 it rises to 100, then falls
                // back to 200 and stops. On the stopping frame the velocity already uses the reset
                // direction -1, so Y steps slightly back toward maxPosY before movement halts.
                if (Position.Y <= maxPosY)
                {
                    direction = 1;                    
                }
                else if (Position.Y >= minPosY)
                {
                    direction = -1;
                    move = false;
                }
                
                Vector2 velocity = new Vector2(0, direction * MoveSpeed * elapsed);
                Position += velocity;            
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.PlayAnimation(RunAnimation);            
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, 0f, Global.normalColor, 1);
        }
    }
}
