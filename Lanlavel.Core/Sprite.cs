/*
 * Describes one frame cut from a sprite sheet and how to draw it. The size fields give the frame
 * and sheet dimensions, SpriteSheetPosition is the frame's top-left corner on the sheet, and the
 * other properties match the parameters of an XNA sprite batch draw. The two short constructors
 * fill the draw settings with neutral defaults, and the long one sets everything.
 */
namespace Lanlavel.Core {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Sprite
    {
        public int SpriteWidth { get; set; }
        
        public int SpriteHeight { get; set; }
        
        public int SpriteSheetWidth { get; set; }
        
        public int SpriteSheetHeight { get; set; }
        
        public Vector2 SpriteSheetPosition { get; set; }

        public float LayerDepth { get; set; }

        public float Rotation { get; set; }

        public Vector2 Scale { get; set; }

        public Vector2 SpriteOrigin { get; set; }

        public SpriteEffects SpriteEffects { get; set; }

        public Color Color { get; set; }

        public TextureType TextureType { get; set; }
    
        public Sprite(TextureType textureType, int spriteWidth, int spriteHeight, int spriteSheetWidth, int spriteSheetHeight)
        {
            this.SpriteWidth = spriteWidth;
            this.SpriteHeight = spriteHeight;
            this.SpriteSheetWidth = spriteSheetWidth;
            this.SpriteSheetHeight = spriteSheetHeight;
            // Starts at the sheet's top-left corner, followed by neutral defaults: no rotation or
            // flip, unit scale, a white tint that leaves colors unchanged, and depth 0.
            this.SpriteSheetPosition = Vector2.Zero;

            this.LayerDepth = 0;
            this.Rotation = 0;
            this.Scale = Vector2.One;
            this.SpriteOrigin = Vector2.Zero;
            this.SpriteEffects = SpriteEffects.None;
            this.Color = Color.White;

            this.TextureType = textureType;
        }

        /// <summary>
        /// Unpacks X and Y as frame width and height and Z and W as sheet width and height, the
        /// layout TextureData.GetSpriteInfo produces; components are truncated toward zero.
        /// </summary>
        public Sprite(TextureType textureType, Vector4 spriteInfo)
        {
            this.SpriteWidth = (int)spriteInfo.X;
            this.SpriteHeight = (int)spriteInfo.Y;
            this.SpriteSheetWidth = (int)spriteInfo.Z;
            this.SpriteSheetHeight = (int)spriteInfo.W;
            this.SpriteSheetPosition = Vector2.Zero;

            this.LayerDepth = 0;
            this.Rotation = 0;
            this.Scale = Vector2.One;
            this.SpriteOrigin = Vector2.Zero;
            this.SpriteEffects = SpriteEffects.None;
            this.Color = Color.White;

            this.TextureType = textureType;
        }

        public Sprite(TextureType textureType, int spriteWidth, int spriteHeight, int spriteSheetWidth, int spriteSheetHeight, Vector2 spriteSheetPosition, float layerDepth, float rotation, Vector2 scale, Vector2 spriteOrigin, SpriteEffects spriteEffects, Color color)
        {
            this.SpriteWidth = spriteWidth;
            this.SpriteHeight = spriteHeight;
            this.SpriteSheetWidth = spriteSheetWidth;
            this.SpriteSheetHeight = spriteSheetHeight;
            this.SpriteSheetPosition = spriteSheetPosition;

            this.LayerDepth = layerDepth;
            this.Rotation = rotation;
            this.Scale = scale;
            this.SpriteOrigin = spriteOrigin;
            this.SpriteEffects = spriteEffects;
            this.Color = color;

            this.TextureType = textureType;
        }

        /// <summary>
        /// Returns the source rectangle of the current frame: the position truncated to whole
        /// pixels plus the frame size. For example, position (64.7, 32) with a 32 by 32 frame gives
        /// (64, 32, 32, 32).
        /// </summary>
        public Rectangle GetSpriteRectangle()
        {
            return new Rectangle((int)this.SpriteSheetPosition.X, (int)this.SpriteSheetPosition.Y, this.SpriteWidth, this.SpriteHeight);
        }
    }
}
