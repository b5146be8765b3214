/*
 * Keeps the list of a stage's entities whose components cover every required type. Check keeps the
 * list current as entities change, and AddRequirement re-checks the stage. Subclasses get Update
 * and Draw hooks and can enumerate the matching entities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalviRel.Hologine.Components;
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine {
    /// <summary>
    /// Holds the stage's entities that have a component of every required type.
    /// </summary>
    public class Controller : IEnumerable<Entity> {
        List<Type> requirements = new List<Type>();
        List<Entity> entities = new List<Entity>();

        public Stage Stage { get; private set; }

        public MessageDispatcher MessageDispatcher {
            get { return Stage.MessageDispatcher; }
        }

        public Controller(Stage stage) {
            Stage = stage;
            // The controller attaches itself during construction, so creating one is enough to
            // register it with the stage.
            stage.AttachController(this);
        }

        protected void AddRequirement(Type type) {
            requirements.Add(type);
            // Existing entities are re-checked, so a new requirement can drop entities that are
            // already listed.
            foreach (Entity entity in Stage.GetEntities()) {
                Check(entity);
            }
        }

        internal void Check(Entity entity) {
            var components = entity.GetComponents<Component>();
            // A subclass satisfies a requirement because IsInstanceOfType is used. With no
            // requirements, All is true and every checked entity matches.
            bool matches = requirements.All(t => components.Any(t.IsInstanceOfType));

            if (!matches) {
                entities.Remove(entity);
            } else if (!entities.Contains(entity)) {
                entities.Add(entity);
            }
        }

        internal void Remove(Entity entity) {
            entities.Remove(entity);
        }

        public virtual void Update(float delta) {}

        public virtual void Draw() {}

        public IEnumerator<Entity> GetEnumerator() {
            return entities.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
