/*
 * Parallax scene for gameplay. The base background and a second copy (backgroundLoop) drift left
 * on each Update and leapfrog each other to form an endless strip. UpdateSceneByScreenScroll moves
 * two foreground pieces at full speed and two deeper layers at a quarter and an eighth of that
 * speed, each clamped to its range. The first foreground position doubles as the scroll offset
 * from GetScrollOffset, and UpdateBackgroundLight dims both background copies together.
 */
#region

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataSpecialized.Objects;

#endregion

namespace Lanlavel.DataSpecialized.Screens
{
    public class GameScreen : Screen
    {
        private readonly SpriteObject foreground1;
        private readonly SpriteObject foreground2;
        private readonly SpriteObject middleground;
        private readonly SpriteObject middleBackground;
        private readonly SpriteObject backgroundLoop;
        /// <summary>
        /// Last scroll velocity computed by UpdateSceneByScreenScroll; it is overwritten on every
        /// call.
        /// </summary>
        private Vector2 velocity;

        public GameScreen(Sprite bgroundSprite, Sprite bgLoopSprite, Sprite fgroundSprite1, Sprite fgroundSprite2,
                          Sprite midground, Sprite midBackground, Vector2 position) : base(bgroundSprite, position)
        {
            TextFields = new List<TextField>();
            this.foreground1 = new SpriteObject(fgroundSprite1, Vector2.Zero);
            // The second foreground piece starts directly to the right of the first, one sheet
            // width along.
            this.foreground2 = new SpriteObject(fgroundSprite2, this.foreground1.Position + new Vector2(this.foreground1.Sprite.SpriteSheetWidth, 0));
            this.middleground = new SpriteObject(midground, Vector2.Zero);
            this.middleBackground = new SpriteObject(midBackground, Vector2.Zero);
            // Placed five pixels short of one sheet width, so the two background copies overlap
            // slightly.
            this.backgroundLoop = new SpriteObject(bgLoopSprite, new Vector2(bgLoopSprite.SpriteSheetWidth - 5, 0));
        }

        public override ScreenOptionResult GetScreenOptionResult()
        {
            // Always returns Pause; this screen has no text fields to select.
            return ScreenOptionResult.Pause;
        }

        public override void ReloadText(ScreenTextManager screenText)
        {
        }

        public override List<DrawInfo> GetDrawInfo()
        {
            // Layers are listed in this order: base background, loop copy, middle background,
            // middleground, then both foreground pieces.
            var result = base.GetDrawInfo();
            result.AddRange(this.backgroundLoop.GetDrawInfo());
            result.AddRange(this.middleBackground.GetDrawInfo());
            result.AddRange(this.middleground.GetDrawInfo());
            result.AddRange(this.foreground1.GetDrawInfo());
            result.AddRange(this.foreground2.GetDrawInfo());
            return result;
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // Both background copies drift 0.2 px per Update call, independent of elapsed time.
            this.Position += new Vector2(-0.2f, 0);
            this.backgroundLoop.Position += new Vector2(-0.2f, 0);
            // Once a copy is fully past the left edge, it jumps to the right end of the other copy
            // minus the 5 px overlap. For example, with width 1000 and the other copy at -200, it
            // moves to 795.
            if (this.Position.X + this.Sprite.SpriteSheetWidth <= 0)
            {
                this.Position = new Vector2(this.backgroundLoop.Position.X + this.backgroundLoop.Sprite.SpriteSheetWidth - 5, 0);
            }
            if (this.backgroundLoop.Position.X + this.backgroundLoop.Sprite.SpriteSheetWidth <= 0)
            {
                this.backgroundLoop.Position = new Vector2(this.Position.X + this.Sprite.SpriteSheetWidth - 5, 0);
            }
        }

        public Vector2 UpdateSceneByScreenScroll(Vector2 position, Vector2 screenDimensions, GameTime gameTime)
        {
            // Speed grows linearly with the distance of position.X from the screen centre: 0 at
            // the middle and 10 per 16.67 ms frame at either edge. For example, screen width 1280
            // and X = 960 give 320/640·10 = 5, which is then negated because X is right of centre.
            float middle = screenDimensions.X/2;
            float normalize = Math.Abs(middle - position.X);
            this.velocity = new Vector2((normalize / middle) * 10f, 0) * (gameTime.ElapsedGameTime.Milliseconds / 16.67f);
            // Right of centre scrolls the scene left (negative X); left of centre scrolls it
            // right.
            if (position.X > middle)
            {
                this.velocity *= -1;
            }

            this.foreground1.Position += this.velocity;
            this.foreground2.Position += this.velocity;
            // The deeper layers get a quarter and an eighth of the velocity, which gives the depth
            // effect.
            this.middleground.Position += this.velocity / 4;
            this.middleBackground.Position += this.velocity / 8;
            // Foreground1 is held between -2·sheet width + screen width + 3 and 0. The back layers
            // below use the same span scaled by 1/4 and 1/8 to match their speeds.
            this.foreground1.Position = Vector2.Clamp(foreground1.Position, new Vector2(-this.foreground1.Sprite.SpriteSheetWidth * 2 + screenDimensions.X + 3, 0), Vector2.Zero);
            // Foreground2 uses its own limits: the lower one from SpriteWidth and the upper one at
            // sheet width minus 2.
            this.foreground2.Position = Vector2.Clamp(foreground2.Position, new Vector2(-foreground2.Sprite.SpriteWidth + screenDimensions.X + 2, 0), new Vector2(foreground2.Sprite.SpriteSheetWidth - 2, 0));
            this.middleground.Position = Vector2.Clamp(middleground.Position, new Vector2(-middleground.Sprite.SpriteSheetWidth * 2 + screenDimensions.X, 0) / 4, Vector2.Zero);
            this.middleBackground.Position = Vector2.Clamp(middleBackground.Position, new Vector2(-middleBackground.Sprite.SpriteSheetWidth * 2 + screenDimensions.X, 0) / 8, Vector2.Zero);
            // At either foreground1 limit the method returns zero, so callers see no scroll while
            // the scene is pinned; otherwise it returns the velocity just applied.
            if (this.foreground1.Position.X >= 0 || this.foreground1.Position.X <=
                (-this.foreground1.Sprite.SpriteSheetWidth * 2 + screenDimensions.X + 3))
            {
                return Vector2.Zero;
            }
            return this.velocity;
        }

        public Vector2 GetScrollOffset()
        {
            // The first foreground piece's position serves as the scene's scroll offset.
            return foreground1.Position;
        }

        public void UpdateBackgroundLight(float darkness)
        {
            // Darkness maps to brightness 255 − darkness·408, and the cast truncates toward zero;
            // for example, darkness 0.5 gives 51.
            int value = 255 - (int) (darkness*255*1.6f);
            this.Sprite.Color = new Color(value, value, value, 255);
            // Both copies get the same tint, so the two halves of the strip match.
            this.backgroundLoop.Sprite.Color = new Color(value, value, value, 255);
        }
    }    
}
