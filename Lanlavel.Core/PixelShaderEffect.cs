/*
 * Holds a shader effect with a flag saying whether it is switched on; both can be changed after
 * construction.
 */
namespace Lanlavel.Core {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class PixelShaderEffect
    {
        public Effect Effect { get; set; }

        public bool Active { get; set; }

        public PixelShaderEffect(Effect effect, bool active)
        {
            this.Effect = effect;

            this.Active = active;
        }
    }
}
