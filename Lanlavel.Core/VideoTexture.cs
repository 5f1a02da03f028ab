/*
 * Pairs a texture with a position; both properties stay settable after construction.
 */
namespace Lanlavel.Core {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class VideoTexture
    {
        public Texture2D Texture { get; set; }

        public Vector2 Position { get; set; }

        public VideoTexture(Texture2D texture, Vector2 position)
        {
            this.Texture = texture;

            this.Position = position;
        }
    }
}
