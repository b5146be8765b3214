/*
 * Carries the headlight state: on or off, the world-space beam direction, and the car logic that
 * sent it.
 */
using RalviRel.Hologine.Messaging;
using RalviRel.Algae;

namespace RalviRel.Hologine
{
    internal class CarHeadLightMessage : Message
    {
        public bool Activate { get; set; }

        public Vector3 Direction { get; set; }

        public CarLogicComponent Logic { get; set; }
    }
}
