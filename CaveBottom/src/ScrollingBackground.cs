using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace CaveBottom
{
    #region ScrollingBackground
    /// <summary>
    /// Draws one texture twice, side by side, and moves both left. Update wraps X by the texture
    /// width so the pair repeats without a gap. Load must run before Update or Draw, since both
    /// read the texture. For example, with a width of 1280, X = -1290 wraps to -10. C#'s % keeps
    /// the sign, so for a positive deltaX, X stays between -1279 and 0.
    /// </summary>
    public class ScrollingBackground
    {
        //Defines the size of the Background texture
        Vector2 texturesize;

        //Defines where to place the texture on screen
        Vector2 screenpos;

        //Defines the origin of the background texture
        Vector2 origin;

        //Store the background texture
        Texture2D mytexture;

        //Defines how wide the viewport is on screen
        int screenwidth;

        /// <summary>
        /// In our Load() we pass it a few important variables we need to set up our background
        /// device is used to get the viewport, texture is the image to scroll.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="backgroundTexture"></param>
        public void Load(GraphicsDevice device, Texture2D backgroundTexture)
        {
            // The origin sits at the texture's vertical centre, and screenpos.Y is half the
            // viewport height. Together they centre the image vertically. texturesize has only X
            // set, so adding it moves the second copy exactly one texture width to the right.
            mytexture = backgroundTexture;

            int screenheight;
            screenheight = device.Viewport.Height;

            // Used by Draw to skip the first copy once it starts at or beyond the right edge.
            screenwidth = device.Viewport.Width;

            //Here we are settings the Origin of the texture used when texture is
            //applied (like rotating a point around a center point)
            origin = new Vector2(0, mytexture.Height / 2);

            //Here we are setting where on screen we want to draw the texture at
            //The texture is drawn based on the texture center so we are drawing
            //it that way so it is easier to place the background texture on
            //the screen since there are two backgrounds to deal with.
            screenpos = new Vector2(0, screenheight / 2);

            //We set how big we want the texture to be based on the texture
            //that is loaded.
            texturesize = new Vector2(mytexture.Width, 0);
        }

        /// <summary>
        /// We pass the update function a float X which will move the background accordingly
        /// </summary>
        /// <param name="deltaX"></param>
        public void Update(float deltaX)
        {
            //We update the position of the screen by a float.  
            //this moves the position of the screen back and fourth from
            //left to right.
            screenpos.X -= deltaX;

            //Here we reset the screen position.
            //By modding it with the textures width, 
            //it will reset at exactly the end of the texture,
            //which looks seemless.
            screenpos.X = screenpos.X % mytexture.Width;
        }

        /// <summary>
        /// Draw our image onscreen we pass the function spritebatch which is our 
        /// global SpriteBatch variable we can draw with.
        /// </summary>
        /// <param name="batch"></param>
        public void Draw(SpriteBatch batch)
        {
            //Draw the texture, if it is still onscreen.
            //This line only draws some of the texture because
            //part of the image is off screen to the left
            if (screenpos.X < screenwidth)
            {
                // Draws the first copy only when its left edge is left of the screen's right edge.
                // The second copy, one texture width further right, is always drawn.
                batch.Draw(mytexture, screenpos, null, Color.White, 0, origin, 1, SpriteEffects.None, 0f);

            }

            //Draw the texture a second time, behind the first,
            //to create the scrolling illusion.
            //This line draws the remaining part of the image
            //that is off screen to the left
            batch.Draw(mytexture, screenpos + texturesize, null, Color.White, 0, origin, 1, SpriteEffects.None, 0f);
        }
    }

    #endregion
}
