/*
 * Drives a ParticleEmitter over time and hands the result to drawing. Each Update moves the system
 * to the parent's position, advances a one-second timer, and spawns particles through the emitter
 * while emitting. It then lets the ParticleAnimator restyle the live particles, and finally ages
 * and moves them. The emission rate is drawn at random between the emitter's MinEmission and
 * MaxEmission and redrawn every second. GetDrawInfo turns the current particles into
 * sprite-and-position pairs.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.DataComponent.Data;

namespace Lanlavel.DataComponent.Components
{
    public class ParticleSystem : DrawComponent
    {

        private readonly ParticleEmitter particleEmitter;
        private readonly ParticleAnimator particleAnimator;
        private float particleEmitterTimer;
        private float timePerParticle;
        /// <summary>
        /// Elapsed emission time already paid for with particles; it advances by timePerParticle
        /// for each particle spawned.
        /// </summary>
        private float particleTimerMarker;
		public Vector2 Position { get; set; }
        public bool IsEmitting { get { return particleEmitter.Emit; } }
        public ParticleSystem(ParticleEmitter emitter, ParticleAnimator animator, Vector2 position)
        {
            particleEmitterTimer = 0;
            particleTimerMarker = 0;
            // Seconds between particles: the inverse of a rate drawn uniformly from [MinEmission,
            // MaxEmission]. With 10 and 20 and a draw of 0.5, the rate is 15 and a particle is due
            // every 0.0667 s.
            timePerParticle = 1f / ((float)RandomGenerator.Random.NextDouble() * (emitter.MaxEmission - emitter.MinEmission) + emitter.MinEmission);
            Position = position;
            particleEmitter = emitter;
            particleAnimator = animator;
        }

        public void Emit()
        {
            particleEmitter.Emit = true;
        }

        public void Stop()
        {
            particleEmitter.Emit = false;
        }

        public override void Update(GameTime gameTime, Vector2 parentPosition)
        {
            Position = parentPosition;
            UpdateTime(gameTime);
            if(particleEmitter.Emit)
                EmitParticles();
            else
            {
                // Clearing both counters while stopped means a restart begins from zero instead of
                // releasing a batch of particles for the idle time.
                particleEmitterTimer = 0f;
                particleTimerMarker = 0f;
            }
            // Animation uses each particle's age from before this frame's aging; particles that
            // pass their lifespan are dropped in UpdateParticles.
            particleAnimator.AnimateParticles(particleEmitter.Particles);
            particleEmitter.UpdateParticles((float)gameTime.ElapsedGameTime.TotalMilliseconds / 1000f);
        }

        public override System.Collections.Generic.List<DrawInfo> GetDrawInfo()
        {
            return particleEmitter.Particles.Select(p => new DrawInfo(p.Sprite, p.Position)).ToList();
        }

        private void UpdateTime(GameTime gameTime)
        {
            particleEmitterTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds / 1000f;
            // Once a second both counters restart together and a new rate is drawn, so the rate
            // changes in one-second steps.
            if (particleEmitterTimer > 1f)
            {
                particleEmitterTimer = 0f;
                particleTimerMarker = 0f;
                timePerParticle = 1f / ((float)RandomGenerator.Random.NextDouble() * (particleEmitter.MaxEmission - particleEmitter.MinEmission) + particleEmitter.MinEmission);
            }
        }

        private void EmitParticles()
        {

            if (particleEmitter.OneShot)
            {
                var numberOfParticles = (float)RandomGenerator.Random.NextDouble() * (particleEmitter.MaxEmission - particleEmitter.MinEmission) + particleEmitter.MinEmission;
                // The float count is effectively rounded up by the loop test: a draw of 12.3 gives
                // 13 particles.
                for (int i = 0; i < numberOfParticles; i++)
                {
                    particleEmitter.CreateParticle(Position);
                }
                // Clearing Emit makes the burst fire once, until Emit is called again.
                particleEmitter.Emit = false;
            }
            else
            {
                // Catches up on every particle that is due. With timer 0.25, marker 0 and spacing
                // 0.1, it spawns three particles and leaves the marker at 0.3.
                while (particleEmitterTimer > particleTimerMarker)
                {
                    particleTimerMarker += timePerParticle;
                    particleEmitter.CreateParticle(Position);
                }
            }
        }

        public void OverrideParticleMovementBy(Vector2 vector2)
        {
            // Shifts only the existing particles; particles created later start from Position.
            foreach (var particle in particleEmitter.Particles)
            {
                particle.Position += vector2;
            }
        }
    }
}
