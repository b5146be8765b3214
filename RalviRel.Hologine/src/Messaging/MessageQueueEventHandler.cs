/*
 * Signature of the callbacks that receive a single Message from a message queue.
 */
namespace RalviRel.Hologine.Messaging
{
	public delegate void MessageQueueEventHandler (Message message);
}
