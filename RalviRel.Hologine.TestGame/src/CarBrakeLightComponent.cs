/*
 * A red point light for a car's brake lamp: it starts switched off and subscribes to
 * CarBrakeMessage broadcasts. On each message from the car logic on its own entity it sets
 * IsActive and the attenuation from the message. It unsubscribes when destroyed.
 */
using System;
using RalviRel.Hologine.Messaging;
using RalviRel.Hologine.Components;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class CarBrakeLightComponent : PointLightComponent
    {
        public CarBrakeLightComponent(Entity entity)
            : base(entity)
        {
            MessageDispatcher.Subscribe<CarBrakeMessage>(CarBrakeMessageHandler);
            IsActive = false;
            Color = new Color(1.0f, 0.0f, 0.0f);
            SetAttenuation(1f);
        }

        /// <summary>
        /// Offset is in entity-local space and is carried into world space by the transform's World
        /// matrix. Without a transform the light sits at the world origin.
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
            MessageDispatcher.Unsubscribe<CarBrakeMessage>(CarBrakeMessageHandler);
            base.OnDestroyed();
        }

        private void CarBrakeMessageHandler(Message message)
        {
            var carMessage = (CarBrakeMessage)message;
            if (carMessage.Logic.Entity == Entity)
            {
                IsActive = carMessage.Activate;
                SetAttenuation(carMessage.Power);
            }
        }
    }
}
