/*
Add weather animations
C# Library files containing 
Microsoft.Xna.Framework;
Microsoft.Xna.Framework.Content; ContentSerializerIgnoreAttribute
Microsoft.Xna.Framework.Graphics;
*/

using System;
using System.Collections.Generic; //Lists
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content; //ContentSerializerIgnoreAttribute

namespace CaveBottom
{
    /// <summary>
    /// Draws the weather strip as a row of enlarged copies across the top of the screen.
    /// </summary>
    public class Weather
    {
        /*
        Variables
        */
        public TileTexture WeatherAnimation;
        [ContentSerializerIgnore]
        public AnimationPlayer AniPlayer;

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, float cameraPositionX, float cameraPositionY)
        {
            //Run animation
            AniPlayer.PlayAnimation(WeatherAnimation);

            //Create a new matrix inside the visible. (e.g. for TileWidth = 40 you need 41 additional "TileWidth = 10 Frames")
            int scaleFactor = AniPlayer.TileTexture.FrameWidth * 10;

            //modulo
            float modulo = cameraPositionX * 0.0f; //Inverse!

            //the dividend must be equal to or smaller the divisor for calculations (Negative numbers)
            int divisor = (int)Math.Floor(modulo / scaleFactor); //Math.floor moved it to the left always

            //modulo
            modulo = (modulo / scaleFactor - divisor) * -scaleFactor;

            // Each frame is drawn at scale 10, so each copy covers FrameWidth * 10 pixels. With
            // FrameWidth 40 and Width 160, five copies are drawn 400 pixels apart. The extra copy
            // fills the gap left by the scroll offset.
            int posX = 0;
            for (int i = 0; i < AniPlayer.TileTexture.FrameCount + 1; i++)
            {
                AniPlayer.Draw(gameTime, spriteBatch, new Vector2(modulo + posX, 0.0f), SpriteEffects.None, 0, Color.White, 10);
                posX += scaleFactor;
            }
        }
    }
}
