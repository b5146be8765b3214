/*
 * Empty base type for messages; handlers cast it to their concrete type.
 */
namespace RalviRel.Hologine.Messaging {
    public class Message {
    }
}
