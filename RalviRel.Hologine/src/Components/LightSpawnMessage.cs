/*
 * Message carrying a LightComponent and a SpawnMessageType value for it.
 */
using RalviRel.Hologine.Messaging;

namespace RalviRel.Hologine.Components {
    public class LightSpawnMessage : Message {
        public LightComponent Light { get; set; }

        public SpawnMessageType Type { get; set; }
    }
}
