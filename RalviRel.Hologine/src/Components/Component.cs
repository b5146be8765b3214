/*
 * A base component that keeps the entity passed to its constructor and reaches that entity's stage
 * and message dispatcher through it on each access.
 */
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine.Components {
    public class Component {
        public Entity Entity { get; private set; }
        public Stage Stage { get { return Entity.Stage; } }
        public MessageDispatcher MessageDispatcher { get { return Stage.MessageDispatcher; } }

        public Component(Entity entity) {
            Entity = entity;
        }

        /// <summary>
        /// Does nothing here; subclasses may override this hook.
        /// </summary>
        public virtual void OnDestroyed() {}
    }
}
