/*
 * Drives a running game with the left stick and triggers, and reads and writes the ObjectManager's
 * private fields by reflection to check flying, collecting, darkness, rain and lightning.
 * StartPlaying opens a game and waits one more frame; axes set with SetAxis stay where they are
 * until set again, unlike a Press. Steering waits put FlyTo first in an Until condition: it runs
 * again every frame, re-aims at the nearest target, and its constant true leaves the count after
 * && to end the wait. Several steps write cloudCollectionCount directly rather than flying to that
 * many clouds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanlavel.Data;
using Lanlavel.DataComponent.Components;
using Lanlavel.DataSpecialized.Objects;
using Lanlavel.DataSpecialized.Screens;
using Lanlavel.DataSpecialized.Units;
using Lanlavel.Core;
using Lanlavel.Management;
using Microsoft.Xna.Framework;
using Xunit;

namespace Lanlavel.Tests
{
    public class PlayTests
    {
        [Fact]
        public void TheLeftStickFliesTheCloudWhichStaysOnScreenAndTheSceneScrollsWithTheWorld() => GameDriver.Play<PlayTests>(nameof(Moving));

        [Fact]
        public void FlyingIntoCloudsCollectsThemAndDarkensTheSkyUpTo065AndBlackAndWhiteTurnsItGrey() => GameDriver.Play<PlayTests>(nameof(CollectClouds));

        [Fact]
        public void RainNeedsMoreThan15CloudsSpendsThemAndGrowsPlantsAndLeaves() => GameDriver.Play<PlayTests>(nameof(Rain));

        [Fact]
        public void RaindropsAddRainAndLightningNeedsDarknessAbove05AndItsCooldown() => GameDriver.Play<PlayTests>(nameof(RaindropsAndLightning));

        private static IEnumerable<Func<bool>> Moving(GameDriver d)
        {
            foreach (var step in StartPlaying(d))
                yield return step;
            var player = Field<PrimaryCloud>(d.Objects, "playerCloud");
            var tree = Field<List<Unit>>(d.Objects, "environmentalUnits").First(u => u.Sprite.TextureType == TextureType.Tree);
            var treeStart = tree.Position.X;
            // X 1 and Y -1 hold the stick right and up, as SDL's Y is read upside down; after 60
            // frames the cloud must sit near the top-right of a 1280-wide screen while the world
            // has scrolled more than 100 px left.
            d.SetAxis(GameDriver.LeftX, 1);
            d.SetAxis(GameDriver.LeftY, -1);
            yield return d.Frames(60);
            Assert.InRange(player.Position.X, 1200, 1280);
            Assert.InRange(player.Position.Y, 0, 50);
            var scrolled = ((GameScreen)d.CurrentScreen).GetScrollOffset().X;
            Assert.True(scrolled < -100);
            // The world's units take each frame's scroll one frame later.
            Assert.InRange(tree.Position.X - treeStart - scrolled, -0.1f, Math.Abs(ScreenManager.LastMovementAmount.X) + 0.1f);
        }

        private static IEnumerable<Func<bool>> CollectClouds(GameDriver d)
        {
            foreach (var step in StartPlaying(d))
                yield return step;
            var objects = d.Objects;
            Assert.Equal(0f, PixelShaderEffectManager.DarknessAmount);
            Assert.True(GraphicsManager.IsEffectActive(PixelShaderEffectType.Darkness) && GraphicsManager.IsEffectActive(PixelShaderEffectType.Light));
            Assert.NotEmpty(PixelShaderEffectManager.PointLights);

            // Each frame re-aims at the nearest secondary cloud until three are collected; a
            // collection must leave a burst of particles and one hover cloud on the player.
            yield return d.Until(() => FlyTo(d, Nearest<SecondaryCloud>(d)) && Count(d, "cloudCollectionCount") >= 3);
            Stop(d);
            Assert.NotEmpty(Field<ParticleObject>(objects, "burstParticle").GetDrawInfo());
            Assert.Single(Field<List<PrimaryCloud>>(Field<PrimaryCloud>(objects, "playerCloud"), "hoverClouds"));
            yield return d.Frames(1);
            // One frame later the darkness is 0.0075 per cloud, compared to five decimals: three
            // clouds give 0.0225.
            Assert.Equal(0.0075f * Count(d, "cloudCollectionCount"), PixelShaderEffectManager.DarknessAmount, 5);

            // 100 clouds would give 0.75, yet the darkness must stop at 0.65.
            GameDriver.SetField(objects, "cloudCollectionCount", 100);
            yield return d.Frames(1);
            Assert.Equal(0.65f, PixelShaderEffectManager.DarknessAmount);

            // The black-and-white effect, once active, turns the whole drawn frame grey.
            GraphicsManager.ActivateEffect(PixelShaderEffectType.BlackAndWhite);
            // Two frames let the effect reach a drawn frame; the array is sized for a 1280 by 720
            // back buffer.
            yield return d.Frames(2);
            var frame = new Color[1280 * 720];
            GraphicsManager.GraphicsDevice.GetBackBufferData(frame);
            Assert.True(frame.All(p => p.R == p.G && p.G == p.B), "the black-and-white effect is applied");
        }

        private static IEnumerable<Func<bool>> Rain(GameDriver d)
        {
            foreach (var step in StartPlaying(d))
                yield return step;
            var objects = d.Objects;
            var player = Field<PrimaryCloud>(objects, "playerCloud");
            // The tree whose centre is horizontally nearest the player's cloud.
            var tree = Field<List<Unit>>(objects, "environmentalUnits").OfType<Environmental>().Where(u => u.Sprite.TextureType == TextureType.Tree)
                                                                                .OrderBy(u => Math.Abs(u.GetCenterInWorld().X - player.Position.X)).First();
            var units = Field<List<Unit>>(objects, "environmentalUnits").Count;

            // No cloud may be collected meanwhile, so the clouds are taken away each frame.
            var clouds = Field<List<Unit>>(objects, "collectUnits");
            clouds.Clear();
            // 15 clouds with the right trigger held for five frames must not start rain, which
            // needs more than 15.
            GameDriver.SetField(objects, "cloudCollectionCount", 15);
            d.SetAxis(GameDriver.RightTrigger, 1);
            var frames = 5;
            yield return d.Until(() => { clouds.Clear(); return --frames < 0; });
            Assert.False(Field<bool>(objects, "isRaining"));

            // 45 clouds rain 150 px to each side of the cloud, which starts 131 px left of the first tree's middle.
            GameDriver.SetField(objects, "cloudCollectionCount", 45);
            yield return d.Frames(5);
            // With 45 the rain starts: the cloud's last particle system emits, new environmental
            // units appear and the chosen tree starts to fade in.
            Assert.True(Field<bool>(objects, "isRaining"));
            Assert.True(player.GetComponentsOfType<ParticleSystem>().Last().IsEmitting);
            Assert.True(Field<List<Unit>>(objects, "environmentalUnits").Count > units);
            Assert.True(Field<Sprite>(tree, "fadeIn").Color.A > 0);

            // At 16 the rain, with the trigger still held, spends clouds and must stop once the
            // count is back at 15.
            GameDriver.SetField(objects, "cloudCollectionCount", 16);
            yield return d.Until(() => Count(d, "cloudCollectionCount") == 15 && !Field<bool>(objects, "isRaining"));
        }

        private static IEnumerable<Func<bool>> RaindropsAndLightning(GameDriver d)
        {
            foreach (var step in StartPlaying(d))
                yield return step;
            var objects = d.Objects;
            // 60 clouds give darkness 0.45 and 70 give 0.525, on either side of the 0.5 that
            // lightning needs.
            GameDriver.SetField(objects, "cloudCollectionCount", 60);
            // Flies to the nearest raindrop until exactly one has been collected.
            yield return d.Until(() => FlyTo(d, Nearest<RainDrop>(d)) && Count(d, "rainCollectionCount") == 1);
            Stop(d);

            d.SetAxis(GameDriver.LeftTrigger, 1);
            // At darkness 0.45, five frames of full left trigger must not set off lightning; the
            // trigger then goes back to rest at -1.
            yield return d.Frames(5);
            Assert.False(Field<bool>(objects, "isActivateLightning"));
            d.SetAxis(GameDriver.LeftTrigger, -1);

            GameDriver.SetField(objects, "cloudCollectionCount", 70);
            // Two frames let the darkness follow the new count before the trigger is pulled again.
            yield return d.Frames(2);
            d.SetAxis(GameDriver.LeftTrigger, 1);
            yield return d.Until(() => Field<bool>(objects, "isActivateLightning"));
            var rain = Count(d, "rainCollectionCount");
            yield return d.Until(() => !Field<bool>(objects, "isActivateLightning"));
            Assert.True(Count(d, "rainCollectionCount") >= rain + 2, "lightning gives two raindrops' worth of rain");
            // The trigger is still held, yet lightning must not start again within five frames,
            // because of its cooldown.
            yield return d.Frames(5);
            Assert.False(Field<bool>(objects, "isActivateLightning"));
        }

        private static IEnumerable<Func<bool>> StartPlaying(GameDriver d)
        {
            foreach (var step in d.Choose(0))
                yield return step;
            yield return d.OnScreen<GameScreen>();
            yield return d.Frames(1);
        }

        /// <summary>
        /// Centre of the collectable unit of type T nearest the player's cloud; with none, the
        /// cloud's own position, so First never meets an empty sequence.
        /// </summary>
        private static Vector2 Nearest<T>(GameDriver d) where T : Unit
        {
            var player = Field<PrimaryCloud>(d.Objects, "playerCloud").Position;
            return Field<List<Unit>>(d.Objects, "collectUnits").OfType<T>().Select(u => u.GetCenterInWorld()).DefaultIfEmpty(player).OrderBy(c => Vector2.Distance(c, player)).First();
        }

        /// <summary>
        /// Tilts the left stick, as far as the way is long, to move the point that the player's cloud follows toward a
        /// point on (or off) the screen; always true.
        /// </summary>
        private static bool FlyTo(GameDriver d, Vector2 target)
        {
            // The way runs from the point the cloud follows, and 100 px means a full tilt: 50 px
            // right gives 0.5, while 300 right and 400 down gives (3, 4), normalized to (0.6,
            // 0.8).
            var way = (target - Field<Vector2>(d.Objects, "targetPosition")) / 100f;
            if (way.Length() > 1)
                way.Normalize();
            d.SetAxis(GameDriver.LeftX, way.X);
            d.SetAxis(GameDriver.LeftY, way.Y);
            return true;
        }

        /// <summary>
        /// Centres the left stick after steering.
        /// </summary>
        private static void Stop(GameDriver d)
        {
            d.SetAxis(GameDriver.LeftX, 0);
            d.SetAxis(GameDriver.LeftY, 0);
        }

        private static int Count(GameDriver d, string field) => Field<int>(d.Objects, field);

        private static T Field<T>(object owner, string name) => GameDriver.Field<T>(owner, name);
    }
}
