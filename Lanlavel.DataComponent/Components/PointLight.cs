/*
 * A pulsing light component that follows its parent's position. Its color is scaled by strength at
 * construction. When ShouldPulsate is set, each Update swings Scale sinusoidally around the
 * construction scale by PulsatePercentage of it, completing one full cycle every PulsateTime
 * milliseconds of total game time.
 */
using System;
using Microsoft.Xna.Framework;
using Lanlavel.Core;

namespace Lanlavel.DataComponent.Components
{
    public class PointLight : Component
    {
        private readonly float radianOffSet;
        private readonly Vector2 originalScale;
        public Vector2 Position { get; set; }
        public Vector2 Scale { get; set; }
        public float PulsateTime { get; set; }
        public Color Color { get; set; }
        public float PulsatePercentage { get; set; }
        public bool IsAffectedByScreenSize { get; set; }
        public bool ShouldPulsate { get; set; }
        public PointLight(float strength, Vector2 scale, float scalePulsatePercentage, float timeForOnePulse, Color color, bool isAffectedByScreenSize = false, bool shouldPulsate = true)
        {
            Scale = scale;
            PulsateTime = timeForOnePulse;
            PulsatePercentage = scalePulsatePercentage;
            originalScale = scale;
            Color = new Color(color.R * strength, color.G * strength, color.B * strength, strength);
            IsAffectedByScreenSize = isAffectedByScreenSize;
            ShouldPulsate = shouldPulsate;
            // A random phase in [0, 2π) so that lights built together do not pulse in step.
            radianOffSet = (float)(RandomGenerator.Random.NextDouble()) * MathHelper.TwoPi;
        }

        public override void Update(GameTime gameTime, Vector2 parentPosition)
        {
            Position = parentPosition;
            // Original scale (1, 1) with PulsatePercentage 0.2 gives a scale between (0.8, 0.8)
            // and (1.2, 1.2). With pulsing off, Scale keeps its last value.
            if (ShouldPulsate)
                Scale =
                    (float)
                    Math.Sin((gameTime.TotalGameTime.TotalMilliseconds / PulsateTime * MathHelper.TwoPi) + radianOffSet) * (PulsatePercentage * originalScale) + originalScale;
        }
    }
}
