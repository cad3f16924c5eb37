/*
 * Builds an alien explosion from thirteen particle systems: ten sparkle systems, then a body, a
 * left-arm and a head system, each constructed with 1. LoadContent initializes each system and
 * loads its content. After that, addParticle fires a burst from every system at a shifted point,
 * and update and draw pass the frame on to each system in list order. complete lets the caller
 * tell when the explosion is over.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ParticleSystem;

namespace LGM_Game
{
    public class AlienExplode
    {
        List<ParticleSystem.ParticleSystem> particles;
        /// <summary>
        /// Stays false until addParticle runs, so complete returns false before any burst even if
        /// the particle counts already match.
        /// </summary>
        bool hasRun;
        public AlienExplode()
        {
            particles = new List<ParticleSystem.ParticleSystem>();
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_SparkleParticleSystem(1));
            particles.Add(new LGM_BodyParticleSystem(1));
            particles.Add(new LGM_LArmParticleSystem(1));
            // Must stay last in the list, because complete checks only the final entry.
            particles.Add(new LGM_HeadParticleSystem(1));
        }

        public void LoadContent(ContentManager content)
        {
            foreach (ParticleSystem.ParticleSystem particle in particles)
            {
                particle.Initialize();
                particle.LoadContent(content);
            }
        }

        public void update(GameTime gameTime)
        {
            foreach (ParticleSystem.ParticleSystem particle in particles)
            {
                particle.Update(gameTime);
            }
        }

        public void addParticle(Vector2 location)
        {

            //Our drawings don't have the actor at the top left corner, so we must move the emitter away
            location.X += 20;
            // Example: an actor at (100, 200) emits from (120, 230).
            location.Y += 30;
            foreach (ParticleSystem.ParticleSystem particle in particles)
            {
                particle.AddParticles(location);
            }
            hasRun = true;

        }
        public void draw(SpriteBatch spriteBatch)
        {
            foreach (ParticleSystem.ParticleSystem particle in particles)
            {
                particle.Draw(spriteBatch);
            }
        }
        public bool complete()
        {
            // Only the last system is checked, so completion depends on its FreeParticleCount
            // reaching exactly 1.
            if (hasRun && particles[particles.Count - 1].FreeParticleCount == 1)
            {
                return true;
            }
            return false;
        }
    }
}
