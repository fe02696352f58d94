/*
 * Places a stationary item at Position that draws its IdleAnimation every frame. Update does
 * nothing, so the item changes only through fields set by other code.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace CaveBottom
{
    public class Item_BeamStream
    {
        public int Id;
        public int PosX;
        public int PosY;
        public TileTexture IdleAnimation;
        public Global.BeamStreamDirection Direction;

        [ContentSerializerIgnore]
        public Vector2 Position;
        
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
        public Rectangle BoundingRectangle
        {
            get
            {
                // Bottom-centred on Position like the enemies: Position (200, 400) with FrameWidth
                // 40 and Height 40 gives (180, 360, 40, 40).
                return new Rectangle((int)Position.X - (IdleAnimation.FrameWidth / 2), (int)Position.Y - IdleAnimation.Height, IdleAnimation.FrameWidth, IdleAnimation.Height);
            }
        }

        public void Update(GameTime gameTime)
        {
            
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.PlayAnimation(IdleAnimation);            
            // Drawn with the normal color and no flip or rotation.
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, 0f, Global.normalColor, 1);
        }
    }
}
