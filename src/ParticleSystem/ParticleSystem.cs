using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ParticleSystem
{
    /// <summary>
    /// A pool of particles sharing one texture. Derived systems set the constants that decide how
    /// many particles a burst makes and how they move; the pool holds howManyEffects bursts.
    /// </summary>
    public abstract class ParticleSystem
    {
        static Random random = new Random();

        int howManyEffects;
        Particle[] particles;
        Queue<Particle> freeParticles;

        Texture2D texture;
        Vector2 origin;

        protected string textureFilename;
        protected int minNumParticles;
        protected int maxNumParticles;
        protected float minInitialSpeed;
        protected float maxInitialSpeed;
        protected float minAcceleration;
        protected float maxAcceleration;
        protected float minRotationSpeed;
        protected float maxRotationSpeed;
        protected float minLifetime;
        protected float maxLifetime;
        protected float minScale;
        protected float maxScale;
        /// <summary>The blending the system was made for; Draw uses the caller's begun batch.</summary>
        protected BlendState spriteBlendMode;

        /// <summary>Particles not in flight, ready for the next burst.</summary>
        public int FreeParticleCount
        {
            get { return freeParticles.Count; }
        }

        protected ParticleSystem(int howManyEffects)
        {
            this.howManyEffects = howManyEffects;
        }

        public void Initialize()
        {
            InitializeConstants();

            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>(particles.Length);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }
        }

        protected abstract void InitializeConstants();

        public void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(textureFilename);
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        /// <summary>A burst of particles at where, as many as the pool still has free.</summary>
        public void AddParticles(Vector2 where)
        {
            int numParticles = random.Next(minNumParticles, maxNumParticles + 1);

            for (int i = 0; i < numParticles && freeParticles.Count > 0; i++)
            {
                InitializeParticle(freeParticles.Dequeue(), where);
            }
        }

        /// <summary>Sends the particle off in a random direction at a random speed.</summary>
        protected virtual void InitializeParticle(Particle p, Vector2 where)
        {
            float angle = RandomBetween(0, MathHelper.TwoPi);
            Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

            p.Initialize(where,
                direction * RandomBetween(minInitialSpeed, maxInitialSpeed),
                direction * RandomBetween(minAcceleration, maxAcceleration),
                RandomBetween(minLifetime, maxLifetime),
                RandomBetween(minScale, maxScale),
                RandomBetween(minRotationSpeed, maxRotationSpeed));
        }

        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            foreach (Particle p in particles)
            {
                if (p.Active)
                {
                    p.Update(dt);
                    if (!p.Active)
                        freeParticles.Enqueue(p);
                }
            }
        }

        /// <summary>
        /// Draws the particles in flight into the caller's begun SpriteBatch, fading them in and
        /// out over their lifetime.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Particle p in particles)
            {
                if (!p.Active)
                    continue;

                float normalizedLifetime = p.TimeSinceStart / p.Lifetime;
                float alpha = 4 * normalizedLifetime * (1 - normalizedLifetime);
                float scale = p.Scale * (.75f + .25f * normalizedLifetime);

                spriteBatch.Draw(texture, p.Position, null, Color.White * alpha, p.Rotation, origin,
                                 scale, SpriteEffects.None, 0.0f);
            }
        }

        static float RandomBetween(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
