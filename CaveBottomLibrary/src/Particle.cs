/*
 * Moves and draws one small particle whose look is picked at construction. The
 * Enemy_Crawler_Fragment choice gets an animated strip, and every other choice gets a plain
 * texture. Each Update moves Position by Speed times Direction, scaled by elapsed seconds. Draw
 * renders a 2×2 white square for Normal, plays the fragment animation for crawler fragments, and
 * draws nothing for other choices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    public class Particle
    {
        private Vector2 size;
        private Texture2D particleTexture;
        private TileTexture particleAnimation;
        private AnimationPlayer sprite;
        private Global.ParticleChoice particleChoice;

        public Vector2 Position { get; set; }
        public Vector2 Direction { get; set; }
        public Vector2 Speed { get; set; }


        public Particle(ContentManager contentManager, Global.ParticleChoice particleChoice)
        {
            this.particleChoice = particleChoice;

            Speed = new Vector2(300.0f, 300.0f);
            // With a zero Direction the particle stays put until a caller sets one.
            Direction = new Vector2(0.0f, 0.0f);
            size = new Vector2(2.0f, 2.0f);

            if (particleChoice == Global.ParticleChoice.Normal)
            {
                particleTexture = contentManager.Load<Texture2D>("Sprites/p1");
            }
            else if (particleChoice == Global.ParticleChoice.Enemy_Crawler_Fragment)
            {
                // The fragment strip is 56 pixels wide, cut into 14-pixel-wide frames that change
                // every 0.05 s and loop.
                particleTexture = contentManager.Load<Texture2D>("Sprites/particle1");

                particleAnimation = new TileTexture();
                particleAnimation.Texture = particleTexture;
                particleAnimation.FrameTime = 0.05f;
                particleAnimation.IsLooping = true;
                particleAnimation.FrameWidth = 14;
                particleAnimation.Height = 14;
                particleAnimation.Width = 56;
            }
            else
            {
                particleTexture = contentManager.Load<Texture2D>("Sprites/p1");
            }
        }

        public void Update(float elapsed)
        {
            // Vector multiplication works per component. Speed (300,300) and Direction (1,-0.5)
            // over 0.016 s move the particle by (4.8, -2.4).
            Position += Speed * Direction * elapsed;
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (particleChoice == Global.ParticleChoice.Normal)
            {
                // Position is truncated to whole pixels, and the square is drawn from its top-left
                // corner at the fixed 2×2 size.
                spriteBatch.Draw(particleTexture, new Rectangle((int)Position.X, (int)Position.Y,
                    (int)size.X, (int)size.Y), Color.White);
            }
            else if (particleChoice == Global.ParticleChoice.Enemy_Crawler_Fragment)
            {
                sprite.PlayAnimation(particleAnimation);
                sprite.Draw(gameTime, spriteBatch, Position, SpriteEffects.None, 0.0f, Global.normalColor, 1);
            }
        }
    }
}
