using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace CaveBottom
{
	/// <summary>
	/// Defines one layer of the background.<br/>
	/// It will scroll depending on the camera position and the scroll rate.<br/>
	/// If the camera moves, it'll draw all background textures forming an infinite
	/// repeating background layer --> Seamless Scrolling.<br/>
	/// It can scroll horizontal or vertical.
	/// </summary>
	public class Background
	{
		/// <summary>
		/// The asset name of the background texture.
		/// </summary>
		public string TextureString;
		/// <summary>
		/// The scroll rate - if a background moves slower, the values are below 1, at 1
		/// it scrolls with the camera, above 1 it scrolls faster than the camera.
		/// Be very careful with this, if the scroll rate gets too high, the missing
		/// textures aren't drawn quick enough and missing parts of background are drawn.
		/// </summary>
		public float ScrollRate;
		/// <summary>
		/// If true, the background will scroll horizontal, else it'll scroll vertical.
		/// </summary>
		public bool DrawHorizontal;
		/// <summary>
		/// All textures of the background. Using more than two may produce flickering textures
		/// when scrolling too fast, using less than 2 of course produces a non-repeating
		/// background.
		/// </summary>
		[ContentSerializerIgnore]
		public Texture2D[] Textures = null;

		/// <summary>
		/// Draws the background with the sprite batch at the given camera coordinates. Also takes
		/// care of drawing multiple textures.
		/// </summary>
		/// <param name="spriteBatch">The sprite batch currently used for drawing.</param>
		/// <param name="cameraPositionX">The horizontal 2D coordinates of the camera.</param>
		/// <param name="cameraPositionY">The vertical 2D coordinates of the camera.</param>
		/// <param name="horizontalDraw">Whether or not background shall be drawn horizontally(true) or vertically(false).</param>
		public void Draw(SpriteBatch spriteBatch, float cameraPositionX, float cameraPositionY, bool horizontalDraw)
		{
			// All textures are positioned using the size of the first, so Textures must hold at
			// least one loaded texture, and the others should share its size.
			int textureWidth 	= Textures[0].Width;
			int textureHeight 	= Textures[0].Height;

			// calculate scrolled positions
			float textureXNumber = cameraPositionX * ScrollRate;
			float textureYNumber = cameraPositionY * ScrollRate;

			// calculate our texture coordinates
			int textureNumber0 	  = (int)Math.Floor(textureXNumber / textureWidth);
			// The following tile covers the gap left when the first tile is shifted partly off
			// screen.
			int textureNumber1 	  = textureNumber0 + 1;

			// This turns the scrolled distance into the first tile's left edge, always between
			// -textureWidth and 0. For example, width 800, camera X 1000 and rate 0.5 give 500;
			// floor(500 / 800) is 0, so the tile is drawn at -500 and the next one at 300.
			textureXNumber 	= ((textureXNumber / (float)textureWidth) - textureNumber0) * (-textureWidth);

			int textureYNumber0 = (int)Math.Floor(textureYNumber / textureHeight);
			int textureYNumber1 = textureYNumber0 + 1;

			// This is the same wrap as the horizontal case, applied along Y, so the top edge lies
			// between -textureHeight and 0.
			textureYNumber 	= ((textureYNumber / (float)textureHeight) - textureYNumber0) * -textureHeight;

			// draw horizontal backgrounds, note that there are subtle changes for vertical backgrounds
			// we draw two textures at once due to possible cut off artifacts
			if (horizontalDraw)
			{
				// The modulo cycles through the textures, so tile n uses texture n % Length and
				// the layer repeats endlessly. The orientation comes from the horizontalDraw
				// argument, not the DrawHorizontal field.
				spriteBatch.Draw(Textures[textureNumber0 % Textures.Length], new Vector2(textureXNumber, 0), null, Color.White, 0f, new Vector2(0, 0), 1, SpriteEffects.None, 0);

				spriteBatch.Draw(Textures[textureNumber1 % Textures.Length], new Vector2(textureXNumber + textureWidth, 0), null, Color.White, 0f, new Vector2(0, 0), 1, SpriteEffects.None, 0);
			}
			else
			{
				spriteBatch.Draw(Textures[textureYNumber0 % Textures.Length], new Vector2(0, textureYNumber), null, Color.White, 0f, new Vector2(0, 0), 1, SpriteEffects.None, 0);

				spriteBatch.Draw(Textures[textureYNumber1 % Textures.Length], new Vector2(0, textureYNumber + textureHeight), null, Color.White, 0f, new Vector2(0, 0), 1, SpriteEffects.None, 0);
			}
		}
	}
}
