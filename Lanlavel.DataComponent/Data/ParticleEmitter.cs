/*
 * Holds the spawn settings and the live particle list for one effect. CreateParticle builds a
 * particle from a randomly chosen template sprite at a random spot inside SpawnArea around the
 * given position. It also picks a random size and lifespan within the Min/Max ranges and adds an
 * outward push derived from the particle's offset. UpdateParticles ages every particle by the
 * elapsed seconds, integrates acceleration into velocity, moves the particle, and removes those
 * past their lifespan. Emit and OneShot are read and cleared by the owning ParticleSystem, which
 * decides when CreateParticle is called.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Lanlavel.Core;

namespace Lanlavel.DataComponent.Data
{
    public class ParticleEmitter
    {
        /// <summary>
        /// Public list shared with the system and the animator; after each UpdateParticles it holds
        /// only particles not yet past their lifespan.
        /// </summary>
        public List<Particle> Particles;
        /// <summary>
        /// Templates for new particles. CreateParticle needs at least one, and the parameterless
        /// constructor leaves this list empty.
        /// </summary>
        public List<Sprite> Sprites;
        public bool Emit { get; set; }
        public bool OneShot { get; set; }
        public Vector2 MinSize { get; set; }
        public Vector2 MaxSize { get; set; }
        public float MinLife { get; set; }
        public float MaxLife { get; set; }
        public int MinEmission { get; set; }
        public int MaxEmission { get; set; }
        public Vector2 Velocity { get; set; }
        public Vector2 TangentVelocity { get; set; }
        public Vector2 Acceleration { get; set; }
        public Vector2 SpawnArea { get; set; }
        public ParticleEmitter()
        {
            Particles = new List<Particle>();
            Emit = false;
            OneShot = false;
            MinSize = new Vector2(0.1f,0.1f);
            MaxSize = new Vector2(0.1f, 0.1f);
            MinLife = 3f;
            MaxLife = 3f;
            MinEmission = 10;
            MaxEmission = 10;
            Velocity = Vector2.Zero;
            TangentVelocity = Vector2.Zero;
            Acceleration = Vector2.Zero;
            // A 1 by 1 area truncates to offsets of 0, so particles with default settings spawn
            // exactly at the given position.
            SpawnArea = new Vector2(1f, 1f);
            Sprites = new List<Sprite>();
        }
        public ParticleEmitter(bool emit, bool oneShot, Vector2 minSize, Vector2 maxSize, float minLife, float maxLife, int minEmission, int maxEmission, Vector2 velocity, Vector2 tangentVelocity, Vector2 acceleration, Vector2 spawnArea, List<Sprite> sprites)
        {
            Particles = new List<Particle>();
            Emit = emit;
            OneShot = oneShot;
            MinSize = minSize;
            MaxSize = maxSize;
            MinLife = minLife;
            MaxLife = maxLife;
            MinEmission = minEmission;
            MaxEmission = maxEmission;
            Velocity = velocity;
            TangentVelocity = tangentVelocity;
            Acceleration = acceleration;
            SpawnArea = spawnArea;
            Sprites = sprites;
        }

        public void CreateParticle(Vector2 position)
        {
            // Random.Next(Count) picks any index from 0 to Count - 1.
            var sprite = Sprites[RandomGenerator.Random.Next(Sprites.Count)];

            // Randomizing particle appearance
            var particlePosition = new Vector2(position.X + RandomGenerator.Random.Next((int)(-0.5 * SpawnArea.X), (int)(0.5 * SpawnArea.X)),
                                               position.Y + RandomGenerator.Random.Next((int)(-0.5 * SpawnArea.Y), (int)(0.5 * SpawnArea.Y)));
            // The upper bound of Random.Next is exclusive, so SpawnArea.X 10 gives offsets from -5
            // to 4. The angle is that of the offset from the centre; for offset (0, 0), Atan2
            // returns 0 and the tangent push points along +X.
            var particleRadianAngle = Math.Atan2(particlePosition.Y - position.Y, particlePosition.X - position.X);
            // One random factor serves both axes, so sizes lie on the line from MinSize to
            // MaxSize. Factor 0.5 between (0.1, 0.1) and (0.3, 0.5) gives (0.2, 0.3).
            var tangentSize = (float)RandomGenerator.Random.NextDouble() * (MaxSize - MinSize) + MinSize;
            // TangentVelocity pushes away from the spawn centre, scaled per axis, and LifeSpan is
            // uniform between MinLife and MaxLife. Each particle gets its own Sprite, so the
            // animator can change it without touching the template.
            var particle = new Particle
                               {
                                   Position = particlePosition,
                                   TangentVelocity = new Vector2((float)Math.Cos(particleRadianAngle)*TangentVelocity.X, (float)Math.Sin(particleRadianAngle)*TangentVelocity.Y),
                                   Acceleration = Acceleration,
                                   LifeSpan = (float)RandomGenerator.Random.NextDouble() * (MaxLife - MinLife) + MinLife,
                                   CurrentLife = 0,
                                   Velocity = Velocity,
                                   Sprite = new Sprite(
                                       sprite.TextureType,
                                       sprite.SpriteWidth,
                                       sprite.SpriteHeight,
                                       sprite.SpriteSheetWidth,
                                       sprite.SpriteSheetHeight,
                                       Vector2.Zero,
                                       0f,
                                       0f,
                                       tangentSize,
                                       new Vector2(0.5f * sprite.SpriteWidth, 0.5f * sprite.SpriteHeight),
                                       SpriteEffects.None,
                                       Color.White)
                               };
            // The starting values are read back from the new sprite so the animator can scale and
            // rotate relative to them.
            particle.OriginalColor = particle.Sprite.Color;
            particle.OriginalScale = particle.Sprite.Scale;
            particle.OriginalRotation = particle.Sprite.Rotation;
            Particles.Add(particle);
        }

        /// <summary>
        /// timeAddition is in seconds. Acceleration is scaled by it, but velocity and tangent
        /// velocity are added to position whole, so they act as distances per call.
        /// </summary>
        public void UpdateParticles(float timeAddition)
        {
            var removeParticles = new List<Particle>();
            foreach (var particle in Particles)
            {
                particle.CurrentLife += timeAddition;
                particle.Velocity = new Vector2(particle.Velocity.X + particle.Acceleration.X * timeAddition, particle.Velocity.Y + particle.Acceleration.Y * timeAddition);
                particle.Position += particle.Velocity;
                particle.Position += particle.TangentVelocity;
                // A particle is removed only once its age strictly exceeds LifeSpan.
                if (particle.CurrentLife > particle.LifeSpan)
                    removeParticles.Add(particle);
            }
            // Removal happens after the loop because changing a List while a foreach runs over it
            // throws.
            foreach (var particle in removeParticles)
            {
                Particles.Remove(particle);
            }
            removeParticles.Clear();
        }

    }
}
