/*
 * A cloud that gathers follower clouds into a tree. Each Update eases the followers toward their
 * offsets around this cloud, updates them, then updates this cloud's components.
 * HandleCloudCollected adds a follower or, once five exist, hands the new one to a random
 * follower. HandleCloudLost removes the deepest follower along the chain of last followers. Rain
 * and StopRaining start or stop the last ParticleSystem on this cloud and recurse through all
 * followers.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataComponent;
using Lanlavel.DataComponent.Components;

#endregion

namespace Lanlavel.DataSpecialized.Units
{
    public class PrimaryCloud : Unit
    {
        /// <summary>
        /// Direct followers of this cloud; each can hold its own, and once a cloud has five, new
        /// ones are passed a level down.
        /// </summary>
        private readonly List<PrimaryCloud> hoverClouds;

        public PrimaryCloud(Sprite sprite, Vector2 position, Vector2 velocity, float animateInterval)
            : base(sprite, position, velocity, animateInterval)
        {
            hoverClouds = new List<PrimaryCloud>();
        }

        public Vector2 ParentOffSet { get; set; }
        public float ParentOffSetSpeed { get; set; }

        public override void Update(GameTime gameTime)
        {
            // SmoothStep with the follower's own speed (0.08–0.18) moves it part of the way toward
            // parent position + offset each frame, so followers trail a moving parent.
            foreach (PrimaryCloud cloud in hoverClouds)
            {
                cloud.Position = Vector2.SmoothStep(cloud.Position,
                                                    new Vector2(Position.X + cloud.ParentOffSet.X,
                                                                Position.Y + cloud.ParentOffSet.Y),
                                                    cloud.ParentOffSetSpeed);
                cloud.Update(gameTime);
            }
            // Only the components are updated, anchored at this cloud's position; base.Update is
            // not called.
            foreach (Component component in Components)
            {
                component.Update(gameTime, Position);
            }
        }

        public void HandleCloudCollected(ParticleSystem swirl, ParticleSystem rain)
        {
            // With five followers already, the new cloud goes to a randomly chosen follower, which
            // may pass it further down.
            if (hoverClouds.Count >= 5)
            {
                hoverClouds[RandomGenerator.Random.Next(0, hoverClouds.Count)].HandleCloudCollected(swirl, rain);
            }
            else
            {
                // The follower gets its own Sprite with the same texture and dimensions. It starts
                // at this cloud's position with zero velocity and an offset within ±140
                // horizontally and ±40 vertically.
                var cloud = new PrimaryCloud(
                    new Sprite(Sprite.TextureType, Sprite.SpriteWidth, Sprite.SpriteHeight, Sprite.SpriteSheetWidth,
                               Sprite.SpriteSheetHeight), Position, Vector2.Zero, 0f)
                                {
                                    ParentOffSet =
                                        new Vector2(
                                        ((float) RandomGenerator.Random.NextDouble()*280f) - 140f,
                                        ((float) RandomGenerator.Random.NextDouble()*80f) - 40f)
                                };
                cloud.Sprite.SpriteOrigin = cloud.GetCenterLocal();
                // The easing speed falls in the range 0.08 to 0.18.
                cloud.ParentOffSetSpeed = ((float) RandomGenerator.Random.NextDouble()*0.1f) + 0.08f;
                cloud.Stop();
                if (swirl != null)
                {
                    cloud.AddComponent(swirl);
                }
                if (rain != null)
                {
                    // If this cloud's last ParticleSystem is emitting, the new rain starts
                    // emitting at once. This step requires this cloud to have at least one
                    // ParticleSystem, because Last throws on an empty sequence.
                    if (GetComponentsOfType<ParticleSystem>().Last().IsEmitting)
                    {
                        rain.Emit();
                    }
                    cloud.AddComponent(rain);
                }
                hoverClouds.Add(cloud);
            }
        }

        public PrimaryCloud HandleCloudLost()
        {
            // Recurses down the chain of last followers; a follower with none of its own returns
            // null and is removed by its parent. For example, with A→B→C, C returns null, B
            // removes C and returns B, and A returns A. A cloud with no followers returns null.
            if (hoverClouds.Count > 0)
            {
                PrimaryCloud cloud = hoverClouds.Last().HandleCloudLost();
                if (cloud == null)
                {
                    hoverClouds.Remove(hoverClouds.Last());
                }
                return this;
            }
            return null;
        }

        public override List<DrawInfo> GetDrawInfo()
        {
            // Followers are listed first, then components, then this cloud's own sprite last.
            var result = new List<DrawInfo>();
            foreach (PrimaryCloud cloud in hoverClouds)
            {
                result.AddRange(cloud.GetDrawInfo());
            }
            foreach (Component component in Components)
            {
                if (component is DrawComponent drawComponent)
                {
                    result.AddRange(drawComponent.GetDrawInfo());
                }
            }
            result.Add(new DrawInfo(Sprite, Position));
            return result;
        }

        public void Rain()
        {
            // Uses the last ParticleSystem on this cloud and on each follower; every cloud in the
            // tree needs at least one, or Last throws.
            GetComponentsOfType<ParticleSystem>().Last().Emit();
            foreach (PrimaryCloud cloud in hoverClouds)
            {
                cloud.Rain();
            }
        }

        public void StopRaining()
        {
            // Stops the same last ParticleSystem that Rain starts, then recurses through every
            // follower.
            GetComponentsOfType<ParticleSystem>().Last().Stop();
            foreach (PrimaryCloud cloud in hoverClouds)
            {
                cloud.StopRaining();
            }
        }
    }    
}
