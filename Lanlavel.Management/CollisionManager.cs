/*
 * Tests whether two objects overlap by mapping each sprite's pixel rectangle into world space and
 * comparing the axis-aligned boxes that enclose the results. AreColliding builds one transform per
 * object and hands its sprite rectangle to CalculateBoundingRectangle, which maps the corners and
 * encloses them.
 */
using Microsoft.Xna.Framework;
using Lanlavel.Data;

namespace Lanlavel.Management
{
    public static class CollisionManager
    {
        public static bool AreColliding(Object a, Object b)
        {
            // With row vectors the leftmost matrix applies first: shift by the sprite origin,
            // scale, rotate about that origin, then move to Position. With origin (16,16), scale
            // 1, no rotation and position (100,100), corner (0,0) lands at (84,84).
            var aTransform =
                Matrix.CreateTranslation(new Vector3(-a.Sprite.SpriteOrigin, 0)) *
                Matrix.CreateScale(new Vector3(a.Sprite.Scale, 1)) *
                Matrix.CreateRotationZ(a.Sprite.Rotation) *
                Matrix.CreateTranslation(new Vector3(a.Position, 0));
            var bTransform =
                Matrix.CreateTranslation(new Vector3(-b.Sprite.SpriteOrigin, 0)) *
                Matrix.CreateScale(new Vector3(b.Sprite.Scale, 1)) *
                Matrix.CreateRotationZ(b.Sprite.Rotation) *
                Matrix.CreateTranslation(new Vector3(b.Position, 0));

            var rectangleA = CalculateBoundingRectangle(new Rectangle(0, 0, a.Sprite.SpriteWidth, a.Sprite.SpriteHeight), aTransform);
            var rectangleB = CalculateBoundingRectangle(new Rectangle(0, 0, b.Sprite.SpriteWidth, b.Sprite.SpriteHeight), bTransform);

            // Only the enclosing boxes are compared, so rotated sprites can report overlap where
            // their pixels do not touch.
            if (!rectangleA.Intersects(rectangleB))
                return false;

            return true;
        }
        public static Rectangle CalculateBoundingRectangle(Rectangle rectangle, Matrix transform)
        {
            var topLeft = new Vector2(rectangle.Left, rectangle.Top);
            var topRight = new Vector2(rectangle.Right, rectangle.Top);
            var bottomLeft = new Vector2(rectangle.Left, rectangle.Bottom);
            var bottomRight = new Vector2(rectangle.Right, rectangle.Bottom);

            Vector2.Transform(ref topLeft, ref transform, out topLeft);
            Vector2.Transform(ref topRight, ref transform, out topRight);
            Vector2.Transform(ref bottomLeft, ref transform, out bottomLeft);
            Vector2.Transform(ref bottomRight, ref transform, out bottomRight);

            // Component-wise minimum and maximum of the four mapped corners; a 10x20 rectangle
            // rotated 90 degrees gives about min (-20,0) and max (0,10), so
            // Rectangle(-20,0,20,10). The int casts truncate toward zero.
            var min = Vector2.Min(Vector2.Min(topLeft, topRight), Vector2.Min(bottomLeft, bottomRight));
            var max = Vector2.Max(Vector2.Max(topLeft, topRight), Vector2.Max(bottomLeft, bottomRight));

            return new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));
        }
    }
}
