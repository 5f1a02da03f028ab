/*
 * A small cloud that circles a movable centre. Each Update grows its sprite toward half scale,
 * then places it on a circle of random radius and speed around CirclePosition before the base unit
 * update runs.
 */
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using System;

namespace Lanlavel.DataSpecialized.Units
{
    public class SecondaryCloud : Unit
    {
        public Vector2 CirclePosition;
        public float DistanceFromCenter;

        private readonly float radianOffSet;
        private readonly float circleSpeed;

        public SecondaryCloud(
            Sprite sprite, 
            Vector2 position, 
            Vector2 velocity,
			float animateInterval) : base(sprite, position, velocity, animateInterval)
        {
            radianOffSet = (float)RandomGenerator.Random.NextDouble() * MathHelper.TwoPi;
            // circleSpeed is the orbit period in milliseconds, from 1500 up to 3000. The radius is
            // 10 to 19, since Next(0, 10) excludes 10.
            circleSpeed = (float)(1500 + RandomGenerator.Random.NextDouble() * 1500);
            CirclePosition = position;
            DistanceFromCenter = 10 + RandomGenerator.Random.Next(0, 10);
        }

        public override void Update(GameTime gameTime)
        {
            if(Sprite.Scale.X < 0.5f ||  Sprite.Scale.Y < 0.5f)
            {
                // SmoothStep with amount 0.1 covers 2.8% of the remaining gap per update; for
                // example, 0.2 becomes about 0.2084.
                Sprite.Scale = Vector2.SmoothStep(Sprite.Scale, new Vector2(0.5f, 0.5f), 0.1f);
            }
            Position = CirclePosition + Vector2.Transform(new(DistanceFromCenter, 0), Matrix.CreateRotationZ((float)((gameTime.TotalGameTime.TotalMilliseconds / circleSpeed) * MathHelper.TwoPi + radianOffSet)));
            base.Update(gameTime);
        }
    }
}
