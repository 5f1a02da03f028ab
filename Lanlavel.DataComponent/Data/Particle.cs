/*
 * Mutable state of one particle: its own Sprite copy, its motion vectors, the sprite's starting
 * color, scale and rotation for the animator, and its age in seconds measured against LifeSpan.
 */
using Microsoft.Xna.Framework;
using Lanlavel.Core;

namespace Lanlavel.DataComponent.Data
{
	public class Particle
	{
        public Sprite Sprite { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Velocity { get; set; }
        public Vector2 TangentVelocity { get; set; }
        public Vector2 Acceleration { get; set; }
        public Vector2 OriginalScale { get; set; }
        public float OriginalRotation { get; set; }
        public Color OriginalColor { get; set; }
        public float LifeSpan { get; set; }
        public float CurrentLife { get; set; }
	}
}
