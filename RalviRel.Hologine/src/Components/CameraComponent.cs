/*
 * Camera component whose View and Projection are identity unless a subclass overrides them. It
 * subscribes to aspect-ratio messages when constructed and unsubscribes when destroyed.
 */
using RalviRel.Algae;
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine.Components {
    public class CameraAspectRatioMessage : StageMessage {
        public float AspectRatio { get; set; }
    }

    /// <summary>
    /// Gives a view and a projection; told of its stage's aspect ratio through
    /// CameraAspectRatioMessage.
    /// </summary>
    public class CameraComponent : UpdatableComponent {
        public virtual Matrix View {
            get { return Matrix.Identity; }
        }

        public virtual Matrix Projection {
            get { return Matrix.Identity; }
        }

        public CameraComponent(Entity entity) : base(entity) {
            MessageDispatcher.Subscribe<CameraAspectRatioMessage>(CameraAspectRatioMessageHandler);
        }

        void CameraAspectRatioMessageHandler(Message message) {
            var msg = (CameraAspectRatioMessage) message;
            // The handler receives these messages for every stage, so only messages naming this
            // component's stage reach OnAspectRatioChanged.
            if (msg.Stage == Stage) {
                OnAspectRatioChanged(msg.AspectRatio);
            }
        }

        protected virtual void OnAspectRatioChanged(float newRatio) {}

        public override void OnDestroyed() {
            // A fresh method-group delegate still removes the subscription, because delegates
            // compare equal by target and method. Without this a destroyed camera would keep
            // receiving messages.
            MessageDispatcher.Unsubscribe<CameraAspectRatioMessage>(CameraAspectRatioMessageHandler);
            base.OnDestroyed();
        }
    }
}
