/*
 * Keeps a loaded texture together with its frame and sheet dimensions, and packs those four sizes
 * into a Vector4 for the Sprite constructor.
 */
namespace Lanlavel.Core {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class TextureData
    {
        public Texture2D Texture;

        public int Width;

        public int Height;

        public int SheetWidth;

        public int SheetHeight;

        public TextureData(Texture2D texture, int width, int height, int sheetWidth, int sheetHeight)
        {
            this.Texture = texture;

            this.Width = width;

            this.Height = height;

            this.SheetWidth = sheetWidth;

            this.SheetHeight = sheetHeight;
        }

        public Vector4 GetSpriteInfo()
        {
            // The order is frame width, frame height, sheet width, sheet height, matching how
            // Sprite unpacks X, Y, Z and W.
            return new Vector4(this.Width, this.Height, this.SheetWidth, this.SheetHeight);
        }
    }
}
