/*
 * Base for moving, animated objects whose frames lie in one sprite-sheet row. Update first
 * advances the animation, then runs the base component updates. When accumulated milliseconds
 * exceed the interval, the sheet position steps one frame width to the right and wraps to column
 * 0.
 */
using Microsoft.Xna.Framework;
using Lanlavel.Core;

namespace Lanlavel.Data
{
    public abstract class Unit : Object
    {
        private readonly float animationInterval;
        private float animationTimer;
        private bool isPlay;
        public Vector2 Velocity { set; get; }
        protected Unit(Sprite sprite, Vector2 position, Vector2 velocity, float animateInterval) : base(sprite, position)
        {
            Velocity = velocity;

            animationInterval = animateInterval;
            animationTimer = 0;
            isPlay = true;
        }

        public void IncrementFrame()
        {
            Vector2 newPosition = Sprite.SpriteSheetPosition;
            newPosition.X += Sprite.SpriteWidth;
            // Wraps when the next frame would start at or past the sheet width; 32-wide frames on
            // a 128-wide sheet give X = 0, 32, 64, 96, 0.
            if (newPosition.X >= Sprite.SpriteSheetWidth)
            {
                newPosition.X = 0;
            }
            Sprite.SpriteSheetPosition = newPosition;
        }

        public Vector2 GetFrame()
        {
            // Converts pixel offsets into frame column and row, the inverse of Goto; (64,32) with
            // 32x32 frames gives (2,1).
            return new Vector2(Sprite.SpriteSheetPosition.X/Sprite.SpriteWidth,
                    Sprite.SpriteSheetPosition.Y/Sprite.SpriteHeight);
        }

        public void Goto(Vector2 spriteBlockPosition, bool shouldStartPlay)
        {
            Sprite.SpriteSheetPosition = new Vector2(spriteBlockPosition.X*Sprite.SpriteWidth,
                                                     spriteBlockPosition.Y*Sprite.SpriteHeight);
            isPlay = shouldStartPlay;
        }

        public void Play()
        {
           isPlay = true;
        }

        public void Stop()
        {
            isPlay = false;
        }

        protected void Animate(GameTime gameTime)
        {
            if (isPlay)
            {
                animationTimer += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (animationTimer > animationInterval)
                {
                    IncrementFrame();
                    // Resetting to zero drops any time past the interval, so at most one frame
                    // advances per update.
                    animationTimer = 0;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            Animate(gameTime);
            base.Update(gameTime);
        }
    }
}
