/*
 * A raindrop unit whose MoveAll shifts its position and passes the same offset to each attached
 * ParticleSystem through OverrideParticleMovementBy.
 */
#region

using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent.Components;

#endregion

namespace Lanlavel.DataSpecialized.Units
{
    public class RainDrop : Unit
    {
        public RainDrop(Sprite sprite, Vector2 position, Vector2 velocity, float animateInterval)
            : base(sprite, position, velocity, animateInterval)
        {
        }

        /// <summary>
        /// The offset is applied exactly as given on each call, not scaled by elapsed time, to both
        /// the drop and its particle systems.
        /// </summary>
        public void MoveAll(Vector2 movement)
        {
            Position += movement;
            foreach (ParticleSystem particleSystem in GetComponentsOfType<ParticleSystem>())
            {
                particleSystem.OverrideParticleMovementBy(movement);
            }
        }
    }
}
