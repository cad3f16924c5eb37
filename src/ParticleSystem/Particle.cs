/*
 * Holds one pooled particle's motion: Initialize resets every field for reuse, Update steps it
 * each frame, and Active ends it when its time runs out.
 */
using Microsoft.Xna.Framework;

namespace ParticleSystem
{
    /// <summary>
    /// One particle in flight: it moves, spins and is active until its lifetime is over.
    /// </summary>
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;
        public float Lifetime;
        public float TimeSinceStart;
        public float Scale;
        public float Rotation;
        public float RotationSpeed;

        public bool Active
        {
            // A zero lifetime makes the particle inactive from the start.
            get { return TimeSinceStart < Lifetime; }
        }

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration,
                               float lifetime, float scale, float rotationSpeed)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;
            TimeSinceStart = 0.0f;
            Rotation = 0.0f;
        }

        public void Update(float dt)
        {
            // Velocity changes before position, so the new velocity moves it: from rest,
            // acceleration 10 with dt 0.1 gives velocity 1 and a 0.1 step.
            Velocity += Acceleration * dt;
            Position += Velocity * dt;
            Rotation += RotationSpeed * dt;
            TimeSinceStart += dt;
        }
    }
}
