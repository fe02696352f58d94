using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    /// <summary>
    /// The fade over the screen when the player goes through a door: ResetValues starts it fully
    /// covering, it clears over FadeTime seconds, and Faded is set once it has run out.
    /// </summary>
    public class Fade
    {
        private const float FadeTime = 1.0f;
        private readonly Texture2D texture;
        private float timeLeft;

        public bool Faded;

        public Fade(ContentManager content, string textureName)
        {
            texture = content.Load<Texture2D>(textureName);
        }

        public void ResetValues()
        {
            timeLeft = FadeTime;
        }

        public void Update(GameTime gameTime)
        {
            timeLeft -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (timeLeft <= 0)
            {
                timeLeft = 0;
                Faded = true;
            }
        }

        /// <summary>
        /// Stretches the texture over the rectangle, with its alpha falling as the time runs out.
        /// Meant for a non-premultiplied batch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, int x, int y, int width, int height)
        {
            spriteBatch.Draw(texture, new Rectangle(x, y, width, height), new Color(255, 255, 255, (int)(255 * timeLeft / FadeTime)));
        }
    }
}
