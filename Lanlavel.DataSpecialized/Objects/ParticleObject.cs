/*
 * Moves a particle-emitting object along one of seven numbered paths and passes emit, stop and
 * move requests to every ParticleSystem component it holds. Update computes each path from the
 * game clock, a random phase and a stored origin. Some paths set Position from the origin; others
 * add a step to it. MoveAll, ChangePatternTo and ResetOrigin keep origin and position in step so
 * origin-based paths don't jump.
 */
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent.Components;
using System;

namespace Lanlavel.DataSpecialized.Objects
{
    public class ParticleObject : InvisibleObject
    {
        /// <summary>
        /// Random phase in [0, 2π) so objects on one path are out of step with each other; paths 1
        /// and 5 ignore it.
        /// </summary>
        private readonly float radianOffSet;
        private int movementPatternIndex;
        private Vector2 originPosition;

        public ParticleObject(Sprite sprite, Vector2 position, ParticleSystem particleSystem, int movementPattern) : base(sprite, position)
        {
            AddComponent(particleSystem);
            radianOffSet = (float)RandomGenerator.Random.NextDouble() * MathHelper.TwoPi;
            movementPatternIndex = movementPattern;
            originPosition = position;
        }

        public void Emit()
        {
            foreach (var particleSystem in GetComponentsOfType<ParticleSystem>())
            {
                particleSystem.Emit();
            }
        }

        public void Stop()
        {
            foreach (var particleSystem in GetComponentsOfType<ParticleSystem>())
            {
                particleSystem.Stop();
            }
        }

        public void MoveAll(Vector2 movement)
        {
            Position += movement;

            // Particles already emitted and the origin shift as well, so the whole effect moves as
            // one.
            foreach (var particleSystem in GetComponentsOfType<ParticleSystem>())
            {
                particleSystem.OverrideParticleMovementBy(movement);
            }
            originPosition += movement;
        }

        public override void Update(GameTime gameTime)
        {
            // Values outside 1 to 7 leave the position to the limits below. Stepping paths move
            // once per Update call.
            switch (movementPatternIndex)
            {
                // Drifts right 3 units per update while Y swings 50 around the origin every 3000
                // ms, so at 750 ms sin is 1 and Y is origin.Y + 50.
                case 1:
                    Position = new Vector2(Position.X + 3, 
                        originPosition.Y + (float)(Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 3000f * Math.PI * 2) * 50));
                    break;
                // The angle makes a full loop every 2000 ms. The X step spans 0 to 6, so the
                // object never moves left.
                case 2:
                    Position += new Vector2(
                        3 + 3 * (float)Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 4000f) * 2 * Math.PI * 2f + radianOffSet),
                        3 * (float)Math.Cos((gameTime.TotalGameTime.TotalMilliseconds / 4000f) * 2 * Math.PI * 2f + radianOffSet));
                    break;
                // Same loop every 3000 ms with a base X step of 1. The step spans -2 to 4, so the
                // object briefly backs up each cycle.
                case 3:
                    Position += new Vector2(
                        1 + 3 * (float)Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 6000f) * 2 * Math.PI * 2f + radianOffSet),
                        3 * (float)Math.Cos((gameTime.TotalGameTime.TotalMilliseconds / 6000f) * 2 * Math.PI * 2f + radianOffSet));
                    break;
                // Figure-eight around the origin: X swings 500 units over 8000 ms and Y swings 100
                // units over 4000 ms.
                case 4:
                    Position = new Vector2(
                        originPosition.X + (500 * (float)Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 8000f * Math.PI * 2) + radianOffSet)),
                        originPosition.Y + (100 * (float)Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 4000f * Math.PI * 2) + radianOffSet)));
                    break;
                // Mirror of path 1, drifting left.
                case 5:
                    Position = new Vector2(Position.X - 3,
                        originPosition.Y + (float)(Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 3000f * Math.PI * 2) * 50));
                    break;
                // Paths 6 and 7 negate the steps of 2 and 3, reversing both the drift and the
                // loop.
                case 6:
                    Position -= new Vector2(
                        3 + 3 * (float)Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 4000f) * 2 * Math.PI * 2f + radianOffSet),
                        3 * (float)Math.Cos((gameTime.TotalGameTime.TotalMilliseconds / 4000f) * 2 * Math.PI * 2f + radianOffSet));
                    break;
                case 7:
                    Position -= new Vector2(
                        1 + 3 * (float)Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / 6000f) * 2 * Math.PI * 2f + radianOffSet),
                        3 * (float)Math.Cos((gameTime.TotalGameTime.TotalMilliseconds / 6000f) * 2 * Math.PI * 2f + radianOffSet));
                    break;
            }

            // Outside Y 0 to 700 the object is nudged back 1 unit per update rather than clamped,
            // and the origin moves with it.
            if(Position.Y < 0)
            {
                Position += new Vector2(0, 1);
                originPosition += new Vector2(0, 1);
            }

            if(Position.Y > 700)
            {
                Position -= new Vector2(0, 1);
                originPosition -= new Vector2(0, 1);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Re-anchors at the current position so origin-based paths continue from where the object
        /// is now.
        /// </summary>
        public void ChangePatternTo(int pattern)
        {
            movementPatternIndex = pattern;
            originPosition = Position;
        }

        public void ResetOrigin(Vector2 position)
        {
            Position = position;
            originPosition = position;
        }

        public Vector2 GetOrigin()
        {
            return originPosition;
        }
    }
}
