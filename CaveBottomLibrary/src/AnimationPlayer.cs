/*
Handles the animations

C# Library files containing 
Microsoft.Xna.Framework;
Microsoft.Xna.Framework.Content; //ContentSerializerIgnoreAttribute
Microsoft.Xna.Framework.Graphics;
*/

using System;
using System.Collections.Generic; //Lists
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content; //ContentSerializerIgnoreAttribute

namespace CaveBottom
{
    //A filmstrip animation updated at a fixed framerate
    public struct AnimationPlayer //structs are value types (ints, chars...)
    {
        #region Fields
        // Current animation and animation playback time.
        public TileTexture TileTexture;
        public int FrameIndex;
        public float Time;
        public Vector2 OriginAnimation;

        public bool tile; //for TileTexture
            //Origin of the Texture
            public Vector2 OriginTileTexture
            {
                // Tiles use their top-left corner as origin. Everything else uses the bottom
                // centre, so the position passed to Draw is the feet point.
                get
                {
                    if (tile)
                        return new Vector2(0f, 0f); //Origin (0,0) for tile
                    else
                        return new Vector2(TileTexture.FrameWidth / 2f, TileTexture.Height);
                }
            }
        #endregion

        //Plays a Movement Animation, takes care when a new animation is played
        public void PlayAnimation(TileTexture tileTexture)
        {
            // If this animation is already running, do not restart it. Else, if the user
            // switches rapidly between two segments, the animation will be lost.
            if (this.TileTexture == tileTexture)
                return;

            // Compared by reference, so only a different TileTexture object restarts at frame 0.
            this.TileTexture = tileTexture; //Play the animation by assigning it to the CurrAnimation member.

            FrameIndex = 0;
            Time = 0.0f;
        }

        #region Drawing
        /// <summary>
        /// Draws the Animation
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Vector2 position, SpriteEffects spriteEffects, float rotation, Color color, int textureScale)
        {
            // Draw needs PlayAnimation to have been called first.
            if (this.TileTexture == null)
                throw new NotSupportedException("No animation is currently playing."); //If there is no Tile 

            // Process passing time.
            Time += (float)gameTime.ElapsedGameTime.TotalSeconds; //Add previously elapsed time

            // The loop catches up after a long frame: with FrameTime 0.1 and 0.25 s elapsed, it
            // advances two frames and keeps 0.05. FrameTime must be above zero or the loop never
            // ends.
            while (Time > this.TileTexture.FrameTime)
            {
                Time -= this.TileTexture.FrameTime;

                // Advance the frame index; either wrap or clamp to the end.
                if (this.TileTexture.IsLooping)
                {
                    //modulo
                    FrameIndex = (FrameIndex + 1) % this.TileTexture.FrameCount;
                }
                else
                {
                    // A non-looping strip holds its last frame.
                    FrameIndex = Math.Min(FrameIndex + 1, this.TileTexture.FrameCount - 1);
                }
            }

            // Calculate the source rectangle of the current frame.
            //Calculates the Descintaion-Rectangle, that fits to the current frame
            Rectangle source = new Rectangle(FrameIndex * this.TileTexture.FrameWidth, 0, this.TileTexture.FrameWidth, this.TileTexture.Height);

            // Draw the current frame.
            spriteBatch.Draw(this.TileTexture.Texture, position, source, color, rotation, OriginTileTexture, textureScale, spriteEffects, 0.0f);
        }
        #endregion
    }
}
