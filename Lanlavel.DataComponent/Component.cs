using Microsoft.Xna.Framework;

using Lanlavel.Core;

namespace Lanlavel.DataComponent
{
    /// <summary>
    /// A data component.
    /// </summary>
    public abstract class Component
    {
        /// <summary>
        ///     The update.
        /// </summary>
        /// <param name="gameTime">
        ///     The game time.
        /// </param>
        public abstract void Update(GameTime gameTime, Vector2 parentPosition);
        
    }
}
