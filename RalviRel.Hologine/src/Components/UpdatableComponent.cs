/*
 * Component that subscribes to StageUpdateMessage when constructed and turns each such message for
 * its own stage into a call of the virtual Update with the message's delta. Destroying it
 * unsubscribes.
 */
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine.Components {
    /// <summary>
    /// Updated once for every update of its own stage, before the stage's controllers.
    /// </summary>
    public class UpdatableComponent : Component {
        public UpdatableComponent(Entity entity) : base(entity) {
            MessageDispatcher.Subscribe<StageUpdateMessage>(StageUpdateMessageHandler);
        }

        void StageUpdateMessageHandler(Message message) {
            var msg = (StageUpdateMessage) message;
            // The handler sees update messages for every stage; this test drops those for other
            // stages.
            if (msg.Stage == Stage) {
                Update(msg.Delta);
            }
        }

        public virtual void Update(float delta) {}

        public override void OnDestroyed() {
            MessageDispatcher.Unsubscribe<StageUpdateMessage>(StageUpdateMessageHandler);
            base.OnDestroyed();
        }
    }
}
