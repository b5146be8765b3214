/*
 * Carries the brake-lamp state: on or off, the attenuation power, and the car logic that sent it.
 */
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine
{
    internal class CarBrakeMessage : Message
    {
        public bool Activate { get; set; }

        public float Power { get; set; }

        public CarLogicComponent Logic { get; set; }
    }
}
