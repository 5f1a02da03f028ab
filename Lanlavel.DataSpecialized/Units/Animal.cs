/*
 * A Unit with no added behaviour; the sprite, position, velocity and animation interval pass
 * unchanged to Unit.
 */
#region

using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;

#endregion

namespace Lanlavel.DataSpecialized.Units
{
    public class Animal : Unit
    {
        public Animal(Sprite sprite, Vector2 position, Vector2 velocity, float animateInterval)
            : base(sprite, position, velocity, animateInterval)
        {

        }
    }
}
