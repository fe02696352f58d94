/*
 * Models a door that can be hidden, closed, opening for one second, or open, and its state decides
 * which rectangle blocks movement and which allows entry. Update advances the opening only after
 * other code sets IsOpening. Once Time reaches one second, Update clears IsOpening and sets Open.
 * Draw picks the open or closed animation from the same flags. Both rectangles are placed from
 * Position, the sprite's animation origin and localBounds, so sprite must be assigned before
 * either property is read.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace CaveBottom
{
    public class Door
    {
        public int Id;
        public int PosX;
        public int PosY;
        public int PlayerPosX;
        public int PlayerPosY;
        public string Level;
        public Global.DoorDirection Direction;
        public TileTexture OpenAnimation;
        public TileTexture ClosedAnimation;

        public bool NotVisible;
        public string NotVisibleTextureString;

        [ContentSerializerIgnore]
        public Texture2D NotVisibleTexture;

        [ContentSerializerIgnore]
        public Vector2 Position;

        [ContentSerializerIgnore]
        public Vector2 PlayerPosition;

        [ContentSerializerIgnore]
        public bool Open;

        /// <summary>
        /// Update counts Time only while this is true, and clears it when the door becomes open.
        /// </summary>
        [ContentSerializerIgnore]
        public bool IsOpening;

        [ContentSerializerIgnore]
        public Rectangle localBounds = new Rectangle();

        /// <summary>
        /// Width of the thin strip that BoundingRectangle returns once the door is open.
        /// </summary>
        [ContentSerializerIgnore]
        public int doorWidth = 80;

        [ContentSerializerIgnore]
        public int doorHeight = 40;

        /// <summary>
        /// Seconds spent opening; Update resets it to zero when the door becomes open.
        /// </summary>
        [ContentSerializerIgnore]
        public float Time;

        [ContentSerializerIgnore]
        public AnimationPlayer sprite;

        /// <summary>
        /// Gets a rectangle which bounds this door in world space.
        /// </summary>
        [ContentSerializerIgnore]
        public Rectangle BoundingRectangle
        {
            // Hidden and closed doors block with their full localBounds size, but an open door
            // keeps only a strip doorWidth wide and 10 high at the same top-left corner. For
            // example, Position (200, 300), origin (40, 40) and localBounds (0, 0, 80, 40) give
            // (160, 260, 80, 40) when closed and (160, 260, 80, 10) when open.
            get
            {
                int left = (int)Math.Round(Position.X - sprite.OriginAnimation.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.OriginAnimation.Y) + localBounds.Y;

                // Not Visible
                if (NotVisible)
                {
                    return new Rectangle(left, top, localBounds.Width, localBounds.Height);
                }

                // Not Open
                if (!Open)
                {
                    return new Rectangle(left, top, localBounds.Width, localBounds.Height);
                }

                // Open
                return new Rectangle(left, top, doorWidth, 10);
            }
        }

        [ContentSerializerIgnore]
        public Rectangle EnterRectangle
        {
            // Uses the same corner math as BoundingRectangle, but a visible closed door returns an
            // empty 0 by 0 rectangle, so nothing meets it until Open is set.
            get
            {
                int left = (int)Math.Round(Position.X - sprite.OriginAnimation.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.OriginAnimation.Y) + localBounds.Y;

                // Not Visible
                if (NotVisible)
                {
                    return new Rectangle(left, top, localBounds.Width, localBounds.Height);
                }

                // Open
                if (Open)
                {
                    return new Rectangle(left, top, localBounds.Width, localBounds.Height);
                }

                return new Rectangle(left, top, 0, 0);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (!NotVisible)
            {
                // Opened (opening)
                if (!Open)
                {
                    if (IsOpening)
                    {
                        Time += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                    // This check sits outside the IsOpening branch, so a Time already at or above
                    // one second also opens the door.
                    if (Time >= 1)
                    {
                        IsOpening = false;
                        Open = true;
                        Time = 0;
                    }
                }
            }
        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {            
            if (NotVisible)
            {
                return;
            }
            // The open animation shows for the whole opening second, before Open itself becomes
            // true.
            if (IsOpening || Open)
            {
                sprite.PlayAnimation(OpenAnimation);
            }
            else
            {
                sprite.PlayAnimation(ClosedAnimation);
            }

            sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, 0f, Color.White, 1);
        }

    }
}
