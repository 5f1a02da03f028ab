/*
 * A Component that can also report what to draw, as a list of DrawInfo.
 */
using System.Collections.Generic;

using Lanlavel.Core;

namespace Lanlavel.DataComponent
{
    public abstract class DrawComponent : Component
    {
        public abstract List<DrawInfo> GetDrawInfo();
    }
}
