/*
 * A plain positioned sprite that adds no behaviour of its own to Object.
 */
#region

using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;

#endregion

namespace Lanlavel.DataSpecialized.Objects
{
    public class SpriteObject : Object
    {
        public SpriteObject(Sprite sprite, Vector2 position)
            : base(sprite, position)
        {
        }
    }
}
