/*
 * Runs the playfield of a game in which the player steers a cloud with a gamepad, absorbs smaller
 * clouds and raindrops, rains to grow plants and fade in tree leaves, and flashes lightning once
 * the scene is dark enough. Update must run once per frame and calls collision handling, spawn
 * top-ups, player input, unit movement, particle movement and lighting in that order.
 * DrawAllToPile then queues everything for drawing. Shared counters tie the steps together:
 * cloudCollectionCount sets the darkness level, which sets how many clouds and drops spawn and
 * whether lightning is allowed, while raining spends rainCollectionCount first and then
 * cloudCollectionCount. Units are kept in screen coordinates and shifted each frame by the scroll
 * amount ScreenManager reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent.Components;
using Lanlavel.DataComponent.Data;
using Lanlavel.DataSpecialized.Objects;
using Lanlavel.DataSpecialized.Units;

namespace Lanlavel.Management
{
    public class ObjectManager
    {
        /// <summary>
        /// Collectable units, SecondaryCloud and RainDrop, which the player cloud absorbs on
        /// contact; they are removed in CheckForCollisions and replaced in CheckForNewUnits.
        /// </summary>
        private readonly List<Unit> collectUnits;

        
        /// <summary>
        /// Animals, trees and grown plants; not readonly because DrawAllToPile replaces it each
        /// frame with a copy sorted by base Y.
        /// </summary>
        private List<Unit> environmentalUnits;

        private readonly PrimaryCloud playerCloud;
        private readonly ParticleObject burstParticle, rainBurstParticle;
        private readonly List<ParticleObject> fireflies;
        /// <summary>
        /// Target counts for collectable units, set by UpdateLights from the darkness level and
        /// used by CheckForNewUnits to top the lists up.
        /// </summary>
        private int cloudsOnScreen, rainDropsOnScreen;
        /// <summary>
        /// Clouds absorbed and raindrops absorbed; rain points are spent before clouds while
        /// raining, and lightning adds two rain points.
        /// </summary>
        private int cloudCollectionCount, rainCollectionCount;
        /// <summary>
        /// Thresholds three above and three below the cloud count at the last change; crossing them
        /// calls HandleCloudCollected or HandleCloudLost and both move by the new count.
        /// </summary>
        private int nextGain, nextLoss;
        /// <summary>
        /// Milliseconds of rain since the last unit was spent; reset whenever it passes
        /// rainTimeUnit.
        /// </summary>
        private float timeRaining;
        private readonly float rainTimeUnit;
        /// <summary>
        /// isActivateLightning marks a running lightning sequence, isLightning whether the flash
        /// light is on this frame.
        /// </summary>
        private bool isRaining, isLightning, isActivateLightning;
        private int lightningFrameCount, lightningFlashCount;
        /// <summary>
        /// Both count up in milliseconds and are compared against the cooldowns of the next line.
        /// </summary>
        private float lightningCoolDownTimer, environmentalGrowthTimer;
        private readonly float lightningCoolDownTime, growthCoolDownTime;
        private float fireflyTimer;

        /// <summary>
        /// Point the stick moves each frame; the player cloud eases toward it rather than following
        /// the stick directly.
        /// </summary>
        private Vector2 targetPosition;

        public ObjectManager()
        {
            // Target starts at the screen centre of a 1280x720 view while the cloud starts higher,
            // so the cloud drifts down toward it during the first frames.
            targetPosition = new Vector2(640f, 360f);

            collectUnits = new List<Unit>();
            environmentalUnits = new List<Unit>();

            cloudCollectionCount = 0;
            rainCollectionCount = 0;
            
            isLightning = isRaining = isActivateLightning = false;
            lightningFrameCount = lightningFlashCount = 0;
            // Starting the timer at the full cooldown lets lightning be used as soon as the
            // darkness condition holds, without waiting ten seconds.
            lightningCoolDownTimer = lightningCoolDownTime = 10000f; /* ms */
            // Growth timer also starts full, so the first plant appears on the first frame of
            // rain.
            environmentalGrowthTimer = growthCoolDownTime = 1000f; /* ms */

            // Thresholds bracket the starting count of zero by three either way.
            nextLoss = -3;
            nextGain = 3;
            timeRaining = 0f;
            rainTimeUnit = 1000f;

            // Ten clouds matches the target UpdateLights picks for the lowest darkness band.
            cloudsOnScreen = 10;
            rainDropsOnScreen = 0;

            fireflyTimer = 0f;

            playerCloud = new PrimaryCloud(new Sprite(TextureType.PuffyCloud, GraphicsManager.GetTextureSpecs(TextureType.PuffyCloud)),
                                            new Vector2(640f, 200f), Vector2.Zero, 0f);
            // Halts the cloud's own motion so only UpdatePlayer positions it.
            playerCloud.Stop();
            // The cloud carries two point lights; UpdateLights adds the first one while a
            // lightning flash is on and the last one when lightning is ready to use.
            playerCloud.AddComponent(new PointLight(0.7f, new Vector2(30), 0.1f, 2000f, Color.LightYellow, false, false));
            playerCloud.AddComponent(new PointLight(0.0015f, new Vector2(6, 3), 0.15f, 1000f, Color.LightYellow, true, true));
            playerCloud.AddComponent(ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.SwirlStream));
            playerCloud.AddComponent(ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Rain));
            // Centering the origin makes the scale squash in UpdatePlayer stretch around the
            // cloud's middle instead of its corner.
            playerCloud.Sprite.SpriteOrigin = playerCloud.GetCenterLocal();

            // Both bursts are reusable emitters: collisions move them to the absorbed unit and
            // call Emit, so only one of each exists.
            burstParticle = new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                            Vector2.Zero, ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.CloudBurst), 0);
            rainBurstParticle = new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)),
                                                            Vector2.Zero, ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.RainBurst), 0);

            // Firefly swarms spread across the wide level, with varying last arguments;
            // ChangePatternTo in UpdateObjects later swaps patterns at random.
            fireflies = new List<ParticleObject> 
            {
                new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                new Vector2(-100f, 400f), ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Firefly), 1), 

                new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                new Vector2(500f, 400f), ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Firefly), 2), 
                
                new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                new Vector2(1600f, 500f), ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Firefly), 2), 
                
                new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                new Vector2(2000f, 300f), ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Firefly), 3), 
                
                new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                new Vector2(3000f, 550f), ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Firefly), 3), 
                
                new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                new Vector2(4000f, 400f), ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Firefly), 4), 
                
                new ParticleObject(new Sprite(TextureType.Empty, GraphicsManager.GetTextureSpecs(TextureType.Empty)), 
                                                new Vector2(2700f, 400f), ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Firefly), 1)
            };
            // Every firefly gets a small green light, which UpdateLights collects only while it is
            // near the screen.
            foreach (var fly in fireflies)
            {
                fly.AddComponent(new PointLight(0.005f, new Vector2(0.25f), 0.05f, 1500f, Color.SpringGreen, false, false));
            }

            // X is random between -100 and about 5.1 screen widths left of that, so the fox starts
            // somewhere off the left edge; speed is 4 to 6 px per frame since the upper bound of
            // Next is exclusive.
            var fox = new Animal(new Sprite(TextureType.Fox, GraphicsManager.GetTextureSpecs(TextureType.Fox)), 
                                    new Vector2(-(float)RandomGenerator.Random.NextDouble() * GraphicsManager.ScreenDimensions.X * 5.1f - 100, RandomGenerator.Random.Next(570, 630)),
                                    new Vector2(RandomGenerator.Random.Next(4, 7), 0f), 16.67f);

            // Scale between 1.0 and 1.4 so foxes differ in size.
            var foxScale = (float) RandomGenerator.Random.NextDouble() * 0.4f + 1f;
            fox.Sprite.Scale = new Vector2(foxScale, foxScale);

            // Bear always starts just left of the screen and walks slowly at 1.25 px per frame.
            var bear = new Animal(new Sprite(TextureType.Bear, GraphicsManager.GetTextureSpecs(TextureType.Bear)), 
                                    new Vector2(-300f, RandomGenerator.Random.Next(505, 520)),
                                    new Vector2(1.25f, 0f), 25f) {Sprite = {Scale = new Vector2(1.4f)}};

            environmentalUnits.Add(fox);
            environmentalUnits.Add(bear);

            // Trees carry a Leaves sprite as their second layer; CheckForNewUnits fades that layer
            // in when it rains over a tree.
            environmentalUnits.Add(new Environmental(new Sprite(TextureType.Tree, GraphicsManager.GetTextureSpecs(TextureType.Tree)),
                                                     new Vector2(500, 250), Vector2.Zero, 0f, new Sprite(TextureType.Leaves, GraphicsManager.GetTextureSpecs(TextureType.Leaves)))
                { Sprite = { Scale = new Vector2(1f) } });
            environmentalUnits.Add(new Environmental(new Sprite(TextureType.Tree, GraphicsManager.GetTextureSpecs(TextureType.Tree)),
                                                     new Vector2(1500, 150), Vector2.Zero, 0f, new Sprite(TextureType.Leaves, GraphicsManager.GetTextureSpecs(TextureType.Leaves)))
                { Sprite = { Scale = new Vector2(0.75f) } });
            environmentalUnits.Add(new Environmental(new Sprite(TextureType.Tree, GraphicsManager.GetTextureSpecs(TextureType.Tree)),
                                                      new Vector2(3000, 350), Vector2.Zero, 0f, new Sprite(TextureType.Leaves, GraphicsManager.GetTextureSpecs(TextureType.Leaves)))
                { Sprite = { Scale = new Vector2(1f) } });
            environmentalUnits.Add(new Environmental(new Sprite(TextureType.Tree, GraphicsManager.GetTextureSpecs(TextureType.Tree)),
                                                      new Vector2(4000, 250), Vector2.Zero, 0f, new Sprite(TextureType.Leaves, GraphicsManager.GetTextureSpecs(TextureType.Leaves)))
                { Sprite = { Scale = new Vector2(0.8f) } });
            environmentalUnits.Add(new Environmental(new Sprite(TextureType.Tree, GraphicsManager.GetTextureSpecs(TextureType.Tree)),
                                                      new Vector2(5800, 200), Vector2.Zero, 0f, new Sprite(TextureType.Leaves, GraphicsManager.GetTextureSpecs(TextureType.Leaves)))
                { Sprite = { Scale = new Vector2(1f) } });
        }

        /// <summary>
        /// Collisions run before spawning so units absorbed this frame are replaced at once, and
        /// UpdateLights runs last so darkness and unit targets reflect this frame's counts for the
        /// next frame.
        /// </summary>
        public void Update()
        {
            CheckForCollisions();

            CheckForNewUnits();

            UpdatePlayer();
            UpdateUnits();
            UpdateObjects();
            UpdateLights();
        }

        private void UpdatePlayer()
        {
            // Stick input is scaled by elapsed ms over 16.67, normalising to a 60 fps frame; at
            // full deflection and 16 ms the target moves 30 * 16 / 16.67, about 28.8 px. Y is
            // negated because stick up is positive while screen Y grows downward.
            targetPosition += new Vector2(GamePad.GetState(ControllerRegister.GetPlayerIndex()).ThumbSticks.Left.X, 
                                        -GamePad.GetState(ControllerRegister.GetPlayerIndex()).ThumbSticks.Left.Y) * 30f *
                                        GameTimer.GameTime.ElapsedGameTime.Milliseconds / 16.67f;
            // Target is kept inside the screen so the cloud never chases a point off view.
            targetPosition = new Vector2(MathHelper.Clamp(targetPosition.X, 0f, GraphicsManager.ScreenDimensions.X),
                                        MathHelper.Clamp(targetPosition.Y, 0f, GraphicsManager.ScreenDimensions.Y));

            // Eases 12% of the way toward the target each frame via a smooth-step curve, giving
            // the cloud its lag.
            playerCloud.Position = Vector2.SmoothStep(playerCloud.Position, targetPosition, 0.12f);
            playerCloud.Position = new Vector2(MathHelper.Clamp(playerCloud.Position.X, 0f, GraphicsManager.ScreenDimensions.X),
                                                MathHelper.Clamp(playerCloud.Position.Y, 0f, GraphicsManager.ScreenDimensions.Y));
            /* Scrolls screen */
            ScreenManager.ScreenScrollerPosition = playerCloud.Position;

            playerCloud.Update(GameTimer.GameTime);

            // When the target is more than two sprite widths away horizontally in either
            // direction, the cloud squashes toward 1.2 by 0.8 by 10% per frame, and otherwise
            // eases back to normal scale.
            if (targetPosition.X - playerCloud.Position.X > playerCloud.Sprite.SpriteWidth * 2)
            {
                playerCloud.Sprite.Scale = Vector2.Lerp(playerCloud.Sprite.Scale, new Vector2(1.2f, 0.8f), 0.1f);
            }
            else if (targetPosition.X - playerCloud.Position.X < -playerCloud.Sprite.SpriteWidth * 2)
            {
                playerCloud.Sprite.Scale = Vector2.Lerp(playerCloud.Sprite.Scale, new Vector2(1.2f, 0.8f), 0.1f);
            }
            else
            {
                playerCloud.Sprite.Scale = Vector2.Lerp(playerCloud.Sprite.Scale, Vector2.One, 0.1f);
            }

            // Rain needs the right trigger past halfway and more than 15 absorbed clouds; this is
            // checked every frame, so dropping to 15 ends the rain.
            if (GamePad.GetState(ControllerRegister.GetPlayerIndex()).Triggers.Right > 0.5f && cloudCollectionCount > 15)
            {
                isRaining = true;

                playerCloud.Rain();

                AudioManager.PlayRainWithFade();

                // Each full second of rain costs one unit: a rain point if any, otherwise a cloud.
                timeRaining += GameTimer.GameTime.ElapsedGameTime.Milliseconds;
                if (timeRaining > rainTimeUnit)
                {
                    if (rainCollectionCount > 0) rainCollectionCount--;
                    else
                    {
                        cloudCollectionCount--;
                        // Example: at 18 clouds with nextLoss 15, three seconds of rain with no
                        // rain points reach 15, the cloud visibly shrinks, and the thresholds move
                        // to 12 and 18.
                        if (cloudCollectionCount <= nextLoss && cloudCollectionCount > 0)
                        {
                            playerCloud.HandleCloudLost();
                            nextLoss = cloudCollectionCount - 3;
                            nextGain = cloudCollectionCount + 3;
                        }
                    }

                    timeRaining = 0f;
                }
            }
            else if (isRaining)
            {
                isRaining = false;
                playerCloud.StopRaining();
            }

            // Called each dry frame, so the audio fade request repeats while not raining.
            if (!isRaining)
            {
                AudioManager.StopRainWithFade();
            }

            // Lightning needs the left trigger, darkness above 0.5 (at least 67 clouds, since
            // 0.0075 * 67 = 0.5025) and the ten-second cooldown elapsed; once set, the sequence
            // finishes even if the trigger is released.
            if (GamePad.GetState(ControllerRegister.GetPlayerIndex()).Triggers.Left > 0.5f && PixelShaderEffectManager.DarknessAmount > 0.5f && lightningCoolDownTimer > lightningCoolDownTime)
            {
                isActivateLightning = true;
            }

            // The flash toggles once frameCount exceeds 1, which from a reset takes three frames:
            // off for three, on for three. Thunder plays on the first off-switch only, and each
            // on-to-off switch counts one flash.
            if (isActivateLightning)
            {
                if (isLightning && lightningFrameCount > 1)
                {
                    if (lightningFlashCount == 0) AudioManager.PlayOneShotSound(SoundEffectType.Thunder);

                    isLightning = false;
                    lightningFrameCount = 0;
                    lightningFlashCount++;
                }
                else if (!isLightning && lightningFrameCount > 1)
                {
                    isLightning = true;
                    lightningFrameCount = 0;
                }

                // After five flashes the sequence ends, the cooldown restarts from zero and the
                // player gets two rain points.
                if (lightningFlashCount >= 5)
                {
                    lightningCoolDownTimer = 0f;
                    isLightning = false;
                    isActivateLightning = false;
                    lightningFrameCount = 0;
                    lightningFlashCount = 0;
                    rainCollectionCount += 2;
                }

                lightningFrameCount++;
            }

            // Cooldown timer runs every frame, also during a sequence, but is zeroed when a
            // sequence ends.
            lightningCoolDownTimer += GameTimer.GameTime.ElapsedGameTime.Milliseconds;
        }

        /// <summary>
        /// Moves collectables and nature with the scroll; raindrops recycle to the top and animals
        /// walk back and forth across the level.
        /// </summary>
        private void UpdateUnits()
        {
            foreach (var unit in collectUnits)
            {
                unit.Update(GameTimer.GameTime);

                if (unit is SecondaryCloud cloud)
                {
                    // Clouds shift the point they circle around instead of their position, so the
                    // scroll moves them along with their circling.
                    cloud.CirclePosition += ScreenManager.LastMovementAmount;
                } 

                if (unit is RainDrop drop)
                {
                    // Drops fall by their own velocity, and MoveAll shifts their attached
                    // particles with the scroll as well.
                    unit.Position += unit.Velocity;
                    drop.MoveAll(ScreenManager.LastMovementAmount);

                    // A drop 100 px below the screen reappears 100 px above it at a new random X
                    // across the 5.1-screen-wide level.
                    if (unit.Position.Y > GraphicsManager.ScreenDimensions.Y + 100f)
                    {
                        unit.Position = new Vector2((float)RandomGenerator.Random.NextDouble() * 5.1f * 
                                                            GraphicsManager.ScreenDimensions.X + ScreenManager.SpawnOffset.X, -100f);
                    }
                }
            }

            foreach (var unit in environmentalUnits)
            {
                unit.Update(GameTimer.GameTime);

                if (unit is Animal)
                {
                    unit.Position += unit.Velocity;
                    unit.Position += ScreenManager.LastMovementAmount;

                    // Level spans 5.1 screen widths from SpawnOffset.X; an animal 500 px past the
                    // right end turns left. Foxes pick a new speed of 4 to 6, other animals keep
                    // their speed, and the sprite flips to face the new way.
                    if (unit.Position.X > GraphicsManager.ScreenDimensions.X * 5.1f + 500 + ScreenManager.SpawnOffset.X)
                    {
                        unit.Velocity = unit.Sprite.TextureType == TextureType.Fox ? 
                            new Vector2(Math.Abs(RandomGenerator.Random.Next(4, 7)), Math.Abs(unit.Velocity.Y)) * -1f : 
                            new Vector2(Math.Abs(unit.Velocity.X), Math.Abs(unit.Velocity.Y)) * -1f;
                        unit.Sprite.SpriteEffects = SpriteEffects.FlipHorizontally;
                    }
                    // Mirror case at 500 px before the level's left end: speed made positive and
                    // the sprite unflipped.
                    if (unit.Position.X < - 500 + ScreenManager.SpawnOffset.X)
                    {
                        unit.Velocity = unit.Sprite.TextureType == TextureType.Fox ? 
                            new Vector2(Math.Abs(RandomGenerator.Random.Next(4, 7)), Math.Abs(unit.Velocity.Y)) : 
                            new Vector2(Math.Abs(unit.Velocity.X), Math.Abs(unit.Velocity.Y));
                        unit.Sprite.SpriteEffects = SpriteEffects.None;
                    }
                }

                // Trees and plants stand still in the world, so they only take the scroll shift.
                if (unit is Environmental)
                {
                    unit.Position += ScreenManager.LastMovementAmount;
                }
            }
        }

        /// <summary>
        /// Moves the shared burst emitters and fireflies with the scroll and updates their
        /// particles.
        /// </summary>
        private void UpdateObjects()
        {
            burstParticle.MoveAll(ScreenManager.LastMovementAmount);
            burstParticle.Update(GameTimer.GameTime);

            rainBurstParticle.MoveAll(ScreenManager.LastMovementAmount);
            rainBurstParticle.Update(GameTimer.GameTime);

            fireflyTimer += GameTimer.GameTime.ElapsedGameTime.Milliseconds;
            // Every ten seconds one random firefly switches to a random pattern from 1 to 7.
            if (fireflyTimer > 10000f)
            {
                fireflies[RandomGenerator.Random.Next(0, fireflies.Count)].ChangePatternTo(RandomGenerator.Random.Next(1, 8));
                fireflyTimer = 0f;
            }

            foreach (var unit in fireflies)
            {
                // Fireflies leaving the level wrap to the other end at a random height of 300 to
                // 549 rather than turning around.
                if (unit.Position.X > GraphicsManager.ScreenDimensions.X * 5.1f + 500 + ScreenManager.SpawnOffset.X)
                {
                    unit.ResetOrigin(new Vector2(ScreenManager.SpawnOffset.X, RandomGenerator.Random.Next(300, 550)));
                }
                if (unit.Position.X < -500 + ScreenManager.SpawnOffset.X)
                {
                    unit.ResetOrigin(new Vector2(GraphicsManager.ScreenDimensions.X * 5.1f + ScreenManager.SpawnOffset.X, RandomGenerator.Random.Next(300, 550)));
                }

                unit.MoveAll(ScreenManager.LastMovementAmount);
                unit.Update(GameTimer.GameTime);
            }
        }

        /// <summary>
        /// Only collectables within 30 px of the visible width are tested, keeping collision checks
        /// to on-screen units.
        /// </summary>
        private void CheckForCollisions()
        {
            // ToList copies the matches so removing from collectUnits in the loop below does not
            // change the sequence being enumerated.
            var unitsToRemove = collectUnits.Where(unit => unit.Position.X > -30&& unit.Position.X < GraphicsManager.ScreenDimensions.X + 30f && 
                                                            CollisionManager.AreColliding(playerCloud, unit)).ToList();

            foreach (var unit in unitsToRemove)
            {
                if (unit is SecondaryCloud)
                {
                    // At the darkness cap of 0.65 clouds still pop but no longer add to the count.
                    if (PixelShaderEffectManager.DarknessAmount < 0.65f) cloudCollectionCount++;
                    AudioManager.PlayOneShotSound(SoundEffectType.Pop);
                    // Places the burst at the unit's centre, adjusting for the origin scaled by
                    // the sprite scale.
                    burstParticle.Position = (unit.Position + unit.GetCenterLocal()) - unit.Sprite.SpriteOrigin * unit.Sprite.Scale;
                    burstParticle.Emit();
                    // Equality works because the count rises by at most one per absorbed cloud;
                    // e.g. nextGain 3 is met at the third cloud and moves to 6, with nextLoss to
                    // 0.
                    if (cloudCollectionCount == nextGain)
                    {
                        nextGain = cloudCollectionCount + 3;
                        nextLoss = cloudCollectionCount - 3;
                        playerCloud.HandleCloudCollected(ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.MiniSwirlStream),
                                                            ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Rain));
                    }
                }
                if (unit is RainDrop)
                {
                    rainCollectionCount++;
                    AudioManager.PlayOneShotSound(SoundEffectType.Pop);
                    rainBurstParticle.Position = (unit.Position + unit.GetCenterLocal()) - unit.Sprite.SpriteOrigin * unit.Sprite.Scale; 
                    rainBurstParticle.Emit();
                }

                collectUnits.Remove(unit);
            }
            unitsToRemove.Clear();
        }

        /// <summary>
        /// Darkness is 0.0075 per absorbed cloud, capped at 0.65: 40 clouds give 0.3, 60 give 0.45
        /// and 87 or more hit the cap.
        /// </summary>
        private void UpdateLights()
        {
            PixelShaderEffectManager.DarknessAmount = 0.0075f * cloudCollectionCount;
            PixelShaderEffectManager.DarknessAmount = MathHelper.Clamp(PixelShaderEffectManager.DarknessAmount, 0f, 0.65f);

            // Darker scenes want fewer clouds and more raindrops; the new targets take effect in
            // the next frame's CheckForNewUnits.
            if (PixelShaderEffectManager.DarknessAmount >= 0.45f)
            {
                cloudsOnScreen = 3;
                rainDropsOnScreen = 8;
            }
            else if (PixelShaderEffectManager.DarknessAmount >= 0.3f)
            {
                cloudsOnScreen = 8;
                rainDropsOnScreen = 3;
            }
            else
            {
                cloudsOnScreen = 10;
                rainDropsOnScreen = 0;

                // Below 0.3 no drops are wanted, so one leftover drop bursts and is removed each
                // frame until none remain.
                if (collectUnits.Count(u => u is RainDrop) > 0)
                {
                    rainBurstParticle.Position = collectUnits.First(u => u is RainDrop).Position;
                    rainBurstParticle.Emit();

                    collectUnits.Remove(collectUnits.First(u => u is RainDrop));
                }
            }

            // Light list is rebuilt from scratch each frame, taking only lights of units within
            // 100 px of the visible width.
            PixelShaderEffectManager.PointLights.Clear();
            foreach (var unit in fireflies.Where(u => u.Position.X > -100 && u.Position.X < GraphicsManager.ScreenDimensions.X + 100))
            {
                PixelShaderEffectManager.PointLights.AddRange(unit.GetComponentsOfType<PointLight>());
            }
            foreach (var unit in collectUnits.Where(u => u.Position.X > -100 && u.Position.X < GraphicsManager.ScreenDimensions.X + 100
                                                        && u.HasComponent<PointLight>()))
            {
                PixelShaderEffectManager.PointLights.AddRange(unit.GetComponentsOfType<PointLight>());
            }
            foreach (var unit in environmentalUnits.Where(u => u.Position.X > -100 && u.Position.X < GraphicsManager.ScreenDimensions.X + 100
                                                        && u.HasComponent<PointLight>()))
            {
                PixelShaderEffectManager.PointLights.AddRange(unit.GetComponentsOfType<PointLight>());
            }

            // The flash light replaces the ready light while lightning is on, so the two player
            // cloud lights are never added together.
            if (isLightning)
            {
                PixelShaderEffectManager.PointLights.Add(playerCloud.GetComponentsOfType<PointLight>().First());
            }
            else if (PixelShaderEffectManager.DarknessAmount > 0.5f && lightningCoolDownTimer >= lightningCoolDownTime)
            {
                PixelShaderEffectManager.PointLights.Add(playerCloud.GetComponentsOfType<PointLight>().Last());
            }
        }

        /// <summary>
        /// Tops up collectables to this frame's targets and, while raining, grows plants and
        /// animals under the cloud.
        /// </summary>
        private void CheckForNewUnits()
        {
            int currentCount;
            // Counts existing clouds and adds only the difference; if there are already more than
            // the target, none are removed here.
            for (currentCount = collectUnits.Count(u => u is SecondaryCloud); currentCount < cloudsOnScreen; currentCount++)
            {
                // New clouds start at 1% scale at a random X across the level and a Y in the top
                // 70% of the screen.
                var cloud = new SecondaryCloud(new Sprite(TextureType.PuffyCloud, GraphicsManager.GetTextureSpecs(TextureType.PuffyCloud)),
                                                        new Vector2((float)RandomGenerator.Random.NextDouble() * 5.1f * GraphicsManager.ScreenDimensions.X + ScreenManager.SpawnOffset.X,
                                                                    RandomGenerator.Random.Next(0, (int) (GraphicsManager.ScreenDimensions.Y * 0.7f))),
                                                        Vector2.Zero, 0f) {Sprite = {Scale = new Vector2(0.01f, 0.01f)}};

                cloud.Stop();
                cloud.AddComponent(new PointLight(0.0012f, new Vector2(3, 1.5f), 0.1f, 2000f, Color.White, true, true));

                collectUnits.Add(cloud);
            }

            for (currentCount = collectUnits.Count(u => u is RainDrop); currentCount < rainDropsOnScreen; currentCount++)
            {
                // Drops start 100 px above the screen and fall at 2 to 3 px per frame.
                var drop = new RainDrop(new Sprite(TextureType.RainDrop, GraphicsManager.GetTextureSpecs(TextureType.RainDrop)),
                                        new Vector2((float)RandomGenerator.Random.NextDouble() * 5.1f * GraphicsManager.ScreenDimensions.X + ScreenManager.SpawnOffset.X, -100f),
                                        new Vector2(0f, (float)RandomGenerator.Random.NextDouble() + 2f), 0f) {Sprite = {Scale = new Vector2(0.1f)}};

                drop.Stop();
                drop.AddComponent(ParticleSystemCreator.GetNewParticleSystem(ParticleSystemType.Sparkle));
                drop.AddComponent(new PointLight(0.5f, new Vector2(1.5f), 0.1f, 2000f, Color.Blue, false, true));

                collectUnits.Add(drop);
            }

            if (isRaining)
            {
                // Rain reach is 10 px per three clouds either side of the cloud's X, using integer
                // division: 18 clouds give 60 px. Only the first tree in list order within that
                // band fades its leaves in.
                var tree = environmentalUnits.FirstOrDefault(u => u.Sprite.TextureType == TextureType.Tree && u.GetCenterInWorld().X >
                                        playerCloud.Position.X - 10 * (cloudCollectionCount/ 3)
                                        && u.GetCenterInWorld().X < playerCloud.Position.X + 10 * (cloudCollectionCount / 3));

                if (tree is Environmental environmentalTree)
                {
                    environmentalTree.FadeLayerIn();
                }

                environmentalGrowthTimer += GameTimer.GameTime.ElapsedGameTime.Milliseconds;
                // One plant grows per second of rain; the timer keeps running across rain stops
                // but only advances while raining.
                if (environmentalGrowthTimer > growthCoolDownTime)
                {
                    var numPlants = environmentalUnits.Count(u => u is Environmental && !(u.Sprite.TextureType == TextureType.Tree));

                    // Above 110 plants one random plant is removed before the new one is added;
                    // trees are never removed.
                    if (numPlants > 110)
                    {
                        var unitsToRemove = environmentalUnits.Where(u => u is Environmental && !(u.Sprite.TextureType == TextureType.Tree)).ToList();
                        if (unitsToRemove.Count() > 0)
                        {
                            var removalCandidate = unitsToRemove.ElementAt(RandomGenerator.Random.Next(0, unitsToRemove.Count()));
                            environmentalUnits.Remove(removalCandidate);
                        }
                    }

                    var scale = 0.2f;
                    TextureType type;

                    // Weights out of eight: Bush2 and Bush two each, Flower and Flower2 one each,
                    // Rose two.
                    switch (RandomGenerator.Random.Next(8))
                    {
                        case 0:
                        case 1:
                            type = TextureType.Bush2;
                            break;
                        case 2:
                        case 3:
                            type = TextureType.Bush;
                            break;
                        case 4:
                            type = TextureType.Flower;
                            scale = 1f;
                            break;
                        case 5:
                            type = TextureType.Flower2;
                            scale = 1f;
                            break;
                        case 6:
                        case 7:
                            type = TextureType.Rose;
                            scale = 0.3f;
                            break;
                        // Next(8) never returns 8 or more; the default only keeps type definitely
                        // assigned for C#.
                        default:
                            type = TextureType.Bush2;
                            break;
                    }

                    // Plants land within the rain reach around the cloud; raining needs more than
                    // 15 clouds, so the band is at least 50 px each side. Y is 520 to 629 and
                    // flowers sit 20 px lower.
                    var position = new Vector2(RandomGenerator.Random.Next((int) playerCloud.Position.X - 10 * (cloudCollectionCount/ 3), 
                                                                            (int) playerCloud.Position.X  + 10 * (cloudCollectionCount / 3)), 
                                                                            RandomGenerator.Random.Next(520, 630));

                    if (type == TextureType.Flower)
                    {
                        position += new Vector2(0f, 20f);
                    }

                    environmentalUnits.Add(new Environmental(new Sprite(type, GraphicsManager.GetTextureSpecs(type)),
                                                                        position,
                                                                        Vector2.Zero, 41.66f, null) {Sprite = {Scale = new Vector2(scale)}});

                    environmentalGrowthTimer = 0f;

                    // Checked after adding the plant, counting trees too: with five trees, the
                    // 10th, 25th, 40th plant and so on make the count a multiple of 15.
                    if (environmentalUnits.Count(u => u is Environmental) % 15 == 0)
                    {
                        var numAnimals = environmentalUnits.Count(u => u is Animal);
                        
                        // Up to five animals are foxes spawned 200 px left of the level; the sixth
                        // animal is a bear, and after that none are added.
                        if (numAnimals < 5)
                        {
                            var fox = new Animal(new Sprite(TextureType.Fox, GraphicsManager.GetTextureSpecs(TextureType.Fox)),
                                        new Vector2(ScreenManager.SpawnOffset.X - 200, RandomGenerator.Random.Next(570, 630)),
                                        new Vector2(RandomGenerator.Random.Next(4, 7), 0f), 16.67f);

                            var foxScale = (float)RandomGenerator.Random.NextDouble() * 0.4f + 1f;
                            fox.Sprite.Scale = new Vector2(foxScale, foxScale);

                            environmentalUnits.Add(fox);
                        }
                        else if (numAnimals == 5)
                        {
                            var bear = new Animal(new Sprite(TextureType.Bear, GraphicsManager.GetTextureSpecs(TextureType.Bear)),
                                                    new Vector2(ScreenManager.SpawnOffset.X - 300, RandomGenerator.Random.Next(505, 520)),
                                                    new Vector2(1.25f, 0f), 25f) { Sprite = { Scale = new Vector2(1.4f) } };

                            environmentalUnits.Add(bear);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Queues draw info back to front: nature, then the player cloud, collectables, burst
        /// particles and fireflies.
        /// </summary>
        public void DrawAllToPile()
        {
            // Sorting by base Y queues units higher on screen first, so those standing lower are
            // queued after them.
            environmentalUnits = environmentalUnits.OrderBy(u => u.GetBaseInWorld().Y).ToList();
            foreach (var unit in environmentalUnits)
            {
                GraphicsManager.AddRangeToDrawPile(unit.GetDrawInfo());
            }
            GraphicsManager.AddRangeToDrawPile(playerCloud.GetDrawInfo());
            foreach (var unit in collectUnits)
            {
                GraphicsManager.AddRangeToDrawPile(unit.GetDrawInfo());
            }
            GraphicsManager.AddRangeToDrawPile(burstParticle.GetDrawInfo());
            GraphicsManager.AddRangeToDrawPile(rainBurstParticle.GetDrawInfo());
            foreach (var unit in fireflies)
            {
                GraphicsManager.AddRangeToDrawPile(unit.GetDrawInfo());
            }
        }
    }
}
