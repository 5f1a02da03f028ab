/*
 * Models a plant unit that grows through its sprite animation and then stops. Each update checks a
 * stop condition for the sprite's texture type. Bushes stop at a set frame, and flowers and roses
 * also gain a coloured point light when they stop. A tree instead ends its growth when an optional
 * overlay sprite, started by FadeLayerIn, has faded from transparent to full colour. Flowers and
 * roses skip the base update and position their lights themselves.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent;
using Lanlavel.DataComponent.Components;

namespace Lanlavel.DataSpecialized.Units
{
    public class Environmental : Unit
    {
        /// <summary>
        /// Once set to true, none of the growth checks in Update run again.
        /// </summary>
        private bool isFinishedGrowing;
        private bool shouldFadeIn;
        private readonly Sprite fadeIn;

        public Environmental(Sprite sprite, Vector2 position, Vector2 velocity, float animateInterval, Sprite optionalFadeIn)
            : base(sprite, position, velocity, animateInterval)
        {
            isFinishedGrowing = shouldFadeIn = false;

            fadeIn = optionalFadeIn;

            if (fadeIn != null)
            {
                // The overlay starts as fully transparent black, so it is invisible until
                // FadeLayerIn starts raising its colour.
                fadeIn.Color = new Color(0, 0, 0, 0);
            }
        }

        public override List<DrawInfo> GetDrawInfo()
        {
            var list = base.GetDrawInfo();

            if (fadeIn != null)
            {
                // The overlay is drawn after the base sprite at the same position, so it layers
                // over it.
                list.Add(new DrawInfo(fadeIn, Position));
            }

            return list;
        }

        public override void Update(GameTime gameTime)
        {
            if (!isFinishedGrowing)
            {
                if (Sprite.TextureType == TextureType.Tree && shouldFadeIn)
                {
                    // Each update raises every channel by one.
                    fadeIn.Color = new Color(fadeIn.Color.R + 1, fadeIn.Color.G + 1, fadeIn.Color.B + 1, fadeIn.Color.A + 1);

                    // Starting from zero, R reaches 255 after 255 updates; the tree then stops and
                    // no longer fades.
                    if (fadeIn.Color.R >= 255)
                    {
                        Stop();
                        isFinishedGrowing = true;
                        shouldFadeIn = false;
                    }
                }

                // Each type stops on its own final frame column, which differs between types (37,
                // 39 or 19).
                if (Sprite.TextureType == TextureType.Flower && GetFrame().X == 37)
                {
                    Stop();
                    isFinishedGrowing = true;

                    AddComponent(new PointLight(0.002f, Vector2.One, 0.07f, 3000f, Color.Orange));
                }

                if (Sprite.TextureType == TextureType.Flower2 && GetFrame().X == 39)
                {
                    Stop();
                    isFinishedGrowing = true;

                    AddComponent(new PointLight(0.3f, Vector2.One, 0.07f, 3000f, Color.Purple));
                }

                if (Sprite.TextureType == TextureType.Rose && GetFrame().X == 39)
                {
                    Stop();
                    isFinishedGrowing = true;

                    AddComponent(new PointLight(0.3f, Vector2.One, 0.07f, 3000f, Color.Red));
                }

                if (Sprite.TextureType == TextureType.Bush && GetFrame().X == 19)
                {
                    Stop();
                    isFinishedGrowing = true;
                }

                if (Sprite.TextureType == TextureType.Bush2 && GetFrame().X == 19)
                {
                    Stop();
                    isFinishedGrowing = true;
                }
            }

            // These types never call base.Update: each light follows a fixed offset above the
            // unit's world centre, then the sprite animates.
            if (Sprite.TextureType == TextureType.Flower || Sprite.TextureType == TextureType.Flower2 || Sprite.TextureType == TextureType.Rose)
            {
                foreach (var component in Components.Where(c => c is PointLight))
                {
                    if (Sprite.TextureType == TextureType.Flower)
                        component.Update(gameTime, GetCenterInWorld() + new Vector2(-2, -20));
                    else if (Sprite.TextureType == TextureType.Rose)
                        component.Update(gameTime, GetCenterInWorld() + new Vector2(-1, -22));
                    else
                        component.Update(gameTime, GetCenterInWorld() + new Vector2(0, -13));
                }

                Animate(gameTime);
            }
            else
                base.Update(gameTime);
        }

        public void FadeLayerIn()
        {
            shouldFadeIn = true;
            // Copies the base sprite's scale so the overlay lines up with the sprite it covers.
            fadeIn.Scale = Sprite.Scale;
        }
    }
}
