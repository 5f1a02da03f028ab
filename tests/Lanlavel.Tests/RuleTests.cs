/*
 * Builds sprites, units, particle parts and a small screen directly, with no running game, and
 * checks the rules they keep: collision, sprite-sheet frames, plant growth, particle spawn area,
 * life span and colour, and menu selection. Unlike the other test classes, these facts run in the
 * test process itself.
 */
using System.Collections.Generic;
using System.Linq;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent.Components;
using Lanlavel.DataComponent.Data;
using Lanlavel.DataSpecialized.Objects;
using Lanlavel.DataSpecialized.Units;
using Lanlavel.Management;
using Microsoft.Xna.Framework;
using Xunit;

namespace Lanlavel.Tests
{
    /// <summary>The rules under the jobs that need no window.</summary>
    public class RuleTests
    {
        [Fact]
        public void ObjectsCollideWhenTheyOverlapOrAreScaledOrRotatedIntoEachOther()
        {
            // A box is an Empty sprite whose single frame fills its sheet; 0..100 and 50..150
            // overlap, 0..100 and 150..250 do not, and doubling the scale makes the first box
            // reach the second.
            SpriteObject Box(float x, float y, int width, int height) => new(new Sprite(TextureType.Empty, width, height, width, height), new Vector2(x, y));

            Assert.True(CollisionManager.AreColliding(Box(0, 0, 100, 100), Box(50, 50, 100, 100)));
            Assert.False(CollisionManager.AreColliding(Box(0, 0, 100, 100), Box(150, 0, 100, 100)));

            var scaled = Box(0, 0, 100, 100);
            scaled.Sprite.Scale = new Vector2(2f);
            Assert.True(CollisionManager.AreColliding(scaled, Box(150, 0, 100, 100)));

            var bar = Box(0, 0, 200, 10);
            var below = Box(-5, 150, 10, 10);
            Assert.False(CollisionManager.AreColliding(bar, below));
            // Turned a quarter, the 200 by 10 bar must reach the small box 150 px below its
            // origin.
            bar.Sprite.Rotation = MathHelper.PiOver2;
            Assert.True(CollisionManager.AreColliding(bar, below));
        }

        [Fact]
        public void FramesStepAcrossTheSheetAndWrapAndGotoAgreesWithGetFrame()
        {
            // A 1044 px sheet of 87 px frames holds 12 frames, 0 to 11: eleven steps reach 11, the
            // twelfth wraps to 0, and Goto(5) puts the sheet at 5 × 87 = 435.
            var fox = new Animal(new Sprite(TextureType.Fox, 87, 41, 1044, 41), Vector2.Zero, Vector2.Zero, 25);
            for (var i = 0; i < 11; i++)
                fox.IncrementFrame();
            Assert.Equal(new Vector2(11, 0), fox.GetFrame());
            fox.IncrementFrame();
            Assert.Equal(Vector2.Zero, fox.GetFrame());

            fox.Goto(new Vector2(5, 0), false);
            Assert.Equal(new Vector2(435, 0), fox.Sprite.SpriteSheetPosition);
            Assert.Equal(new Vector2(5, 0), fox.GetFrame());
        }

        [Fact]
        public void PlantsGrowToTheirLastFrameAndStopAndFlowersGetALight()
        {
            // The last frame is sheet width over frame width, less one: 3800 / 100 = 38 frames, so
            // 37, and 2900 / 145 = 20, so 19. Three times that many 50 ms updates must leave the
            // plant held there, with one point light on the flowers and none on the bushes.
            foreach (var (texture, width, sheetWidth, lastFrame) in new[] { (TextureType.Flower, 100, 3800, 37), (TextureType.Flower2, 100, 4000, 39), (TextureType.Rose, 60, 2400, 39), (TextureType.Bush, 145, 2900, 19), (TextureType.Bush2, 108, 2160, 19) })
            {
                var plant = new Environmental(new Sprite(texture, width, 80, sheetWidth, 80), Vector2.Zero, Vector2.Zero, 41.66f, null);
                var time = new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromMilliseconds(50));
                for (var frame = 0; frame < 3 * lastFrame; frame++)
                    plant.Update(time);
                Assert.Equal(lastFrame, plant.GetFrame().X);
                Assert.Equal(texture is TextureType.Bush or TextureType.Bush2 ? 0 : 1, plant.GetComponentsOfType<PointLight>().Count());
            }
        }

        [Fact]
        public void ParticlesSpawnInsideTheSpawnAreaAndGoAfterTheirLifeSpan()
        {
            // Particles spawn around (500, 300) within a 100 by 40 area, so X stays in 450 to 550
            // and Y in 280 to 320; all 200 must outlive 0.3 s and none 0.6 s.
            var emitter = new ParticleEmitter(true, false, Vector2.One, Vector2.One, 0.5f, 0.5f, 1, 1, Vector2.Zero, Vector2.Zero, Vector2.Zero,
                                              new Vector2(100, 40), new List<Sprite> { new Sprite(TextureType.Glow, 64, 64, 64, 64) });
            for (var i = 0; i < 200; i++)
                emitter.CreateParticle(new Vector2(500, 300));
            Assert.All(emitter.Particles, p => Assert.InRange(p.Position.X, 450, 550));
            Assert.All(emitter.Particles, p => Assert.InRange(p.Position.Y, 280, 320));

            emitter.UpdateParticles(0.3f);
            Assert.Equal(200, emitter.Particles.Count);
            emitter.UpdateParticles(0.3f);
            Assert.Empty(emitter.Particles);
        }

        [Fact]
        public void AParticlesColourLiesBetweenTheTwoKeysForItsAge()
        {
            // Three colour keys split a life into two halves; at 0.75 the particle is midway from
            // green to blue, and 255 halved comes out as 127.
            var animator = new ParticleAnimator(new List<Color> { Color.Red, new Color(0, 255, 0), Color.Blue }, null, null);
            var particle = new Particle { Sprite = new Sprite(TextureType.Glow, 64, 64, 64, 64), LifeSpan = 1f, CurrentLife = 0.75f };
            animator.AnimateParticles(new List<Particle> { particle });
            Assert.Equal(new Color(0, 127, 127, 255), particle.Sprite.Color);
        }

        [Fact]
        public void NextSelectableSkipsFieldsThatAreNotSelectableAndStopsAtBothEnds()
        {
            // Fields 1, 3 and 4 are selectable; the steps skip 2 and 0 and stay at 4 going down
            // and at 1 going up.
            var menu = new Menu(false, true, false, true, true);
            menu.NextSelectable(true);
            Assert.Equal(1, menu.Selected);
            foreach (var (down, expected) in new[] { (true, 3), (true, 4), (true, 4), (false, 3), (false, 1), (false, 1) })
            {
                menu.NextSelectable(down);
                Assert.Equal(expected, menu.Selected);
            }
        }

        /// <summary>
        /// A minimal screen with one empty text field per flag, each selectable as the flag says;
        /// Selected is the index of the selected field, or -1 if none is.
        /// </summary>
        private class Menu : Screen
        {
            public Menu(params bool[] selectable) : base(new Sprite(TextureType.Empty, 1, 1, 1, 1), Vector2.Zero)
            {
                TextFields = selectable.Select(s => new TextField(FontType.ForteMedium, "", s)).ToList();
            }

            public int Selected => TextFields.FindIndex(t => t.IsSelected);

            public override ScreenOptionResult GetScreenOptionResult() => ScreenOptionResult.None;

            public override void ReloadText(ScreenTextManager screenText)
            {
            }
        }
    }
}
