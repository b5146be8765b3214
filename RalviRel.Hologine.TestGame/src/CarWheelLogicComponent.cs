/*
 * Spins a wheel entity about its local X axis. It subscribes to CarSpeedMessage and copies the
 * speed into RotationVelocity when the wheel's transform parent is the sending car's entity. Each
 * Update it rotates by −RotationVelocity × delta, and it unsubscribes when destroyed.
 */
using System;
using RalviRel.Hologine.Messaging;
using RalviRel.Hologine.Components;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class CarWheelLogicComponent : UpdatableComponent
    {
        public CarWheelLogicComponent(Entity entity)
            : base(entity)
        {
            MessageDispatcher.Subscribe<CarSpeedMessage>(CarSpeedChange);
        }

        public override void OnDestroyed()
        {
            MessageDispatcher.Unsubscribe<CarSpeedMessage>(CarSpeedChange);

            base.OnDestroyed();
        }

        private void CarSpeedChange(Message message)
        {
            var carMessage = (CarSpeedMessage)message;
            var transform = Entity.GetComponent<TransformComponent>();

            if (transform != null
                && transform.Parent == carMessage.Logic.Entity)
            {
                RotationVelocity = carMessage.Speed;
            }
        }

        public float RotationVelocity { get; set; }

        public override void Update(float delta)
        {
            var transform = Entity.GetComponent<TransformComponent>();

            if (transform != null)
            {
                // Speed is used directly as radians per second, negated: at speed 36 and delta
                // 0.016 the wheel turns −0.576 rad.
                transform.Rotate(Vector3.UnitX, RotationVelocity * -delta);
            }

            base.Update(delta);
        }
    }
}
