using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ParticleSystem
{
    public class LGM_SparkleParticleSystem : ParticleSystem
    {
        public LGM_SparkleParticleSystem(int howManyEffects)
            : base(howManyEffects)
        { }


        protected override void InitializeConstants()
        {
            textureFilename = "Particles/sparkle";

            minInitialSpeed = 50;
            maxInitialSpeed = 150;

            minAcceleration = 00.0f;
            maxAcceleration = 00.0f;

            minLifetime = 0.1f;
            maxLifetime = 0.5f;

            minScale = 1.0f;
            maxScale = 1.0f;

            // Exactly ten sparkles per burst; the fixed min and max make the count constant.
            minNumParticles = 10;
            maxNumParticles = 10;

            minRotationSpeed = -5.0f;
            maxRotationSpeed = 5.0f;

            // Additive blending is very good at making things glow.
            spriteBlendMode = BlendState.Additive;
        }
        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);

            // Slow the particle so that it comes to rest at the end of its lifetime.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
    public class LGM_LArmParticleSystem : ParticleSystem
    {
        public LGM_LArmParticleSystem(int howManyEffects)
            : base(howManyEffects)
        { }


        protected override void InitializeConstants()
        {
            textureFilename = "Particles/larm";

            minInitialSpeed = 40;
            maxInitialSpeed = 300.0f;

            minAcceleration = 00.0f;
            maxAcceleration = 00.0f;

            minLifetime = 0.7f;
            maxLifetime = 1.0f;

            minScale = 0.25f;
            maxScale = 0.25f;

            // One arm piece per burst, as a single limb rather than a spray.
            minNumParticles = 1;
            maxNumParticles = 1;

            // Both bounds are -5, so every arm piece spins the same way at the same rate.
            minRotationSpeed = -5.0f;
            maxRotationSpeed = -5.0f;

            // Additive blending is very good at making things glow.
            spriteBlendMode = BlendState.Additive;
        }
        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);

            // Slow the particle so that it comes to rest at the end of its lifetime.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
    public class LGM_BodyParticleSystem : ParticleSystem
    {
        public LGM_BodyParticleSystem(int howManyEffects)
            : base(howManyEffects)
        { }


        protected override void InitializeConstants()
        {
            textureFilename = "Particles/body";

            minInitialSpeed = 40;
            maxInitialSpeed = 200.0f;

            minAcceleration = 00.0f;
            maxAcceleration = 00.0f;

            minLifetime = 0.7f;
            maxLifetime = 1.0f;

            minScale = 0.25f;
            maxScale = 0.25f;

            // One body per burst.
            minNumParticles = 1;
            maxNumParticles = 1;

            minRotationSpeed = 5.0f;
            maxRotationSpeed = 5.0f;

            spriteBlendMode = BlendState.Opaque;
        }
        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);

            // Slow the particle so that it comes to rest at the end of its lifetime.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}
