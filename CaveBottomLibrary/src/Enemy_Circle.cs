/*
Code for circleing around the Player
Each entity has a pixel-wize position rather than a tile position

Methods:
 +Update(): Updates entities
 +Draw(): Adds the entity to the screen renderer
*/

using System;
using System.Collections.Generic; //Lists
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; // You must add reference to Microsoft.Xna.Framework.Graphic
using Microsoft.Xna.Framework.Content; //ContentSerializerIgnoreAttribute

namespace CaveBottom
{
    /// <summary>
    /// Enemy that moves on a closed loop around the point where it starts.
    /// </summary>
    public class Enemy_Circle
    {
        /*
        PUBLIC / Saveable
        */
        public int Id;
        public int StartPosX;
        public int StartPosY;
        public float MoveSpeed;
        public float MoveDistance; //Circlecircumference
        public TileTexture RunAnimation;

        /*
        NOT PUBLIC / NOT Saveable
        */
        [ContentSerializerIgnore]
        public int PosX; //No Start Position
        [ContentSerializerIgnore]
        public int PosY;
        [ContentSerializerIgnore]
        public Rectangle localBounds = new Rectangle();
        [ContentSerializerIgnore]
        public int tileWidth = 15;
        [ContentSerializerIgnore]
        public int tileHeight = 15;
        [ContentSerializerIgnore]
        public float hurtAnimationTime = 200f;
        [ContentSerializerIgnore] //No need to safe dynamic
        public int Life;
        [ContentSerializerIgnore]
        public bool IsAlive; //dynamic parameter
        [ContentSerializerIgnore]
        public Vector2 Position; //center of the Enemy_Circle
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
        public float rotation;

        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle //hitbox of responds to the movment
        {
            get
            {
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
            // MoveSpeed is radians per Update, not scaled by elapsed time. WrapAngle keeps the
            // angle within -pi to pi.
            rotation = MathHelper.WrapAngle(rotation + MoveSpeed); // Rotate

            // Each Update takes a step of length MoveDistance, so the path is a polygon close to a
            // circle of radius MoveDistance / MoveSpeed. For example, 2 and 0.05 give about 40
            // pixels and a lap of about 126 updates. Screen y grows downward, so a positive
            // MoveSpeed turns clockwise.
            Position.Y += MoveDistance * (float)Math.Sin(rotation);
            Position.X += MoveDistance * (float)Math.Cos(rotation);
        }

        /*
        Draw the entity
        */
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.PlayAnimation(RunAnimation);

            //Start direction is set->Facing the left
            SpriteEffects flip = SpriteEffects.None;

            // The strip is never flipped, so it always faces left.
            sprite.Draw(gameTime, spriteBatch, Position, flip, 0f, Global.normalColor, Global.Scale);
        }
    }
}
