/*
 * A collection of Particle objects played as a short burst. CreateParticles fills it with randomly
 * aimed, randomly slowed particles. StartExplosion moves every particle already in the collection
 * to one point and arms a countdown of startValue. Update and Draw pass through to the particles
 * only while that countdown is positive, so CreateParticles must run before StartExplosion.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CaveBottom
{
    public class Particles : System.Collections.ObjectModel.Collection<Particle>
    {
        float particleTimer;
        public float startValue = 0.35f;
        public Particles()
        {
            particleTimer = 0f;
        }

        public void CreateParticles(int numberToCreate, ContentManager contentManager, Global.ParticleChoice particleChoice)
        {
            Random rand = new Random();
            for (int i = 0; i < numberToCreate; i++)
            {
                float diffx;
                float diffy;

                // Each axis gets a magnitude in [0, 1) and a random sign, so directions fall in
                // the square from -1 to 1 and are not normalized.
                double randomX = rand.NextDouble();
                double randomY = rand.NextDouble();
                double randomSpeed = rand.NextDouble();

                int decideSignX = rand.Next(2);
                int decideSignY = rand.Next(2);

                if (decideSignX == 0)
                    diffx = (float)randomX;
                else
                    diffx = (float)randomX * -1;

                if (decideSignY == 0)
                    diffy = (float)randomY;
                else
                    diffy = (float)randomY * -1;



                Particle p = new Particle(contentManager, particleChoice);

                p.Direction = new Vector2(diffx, diffy);
                // The speed set by the Particle constructor is scaled by a random factor in [0,
                // 1).
                p.Speed *= (float)randomSpeed;

                Add(p);
            }
        }

        public void Update(float elapsed)
        {
            if (particleTimer > 0f)
            {
                foreach (Particle p in Items)
                {
                    p.Update(elapsed);
                }
                // Example with startValue 0.35 and elapsed 0.1: updates run at 0.35, 0.25, 0.15
                // and 0.05. The timer then falls to about -0.05 and the burst stops, after four
                // updates in all.
                particleTimer -= elapsed;
            }
        }

        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (particleTimer > 0f)
            {
                foreach (Particle p in Items)
                {
                    p.Draw(spriteBatch, gameTime);
                }
            }

        }

        public void StartExplosion(Vector2 currentLocation)
        {
            particleTimer = startValue;
            foreach (Particle p in Items)
            {
                p.Position = currentLocation;
            }
        }

    }
}
