/*
Code for patrolling around levels, that might be new installed after starting the game.
Each entity has a pixel-wize position rather than a tile position

Methods:
 +Update(): Updates entities
 +Draw(): Adds the entity to the screen renderer

Members:
 -(Public) PosX, PosY:The x- and y-coordinates of entity (Pixel Pos)
 -AnimationPlayer sprite: The animation
 -Tile Animation: The tile texture the animation uses
 -(Public) Direction: Direction of Enemy Movement
 -float waitTimer and maxWaitTime: A timer that makes the Item_MovingBlock wait a certain amount of time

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
    /// Block that slides sideways, stops at walls, waits, then reverses. Only Impassable tiles stop
    /// it, so unlike Enemy_Crawler it keeps going over gaps.
    /// </summary>
    public class Item_MovingBlock
    {
        /*
        PUBLIC / Saveable
        */
        public int Id;
        public int PosX;
        public int PosY;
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
        public Vector2 Position; //center of the Item_MovingBlock
        [ContentSerializerIgnore]
        public Vector2 velocity;
        [ContentSerializerIgnore]
        public float WaitTime; //dynamic parameter
        [ContentSerializerIgnore]
        public float elapsed;
        [ContentSerializerIgnore]
        public AnimationPlayer sprite;
        [ContentSerializerIgnore]
        public List<Tile> levelTiles;
        [ContentSerializerIgnore]
        public int levelWidth;
        [ContentSerializerIgnore]
        public int levelHeight;

        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle //hitbox of responds to the movment
        {
            get
            {
                // Position is the bottom centre. For example, FrameWidth 40, Height 40 and
                // Position (100, 200) give a rectangle at (80, 160).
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
            elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds; //Add previously elapsed time

            // Leading edge: with Direction at 1, Position.X 100 and width 40, Xpos is 120, tileX
            // becomes 2, and the tile checked is 3.
            float Xpos = Position.X + (localBounds.Width / 2) * (int)Direction;
            int tileX = (int)Math.Floor(Xpos / tileWidth) - (int)Direction;
            int tileY = (int)Math.Floor(Position.Y / tileHeight);

            // Frozen while waiting and reversed when the wait ends. MaxWaitTime must be above zero
            // or the block never turns.
            if (WaitTime > 0f) //Wait duration of the enemy if it reaches bumper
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
                //If near an obstacle, enter waiting mode and turn around
                if (Global.GetCollision(tileX + (int)Direction, tileY - 1, levelWidth, levelHeight, levelTiles) == Global.TileCollision.Impassable || //Head hits tile
            Global.GetCollision(tileX + (int)Direction, tileY, levelWidth, levelHeight, levelTiles) == Global.TileCollision.Impassable) //or there is a Tile on the left or right
                {
                    // Reached when the row above or the row at tileY ahead holds a wall.
                    WaitTime = MaxWaitTime; //wait
                    return;
                }
                else //If Tile outside
                {
                    // Move in the current direction.
                    velocity = new Vector2((int)Direction * MoveSpeed * elapsed, 0.0f);
                    // The position is rounded after every step. MoveSpeed * elapsed must exceed
                    // half a pixel per update, or the step is rounded away. For example, 20 px/s
                    // at 60 updates per second gives 0.33, and the block never moves.
                    Position += velocity;

                    // Round by into values ... because values may not match top left pixel = enemy would collide with green lines: Left, Top
                    Position = new Vector2((float)Math.Round(Position.X), (float)Math.Round(Position.Y));
                }
            }
        }

        /*
        Draw the entity
        */
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.PlayAnimation(RunAnimation);

            // The strip is never flipped, so both directions look the same.
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, 0f,Global.normalColor,Global.Scale);
        }
    }
}
