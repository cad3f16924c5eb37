/*
 * Sets up a particle effect that emits one head-textured particle per effect, at a fixed quarter
 * scale and a steady spin, and slows it to rest over its lifetime.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ParticleSystem
{
    public class LGM_HeadParticleSystem : ParticleSystem
    {
        public LGM_HeadParticleSystem(int howManyEffects) : base(howManyEffects) { }

        protected override void InitializeConstants()
        {
            textureFilename = "Particles/head";

            minInitialSpeed = 40;
            maxInitialSpeed = 250;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 0.7f;
            maxLifetime = 1f;

            minScale = 0.25f;
            maxScale = 0.25f;

            minNumParticles = 1;
            maxNumParticles = 1;

            minRotationSpeed = -5f;
            maxRotationSpeed = -5f;

            spriteBlendMode = BlendState.Opaque;
        }

        protected override void InitializeParticle(Particle p, Vector2 where)
        { 
            base.InitializeParticle(p, where);

            // A constant acceleration of minus velocity over lifetime cancels the speed exactly at
            // the end of the lifetime: 250 over 1 second gives −250 per second.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}
