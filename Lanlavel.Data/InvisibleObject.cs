/*
 * Renders an object only through its draw components: GetDrawInfo gathers each DrawComponent's
 * entries but, unlike the base class, adds no entry for the object's own sprite and position.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.DataComponent;

namespace Lanlavel.Data
{
    public abstract class InvisibleObject : Object
    {
        protected InvisibleObject(Sprite sprite, Vector2 position) 
            : base(sprite, position)
        {
        }

        public override List<DrawInfo> GetDrawInfo()
        {
            List<DrawInfo> drawInfos = new List<DrawInfo>();
            foreach (DrawComponent drawComponent in Components.OfType<DrawComponent>())
            {
                drawInfos.AddRange(drawComponent.GetDrawInfo());
            }
            return drawInfos;
        }
    }
}
