/*
 * Holds a piece of text with its font, placement and drawing settings, plus flags for centering
 * and selection. Text is a StringBuilder built from the given string, so it can be edited in
 * place. The constructors differ only in how many settings they take. Settings that are left out
 * default to no rotation or flip, zero origin and depth, unit scale, centering on and not
 * selected.
 */
namespace Lanlavel.Core {
    using System.Text;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class TextField
    {
        public FontType FontType { get; set; }

        public StringBuilder Text { get; set; }

        public Vector2 Position { get; set; }

        public Color Color { get; set; }

        public float Rotation { get; set; }

        public Vector2 Origin { get; set; }

        public Vector2 Scale { get; set; }

        public SpriteEffects SpriteEffects { get; set; }

        public float LayerDepth { get; set; }

        public bool ShouldCenter { get; set; }

        public bool IsSelectable { get; set; }

        public bool IsSelected { get; set; }

        public TextField(FontType fontType, string text, bool isSelectable)
        {
            this.FontType = fontType;

            // Each field gets its own builder, so editing one field's text never touches the
            // caller's string or another field.
            this.Text = new StringBuilder(text);

            this.Position = Vector2.Zero;

            this.Color = Color.White;

            this.Rotation = 0;

            this.Origin = Vector2.Zero;

            this.Scale = new Vector2(1, 1);

            this.SpriteEffects = SpriteEffects.None;

            this.LayerDepth = 0;

            // Centering defaults to on in every constructor except the full one, where the caller
            // chooses.
            this.ShouldCenter = true;

            this.IsSelectable = isSelectable;

            this.IsSelected = false;
        }

        /// <summary>
        /// Here isSelectable is optional and defaults to false, unlike the first constructor, where
        /// it is required.
        /// </summary>
        public TextField(FontType fontType, string text, Vector2 position, Color color, bool isSelectable = false)
        {
            this.FontType = fontType;

            this.Text = new StringBuilder(text);

            this.Position = position;

            this.Color = color;

            this.Rotation = 0;

            this.Origin = Vector2.Zero;

            this.Scale = new Vector2(1, 1);

            this.SpriteEffects = SpriteEffects.None;

            this.LayerDepth = 0;

            this.ShouldCenter = true;

            this.IsSelectable = isSelectable;

            this.IsSelected = false;
        }

        /// <summary>
        /// The depth parameter fills LayerDepth.
        /// </summary>
        public TextField(FontType fontType, string text, Vector2 position, Color color, float rotation, Vector2 origin, Vector2 scale, SpriteEffects spriteEffects, float depth, bool shouldCenter, bool isSelectable, bool isSelected)
        {
            this.FontType = fontType;

            this.Text = new StringBuilder(text);

            this.Position = position;

            this.Color = color;

            this.Rotation = rotation;

            this.Origin = origin;

            this.Scale = scale;

            this.SpriteEffects = spriteEffects;

            this.LayerDepth = depth;

            this.ShouldCenter = shouldCenter;

            this.IsSelectable = isSelectable;

            this.IsSelected = isSelected;
        }
    }
}
