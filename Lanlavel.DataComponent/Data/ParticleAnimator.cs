/*
 * Restyles particles over their lifetime from three keyframe lists spread evenly from birth to
 * LifeSpan. For each list with at least two entries, every particle younger than its lifespan gets
 * the value linearly interpolated between the two neighbouring keyframes. Scale multiplies the
 * particle's original scale, rotation adds to its original rotation, and color replaces the sprite
 * color outright. Lists with zero or one entry leave that property untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Lanlavel.DataComponent.Data
{
    public class ParticleAnimator
    {
        private List<Color> colorEffects;
        private List<float> scaleEffects;
        private List<float> rotationEffects;

        public ParticleAnimator(List<Color> colors, List<float> scales, List<float> rotations)
        {
            // Null lists become empty, which turns that effect off; non-null lists are kept by
            // reference, so later changes by the caller show up here.
            colorEffects = colors ?? new List<Color>();
            scaleEffects = scales ?? new List<float>();
            rotationEffects = rotations ?? new List<float>();
        }

        /// <summary>
        /// Unlike the constructor, the Edit methods store the argument as given, null included.
        /// </summary>
        public void EditColorEffects(List<Color> colors)
        {
            colorEffects = colors;
        }

        public void EditScaleEffects(List<float> scales)
        {
            scaleEffects = scales;
        }

        public void EditRotationEffects(List<float> rotations)
        {
            rotationEffects = rotations;
        }

        public void AnimateParticles(List<Particle> particles)
        {
            if (scaleEffects.Count > 1)
            {
                // Skipping particles whose CurrentLife is at or past LifeSpan keeps the location
                // below Count - 1, so the index plus one stays in range.
                foreach (var particle in particles.Where(p => p.CurrentLife < p.LifeSpan))
                {
                    // Example: scales [1, 2, 0], LifeSpan 3, CurrentLife 0.75 give location 0.5,
                    // halfway between entries 0 and 1, so the scale is 1.5. At CurrentLife 1.5 the
                    // location is 1.0 and the scale is 2.
                    var scaleLocation = particle.CurrentLife / particle.LifeSpan * (scaleEffects.Count - 1);
                    var firstScale = scaleEffects[(int)Math.Floor(scaleLocation)];
                    var secondScale = scaleEffects[(int)Math.Floor(scaleLocation) + 1];
                    var scalePercentage = scaleLocation - (int)scaleLocation;
                    var newScale = firstScale + (secondScale - firstScale) * scalePercentage;
                    particle.Sprite.Scale = particle.OriginalScale * newScale;
                }
            }

            if (rotationEffects.Count > 1)
            {
                foreach (var particle in particles.Where(p => p.CurrentLife < p.LifeSpan))
                {
                    var rotationLocation = particle.CurrentLife / particle.LifeSpan * (rotationEffects.Count - 1);
                    var firstRotation = rotationEffects[(int)Math.Floor(rotationLocation)];
                    var secondRotation = rotationEffects[(int)Math.Floor(rotationLocation) + 1];
                    var rotationPercentage = rotationLocation - (int)rotationLocation;
                    var newRotation = firstRotation + (secondRotation - firstRotation) * rotationPercentage;
                    // Keyframes act as offsets added to the starting rotation, not as absolute
                    // angles.
                    particle.Sprite.Rotation = particle.OriginalRotation + newRotation;
                }
            }

            if (colorEffects.Count > 1)
            {
                foreach (var particle in particles.Where(p => p.CurrentLife < p.LifeSpan))
                {
                    var colorLocation = particle.CurrentLife / particle.LifeSpan * (colorEffects.Count - 1);
                    var firstColor = colorEffects[(int)Math.Floor(colorLocation)];
                    var secondColor = colorEffects[(int)Math.Floor(colorLocation) + 1];
                    var colorPercentage = colorLocation - (int)colorLocation;
                    // Each channel is interpolated separately and truncated to int, so halfway
                    // from R 0 to R 255 gives 127.
                    var newR = (int)(firstColor.R + (secondColor.R - firstColor.R) * colorPercentage);
                    var newG = (int)(firstColor.G + (secondColor.G - firstColor.G) * colorPercentage);
                    var newB = (int)(firstColor.B + (secondColor.B - firstColor.B) * colorPercentage);
                    var newA = (int)(firstColor.A + (secondColor.A - firstColor.A) * colorPercentage);
                    particle.Sprite.Color = new Color(newR,newG,newB,newA);
                }
            }
        }
    }
}
