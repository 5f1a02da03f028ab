/*
 * Base for game objects that hold a sprite, a world position and an ordered list of components.
 * Update passes each component the game time and the sprite's scaled center in world space.
 * GetDrawInfo returns component draw entries followed by the object's own sprite entry. The
 * geometry helpers derive the center and bottom-middle points from sprite size times scale, either
 * relative to Position or offset by it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.DataComponent;

namespace Lanlavel.Data
{
    public abstract class Object
    {
        public Sprite Sprite { get; set; }
        public Vector2 Position { get; set; }

        protected readonly List<Component> Components;

        protected Object(Sprite sprite, Vector2 position)
        {
            Sprite = sprite;
            Position = position;
            Components = new List<Component>();
        }

        public IEnumerable<T> GetComponentsOfType<T>() where T : Component
        {
            // Matches the exact runtime type only, so a subclass of T is not returned; matches are
            // copied into a new list that later AddComponent calls don't change.
            return Components.Where(component => component.GetType() == typeof (T)).Select(f=>(T)f).ToList();
        }

        public void AddComponent(Component component)
        {
            Components.Add(component);
        }

        public void RemoveComponent(Component component)
        {
            Components.Remove(component);
        }

        public bool HasComponent<T>() where T : Component
        {
            return Components.Count(c => c.GetType() == typeof (T)) > 0;
        }

        public virtual void Update(GameTime gameTime)
        {
            UpdateComponents(gameTime);
        }

        public virtual List<DrawInfo> GetDrawInfo()
        {
            List<DrawInfo> drawInfos = new List<DrawInfo>();
            foreach (DrawComponent drawComponent in Components.OfType<DrawComponent>())
            {
                drawInfos.AddRange(drawComponent.GetDrawInfo());
            }
            // The own sprite entry is appended after all component entries, so it is always last
            // in the list.
            drawInfos.Add(new DrawInfo(Sprite, Position));
            return drawInfos;
        }

        private void UpdateComponents(GameTime gameTime)
        {
            foreach (Component com in Components)
            {
                com.Update(gameTime, GetCenterInWorld());
            }
        }

        public Vector2 GetCenterInWorld()
        {
            // Example: Position (10,20), a 32x16 sprite and scale (2,1) give (10+32, 20+8) =
            // (42,28).
            return new Vector2(Position.X + 0.5f * Sprite.SpriteWidth*Sprite.Scale.X,
                               Position.Y + 0.5f * Sprite.SpriteHeight*Sprite.Scale.Y);
        }

        public Vector2 GetCenterLocal()
        {
            return new Vector2(Sprite.SpriteWidth*0.5f*Sprite.Scale.X
                               , Sprite.SpriteHeight*0.5f*Sprite.Scale.Y);
        }

        public Vector2 GetBaseLocal()
        {
            // Bottom-middle of the scaled sprite relative to Position; a 32x16 sprite at scale
            // (2,1) gives (32,16).
            return new Vector2(0.5f*Sprite.SpriteWidth*Sprite.Scale.X, Sprite.SpriteHeight*Sprite.Scale.Y);
        }

        public Vector2 GetBaseInWorld()
        {
            return new Vector2(Position.X + 0.5f*Sprite.SpriteWidth*Sprite.Scale.X
                                                   ,Position.Y+Sprite.SpriteHeight*Sprite.Scale.Y);
        }
    }
}
