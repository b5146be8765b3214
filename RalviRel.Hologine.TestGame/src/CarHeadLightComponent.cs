/*
 * A white spot light for a car headlight, starting switched off with attenuation 16. It listens
 * for CarHeadLightMessage and follows its entity's world transform plus a local Offset, and it
 * unsubscribes when destroyed.
 */
using System;
using RalviRel.Hologine.Messaging;
using RalviRel.Hologine.Components;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class CarHeadLightComponent : SpotLightComponent
    {
        public CarHeadLightComponent(Entity entity)
            : base(entity)
        {
            MessageDispatcher.Subscribe<CarHeadLightMessage>(CarHeadLightMessageHandler);
            IsActive = false;
            Color = Color.White;
            SetAttenuation(16f);
        }

        /// <summary>
        /// Offset is transformed by the entity's World matrix; without a transform the origin is
        /// used.
        /// </summary>
        public override Vector3 Position
        {
            get
            {
                var transform = Entity.GetComponent<TransformComponent>();

                if (transform != null)
                {
                    return Vector3.Transform(Vector3.Zero + Offset, transform.World);
                }

                return Vector3.Zero;
            }
        }

        public Vector3 Offset { get; set; }

        public override void OnDestroyed()
        {
            MessageDispatcher.Unsubscribe<CarHeadLightMessage>(CarHeadLightMessageHandler);
            base.OnDestroyed();
        }

        private void CarHeadLightMessageHandler(Message message)
        {
            var carMessage = (CarHeadLightMessage)message;
            var transform = Entity.GetComponent<TransformComponent>();

            // This matches when the light's entity is a child of the car's entity, so one car's
            // message drives only its own lamps. The beam direction changes only while the light
            // is on.
            if (transform != null
                && transform.Parent == carMessage.Logic.Entity)
            {
                IsActive = carMessage.Activate;
                if (IsActive)
                {
                    Direction = carMessage.Direction;
                }
            }
        }
    }
}
