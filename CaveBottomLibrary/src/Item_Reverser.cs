/*
 * Places a static reverser item in the level whose only per-frame work is drawing its idle
 * animation at Position. Id, grid position, animation and the NormalPhysics setting come from
 * content. The ContentSerializerIgnore fields are filled in at runtime. Its bounding box uses the
 * same bottom-centre layout as the sprite, so other code can test overlap against it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace CaveBottom
{
    public class Item_Reverser
    {
        [ContentSerializerIgnore]
        public Rectangle localBounds = new Rectangle();
        [ContentSerializerIgnore]
        public int tileWidth = 40;
        [ContentSerializerIgnore]
        public int tileHeight = 40;

        public int Id;
        public int PosX;
        public int PosY;
        public TileTexture IdleAnimation;
        /// <summary>
        /// Content-loaded setting of type Global.Reverse, held for code that reacts when the item
        /// is collected.
        /// </summary>
        public Global.Reverse NormalPhysics;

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
        public Rectangle BoundingRectangle
        {
            get
            {
                // The box is anchored bottom-centre: a 40-wide, 40-high frame at Position (100,
                // 200) gives X 80..120, Y 160..200.
                return new Rectangle((int)Position.X - IdleAnimation.FrameWidth / 2,
                                    (int)Position.Y - IdleAnimation.Height,
                                    IdleAnimation.FrameWidth,
                                    IdleAnimation.Height);
            }
        }

        /// <summary>
        /// Does nothing: the item has no motion or timers of its own.
        /// </summary>
        public void Update(GameTime gameTime)
        {
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            sprite.PlayAnimation(IdleAnimation);
            // Drawn unflipped at full scale with the shared normal colour every frame, because
            // nothing here hides the item.
            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, 0.0f, Global.normalColor, 1);
        }
    }
}
