/*
 * Enemy_Worm holds a worm enemy. Fields without ContentSerializerIgnore are read from content; the
 * ignored ones are runtime state. Update moves the worm right only while Position.X is below -80,
 * and moves DoorToNextLevel by the same amount. IsShot restarts the hurt timer, and Draw renders a
 * fixed sprite region at double scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace CaveBottom
{
    public class Enemy_Worm
    {
        public int Id;
        public int PosX;
        public int PosY;
        public FaceDirection Direction;
        public float MoveSpeed;
        public string TextureString;

        public Door DoorToNextLevel;

        [ContentSerializerIgnore]
        public int tileWidth = 40;
        [ContentSerializerIgnore]
        public int tileHeight = 40;
        [ContentSerializerIgnore]
        public float hurtAnimationTime = 200f;

        [ContentSerializerIgnore]
        public Texture2D Texture;
        [ContentSerializerIgnore]
        public int Life;
        [ContentSerializerIgnore]
        public bool IsAlive;
        [ContentSerializerIgnore]
        public Vector2 Position;
        [ContentSerializerIgnore]
        public float WaitTime;
        [ContentSerializerIgnore]
        public List<Tile> levelTiles;
        [ContentSerializerIgnore]
        public int levelWidth;
        [ContentSerializerIgnore]
        public int levelHeight;
        [ContentSerializerIgnore]
        public Rectangle localBounds = new Rectangle();
        [ContentSerializerIgnore]
        public float hurtAnimationTimer;

        /// <summary>
        /// Gets a rectangle which bounds this worm in world space.
        /// </summary>
        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle
        {
            get
            {
                // The texture is scaled by 2, and Position is the bottom-centre of the box. For
                // example, a 100x50 texture at (300,400) gives Rectangle(200,300,200,100). Texture
                // must be loaded before this is read.
                return new Rectangle((int)Position.X - (Texture.Width * 2) / 2, (int)Position.Y - (Texture.Height * 2), Texture.Width * 2, Texture.Height * 2);            
            }
        }

        /// <summary>
        /// The update algorithm of enemy "Worm".
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            // enemy moving off cam
            if (Position.X < -80)
            {
                // Scaling by elapsed seconds ties speed to time, not frame rate. MoveSpeed 120 at
                // 1/60 s moves 2 units per frame.
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                Vector2 moveToPosition = new Vector2(MoveSpeed * elapsed, 0);
                Position += moveToPosition;
                // moving door aswell.
                DoorToNextLevel.Position.X += moveToPosition.X;
            }
        }

        /// <summary>
        /// Trigger a hurt animation.
        /// </summary>
        public void IsShot()
        {
            // Each hit resets the timer to the full hurtAnimationTime, so repeated hits restart it
            // rather than add to it.
            hurtAnimationTimer = hurtAnimationTime;
        }

        /// <summary>
        /// The draw algorithm of enemy "Worm".
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // With origin (0,0) and scale 2, the 900x360 source region is drawn 1800x720 with its
            // top-left at Position.
            spriteBatch.Draw(Texture, Position, new Rectangle(0, 0, 900, 360), Color.White, 0, new Vector2(0, 0), 2, SpriteEffects.None, 0);
        }
    }
}
