/*
 * Pairs a sprite with a position so one object describes a single draw; both properties stay
 * settable after construction.
 */
namespace Lanlavel.Core
{
    using Microsoft.Xna.Framework;

    public class DrawInfo
    {
        public Sprite Sprite { get; set; }

        public Vector2 Position { get; set; }

        public DrawInfo()
        {
        }

        public DrawInfo(Sprite sprite, Vector2 position)
        {
            this.Sprite = sprite;

            this.Position = position;
        }
    }
}
