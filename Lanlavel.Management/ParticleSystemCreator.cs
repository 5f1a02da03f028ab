/*
 * Builds a ready-made ParticleSystem for each ParticleSystemType preset by passing fixed emitter
 * and animator settings. A single static method switches on the type and constructs a fresh
 * ParticleEmitter holding one sprite, whose texture specs come from
 * GraphicsManager.GetTextureSpecs. It pairs that emitter with a ParticleAnimator of colour keys
 * and optional per-particle lists. Any type without a case yields null. GraphicsManager is called
 * on every request, so presets depend on its texture specs being available at that moment.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.DataComponent.Components;
using Lanlavel.DataComponent.Data;

namespace Lanlavel.Management
{
    public static class ParticleSystemCreator
    {
        /// <summary>
        /// The positional arguments follow the order labelled in the CloudBurst case. The emitter
        /// takes an emit flag, a one-shot flag, minimum and maximum size, minimum and maximum life,
        /// minimum and maximum emission, velocity, tangent velocity, acceleration, spawn area and
        /// sprites. The animator takes colours, scales and a third list. A final Vector2 comes
        /// last, and every preset sets it to zero.
        /// </summary>
        public static ParticleSystem GetNewParticleSystem(ParticleSystemType particleSystemType)
        {
            ParticleSystem returnParticleSystem;
            // The two flags separate bursts from streams. CloudBurst and RainBurst pass false then
            // true, Rain passes false twice, and every other preset passes true then false.
            switch (particleSystemType)
            {
                // A single puff with an emission range of 1 to 1, no velocity or acceleration, a 1
                // by 1 spawn area, size fixed at 0.5 and life of 1 to 1.5. Its colour runs from
                // opaque white to fully transparent while the scale list runs from 1 to 5, a
                // fivefold growth.
                case ParticleSystemType.CloudBurst:
                    returnParticleSystem = new ParticleSystem(
                        new ParticleEmitter(
                            false, //emit
                            true, //one shot
                            new Vector2(.5f), //min size
                            new Vector2(.5f), //max size
                            1, //min life
                            1.5f, //max life
                            1, //min emission
                            1, //max emission
                            Vector2.Zero, //velocity
                            Vector2.Zero, //tangent velocity
                            Vector2.Zero, //acceleration
                            new Vector2(1f), //spawn area
                            new List<Sprite>
                            {
                                new Sprite(TextureType.PuffyCloud, GraphicsManager.GetTextureSpecs(TextureType.PuffyCloud))
                            }), //sprites
                        new ParticleAnimator(new List<Color>
                                                          {
                                                              new Color(255, 255, 255, 255),
                                                              new Color(0, 0, 0, 0)
                                                          },
                            new List<float> //scales
                                                          {
                                                              1,
                                                              5,
                                                          },
                            null),
                            Vector2.Zero);
                    break;

                // A continuous stream emitting 10 to 15 at a time, with sizes 0.15 to 0.25, life
                // 0.8 to 1.5, only a tangent velocity of 0.5 on each axis, and a 10 by 10 area.
                // The animator fades white to transparent and scales 1 to 2. Its third list runs
                // from 0 to minus TwoPi, one full turn in the negative direction.
                case ParticleSystemType.SwirlStream:
                    returnParticleSystem = new ParticleSystem(
                        new ParticleEmitter(
                            true,
                            false,
                            new Vector2(.15f, .15f),
                            new Vector2(.25f, .25f),
                            .8f,
                            1.5f,
                            10,
                            15,
                            Vector2.Zero,
                            new Vector2(.5f, .5f),
                            Vector2.Zero,
                            new Vector2(10, 10),
                            new List<Sprite>
                            {
                                new Sprite(TextureType.Swirl, GraphicsManager.GetTextureSpecs(TextureType.Swirl))
                            }),
                        new ParticleAnimator(new List<Color>
                                                          {
                                                              Color.White,
                                                              new Color(0, 0, 0, 0)
                                                          },
                            new List<float>
                                                          {
                                                              1f,
                                                              2f
                                                          },
                            new List<float>
                                                          {
                                                              0,
                                                              -MathHelper.TwoPi
                                                          }),
                            Vector2.Zero);
                    break;

                // Identical to SwirlStream except the emission range, which is fixed at 1 to 1
                // instead of 10 to 15. An edit to one swirl preset has to be repeated here to keep
                // the two alike.
                case ParticleSystemType.MiniSwirlStream:
                    returnParticleSystem =
                        new ParticleSystem(
                            new ParticleEmitter(
                                true,
                                false,
                                new Vector2(.15f, .15f),
                                new Vector2(.25f, .25f),
                                .8f,
                                1.5f,
                                1,
                                1,
                                Vector2.Zero,
                                new Vector2(.5f, .5f),
                                Vector2.Zero,
                                new Vector2(10, 10),
                                new List<Sprite>
                            {
                                new Sprite(TextureType.Swirl, GraphicsManager.GetTextureSpecs(TextureType.Swirl))
                            }),
                            new ParticleAnimator(new List<Color>
                                                          {
                                                              Color.White,
                                                              new Color(0, 0, 0, 0)
                                                          },
                                new List<float>
                                                          {
                                                              1f,
                                                              2f
                                                          },
                                new List<float>
                                                          {
                                                              0,
                                                              -MathHelper.TwoPi
                                                          }),
                                Vector2.Zero);
                    break;

                // Emit flag false with no one-shot flag, 20 per emission, size 1, life 0.3 to 0.5,
                // velocity 15 on Y plus acceleration 1 on Y. The spawn area is 140 wide and 0
                // high, so particles start along a horizontal line. Colour runs from grey at 200
                // per channel, alpha 200, to transparent, with no scale or third list.
                case ParticleSystemType.Rain:
                    returnParticleSystem = new ParticleSystem(
                        new ParticleEmitter(
                            false,
                            false,
                            Vector2.One,
                            Vector2.One,
                            .3f,
                            .5f,
                            20,
                            20,
                            new Vector2(0, 15),
                            Vector2.Zero,
                            new Vector2(0, 1),
                            new Vector2(140, 0),
                            new List<Sprite>
                            {
                                new Sprite(TextureType.RainParticle, GraphicsManager.GetTextureSpecs(TextureType.RainParticle))
                            }),
                        new ParticleAnimator(new List<Color>
                                                          {
                                                              new Color(200, 200, 200, 200),
                                                              new Color(0, 0, 0, 0),
                                                          },
                            null,
                            null),
                            Vector2.Zero);
                    break;

                // Same motion, life, sprite and colours as Rain, but the emit flag is true and it
                // produces 300 per emission over a 1280 by 200 area. That is 15 times Rain's count
                // and about nine times its width.
                case ParticleSystemType.ScreenRain:
                    returnParticleSystem = new ParticleSystem(
                        new ParticleEmitter(
                            true,
                            false,
                            Vector2.One,
                            Vector2.One,
                            .3f,
                            .5f,
                            300,
                            300,
                            new Vector2(0, 15),
                            Vector2.Zero,
                            new Vector2(0, 1),
                            new Vector2(1280, 200),
                            new List<Sprite>
                            {
                                new Sprite(TextureType.RainParticle, GraphicsManager.GetTextureSpecs(TextureType.RainParticle))
                            }),
                        new ParticleAnimator(new List<Color>
                                                          {
                                                              new Color(200, 200, 200, 200),
                                                              new Color(0, 0, 0, 0),
                                                          },
                            null,
                            null),
                            Vector2.Zero);
                    break;

                // Tiny glows of size 0.03 with life 0.8 to 1 and 50 per emission, moving minus 0.5
                // on Y with no acceleration across a 15 by 15 area. Colour fades from white to
                // transparent.
                case ParticleSystemType.Sparkle:
                    returnParticleSystem = new ParticleSystem(
                        new ParticleEmitter(
                            true,
                            false,
                            new Vector2(.03f),
                            new Vector2(.03f),
                            .8f,
                            1,
                            50,
                            50,
                            new Vector2(0, -.5f),
                            Vector2.Zero,
                            Vector2.Zero,
                            new Vector2(15, 15),
                            new List<Sprite>
                            {
                                new Sprite(TextureType.Glow, GraphicsManager.GetTextureSpecs(TextureType.Glow))
                            }),
                        new ParticleAnimator(new List<Color>
                                                          {
                                                              Color.White,
                                                              new Color(0, 0, 0, 0)
                                                          },
                            null,
                            null),
                            Vector2.Zero);
                    break;

                // A one-shot splash of 50 glows of size 0.05 with life 1 to 1.5. They move 4 on Y
                // with a tangent velocity of 2 on X and an acceleration of 2 on Y, spawning within
                // 30 by 30. Colour is LightSkyBlue fading to transparent.
                case ParticleSystemType.RainBurst:
                    returnParticleSystem = new ParticleSystem(
                        new ParticleEmitter(
                            false,
                            true,
                            new Vector2(.05f),
                            new Vector2(.05f),
                            1,
                            1.5f,
                            50,
                            50,
                            new Vector2(0, 4),
                            new Vector2(2, 0),
                            new Vector2(0, 2),
                            new Vector2(30, 30),
                            new List<Sprite>
                            {
                                new Sprite(TextureType.Glow, GraphicsManager.GetTextureSpecs(TextureType.Glow))
                            }),
                        new ParticleAnimator(new List<Color>
                                                          {
                                                              Color.LightSkyBlue,
                                                              new Color(0, 0, 0, 0)
                                                          },
                            null,
                            null),
                            Vector2.Zero);
                    break;

                // Glows sized 0.03 to 0.05 with life 0.8 to 1.2 and 10 to 15 per emission, moving
                // 0.6 on Y with a tangent of 0.3 on X and an acceleration of 1 on Y. Colour starts
                // at (0, 255, 127) fully opaque and fades out. The final new Vector2(0, 0) equals
                // the Vector2.Zero the other presets pass.
                case ParticleSystemType.Firefly:
                    returnParticleSystem = new ParticleSystem(
                        new ParticleEmitter(
                            true,
                            false,
                            new Vector2(.03f),
                            new Vector2(.05f),
                            .8f,
                            1.2f,
                            10,
                            15,
                            new Vector2(0, .6f),
                            new Vector2(.3f, 0),
                            new Vector2(0, 1),
                            new Vector2(10, 10),
                            new List<Sprite>
                            {
                                new Sprite(TextureType.Glow, GraphicsManager.GetTextureSpecs(TextureType.Glow))
                            }),
                        new ParticleAnimator(new List<Color>
                                                          {
                                                              new Color(0, 255, 127, 255),
                                                              new Color(0, 0, 0, 0)
                                                          },
                            null,
                            null),
                            new Vector2(0, 0));
                    break;

                // Callers get null here, and using the result without a check throws a
                // NullReferenceException.
                default:
                    returnParticleSystem = null;
                    break;
            }
            // The emitter, animator and list objects are created anew on each call, so two
            // requests for one preset get separate instances.
            return returnParticleSystem;
        }
    }
}
