/*
 * Entity that owns an ordered list of components and belongs to one stage. It attaches itself to
 * the stage when constructed and asks the stage to refresh it whenever a component is added or
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalviRel.Hologine.Components;

namespace RalviRel.Hologine {
    public class Entity {
        List<Component> components = new List<Component>();

        public Stage Stage { get; private set; }

        public Entity(Stage stage) {
            Stage = stage;
            stage.AttachEntity(this);
        }

        /// <summary>
        /// Creates the component through its (Entity) constructor, then lets the stage's
        /// controllers re-check the entity.
        /// </summary>
        public Component AddComponent(Type type) {
            // The type needs a public constructor taking an Entity, or Activator throws.
            var component = (Component) Activator.CreateInstance(type, this);
            components.Add(component);
            Stage.RefreshEntity(this);
            return component;
        }

        public void RemoveComponent(Component component) {
            // A component that is not on this entity is ignored: it gets no OnDestroyed call and
            // causes no refresh.
            if (components.Remove(component)) {
                component.OnDestroyed();
                Stage.RefreshEntity(this);
            }
        }

        public T GetComponent<T>() where T : class {
            // Returns the first match in the order the components were added, or null when there
            // is none. T may be a base class or an interface.
            return components.OfType<T>().FirstOrDefault();
        }

        public IEnumerable<T> GetComponents<T>() where T : class {
            return components.OfType<T>();
        }

        public void Destroy() {
            components.ForEach(c => c.OnDestroyed());
            Stage.RemoveEntity(this);
        }
    }
}
