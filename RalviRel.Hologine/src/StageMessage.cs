/*
 * Messages naming the stage being updated or drawn; the update message also carries the frame
 * delta.
 */
namespace RalviRel.Hologine {
    public class StageMessage : Messaging.Message {
        public Stage Stage { get; set; }
    }

    public class StageUpdateMessage : StageMessage {
        public float Delta { get; set; }
    }

    public class StageDrawMessage : StageMessage {
    }
}
