/*
 * Carries a car's speed and the car logic that reported it.
 */
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine
{
    internal class CarSpeedMessage : Message
    {
        public float Speed { get; set; }

        public CarLogicComponent Logic { get; set; }
    }
}
