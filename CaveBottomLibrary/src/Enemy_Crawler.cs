/*
Code for patrolling around levels
Each entity has a pixel-wize position rather than a tile position

Methods:
 +Update(): Updates entities
 +Draw(): Adds the entity to the screen renderer

Members:
 -(Public) PosX, PosY:The x- and y-coordinates of entity (Pixel Pos)
 -AnimationPlayer sprite: The animation
 -Tile Animation: The tile texture the animation uses
 -(Public) Direction: Direction of Enemy Movement
 -float waitTimer and maxWaitTime: A timer that makes the Enemy wait a certain amount of time

C# Library files containing 
- Microsoft.Xna.Framework;
- Microsoft.Xna.Framework.Audio;
- Microsoft.Xna.Framework.Content;
- Microsoft.Xna.Framework.Graphics;
- Microsoft.Xna.Framework.Input;
- Microsoft.Xna.Framework.Media;
- System;
- System.Collections.Generic;
- System.Linq;
- System.Text;
- System.Threading.Tasks;
*/

using System;
using System.Collections.Generic; //Lists
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; // You must add reference to Microsoft.Xna.Framework.Graphic
using Microsoft.Xna.Framework.Content; //ContentSerializerIgnoreAttribute

namespace CaveBottom
{
    /// <summary>
    /// Enemy that walks along a floor, stops in front of a wall or a ledge, waits, then turns
    /// around. Fields without ContentSerializerIgnore are loaded with the level; the rest are set
    /// at runtime.
    /// </summary>
    public class Enemy_Crawler
    {
        /*
        PUBLIC / Saveable
        */
        public int Id;
        public int PosX;
        public int PosY;
        /// <summary>
        /// Cast to int and used as a step sign. Turning negates it, so the enum values must be
        /// opposites of each other.
        /// </summary>
        public FaceDirection Direction;
        public float MaxWaitTime;
        public float MoveSpeed;
        public TileTexture RunAnimation;

        /*
        NOT PUBLIC / NOT Saveable
        */
        [ContentSerializerIgnore]
        public Rectangle localBounds = new Rectangle();
        [ContentSerializerIgnore]
        public int tileWidth = 40;
        [ContentSerializerIgnore]
        public int tileHeight = 40;
        [ContentSerializerIgnore]
        public float hurtAnimationTime = 200f;
        [ContentSerializerIgnore] //No need to safe dynamic
        public int Life;
        [ContentSerializerIgnore]
        public bool IsAlive; //dynamic parameter
        [ContentSerializerIgnore]
        public Vector2 Position; //center of the Enemy_Crawler
        [ContentSerializerIgnore]
        public float WaitTime; //dynamic parameter
        [ContentSerializerIgnore]
        public AnimationPlayer sprite;
        [ContentSerializerIgnore]
        public List<Tile> levelTiles;
        [ContentSerializerIgnore]
        public int levelWidth;
        [ContentSerializerIgnore]
        public int levelHeight;
        [ContentSerializerIgnore]
        public float hurtAnimationTimer;

        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle //hitbox of responds to the movment
        {
            get
            {
                // Position is the bottom centre of the hitbox. For example, FrameWidth 40, Height
                // 40 and Position (100, 200) give a rectangle at (80, 160) that is 40 by 40.
                return new Rectangle(
                (int)Position.X - RunAnimation.FrameWidth / 2, //Left
                (int)Position.Y - RunAnimation.Height, //Top
                RunAnimation.FrameWidth,
                RunAnimation.Height);
            }
        }

        /*
        Change positions
        */
        public void Update(GameTime gameTime)
        {
            if (IsAlive)
            {
                // This timer counts in milliseconds while the wait timer uses seconds. It is
                // clamped to exactly 0 because Draw picks the normal colour only on == 0.
                if (hurtAnimationTimer > 0f)
                {
                    hurtAnimationTimer -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                    if (hurtAnimationTimer < 0f)
                    {
                        hurtAnimationTimer = 0f;
                    }
                }

                //Wait if move one tile

                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds; //Add previously elapsed time

                // Xpos is the leading edge, half of localBounds ahead in the walking direction.
                // With Direction at 1, Position.X 100 and width 40, Xpos is 120, so tileX is
                // floor(120 / 40) - 1 = 2 and the checks look at tile 3.
                float Xpos = Position.X + localBounds.Width / 2 * (int)Direction;
                int tileX = (int)Math.Floor(Xpos / tileWidth) - (int)Direction;
                // Position.Y is the feet, so tileY is the row under the feet and tileY - 1 is the
                // row the body is in.
                int tileY = (int)Math.Floor(Position.Y / tileHeight);

                // No movement while waiting. The turn happens only when the wait runs out, so
                // MaxWaitTime must be above zero or the enemy stays at the obstacle without
                // turning.
                if (WaitTime > 0f) //Wait duration of the Enemy if it reaches bumper
                {
                    //max = Gets the larger one
                    WaitTime = Math.Max(0.0f, WaitTime - (float)gameTime.ElapsedGameTime.TotalSeconds);

                    if (WaitTime <= 0f)
                    {
                        //Then Turn Around
                        Direction = (FaceDirection)(-(int)Direction);
                    }
                }
                else
                {
                    // If near an obstacle, enter waiting mode and turn around
                    if (Global.GetCollision(tileX + (int)Direction, tileY - 1, levelWidth, levelHeight, levelTiles) == Global.TileCollision.Impassable || //Head hits tile
                        (Global.GetCollision(tileX + (int)Direction, tileY, levelWidth, levelHeight, levelTiles)) == Global.TileCollision.Passable) //or there is no Tile no the left or right
                    {
                        // Reached for a wall in the body row ahead or an empty tile under the feet
                        // ahead. Platform tiles count as ground.
                        WaitTime = MaxWaitTime; //wait
                        return;
                    }
                    else //If Tile outside
                    {
                        // Move in the current direction.
                        Vector2 velocity = new Vector2((int)Direction * MoveSpeed * elapsed, 0.0f);
                        Position += velocity;
                    }
                }
            }
        }

        /// <summary>
        /// Only restarts the tint timer. Life is not changed here.
        /// </summary>
        public void IsShot()
        {
            hurtAnimationTimer = hurtAnimationTime;
        }

        /*
        Draw the entity
        */
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (IsAlive)
            {
                // Passing the same strip again does not restart it.
                sprite.PlayAnimation(RunAnimation);

                // Draw facing the way the enemy is moving. Enemy animation frames
                // are designed to face to the left.
                SpriteEffects flip = (int)Direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;

                // Frames face left, so a positive direction is drawn flipped.
                if (hurtAnimationTimer == 0f)
                {
                    sprite.Draw(gameTime, spriteBatch, Position, flip, 0f, Global.normalColor, Global.Scale);
                }
                else
                {
                    sprite.Draw(gameTime, spriteBatch, Position, flip, 0f, Global.hurtColor, Global.Scale);
                }
            }
        }
    }
}
