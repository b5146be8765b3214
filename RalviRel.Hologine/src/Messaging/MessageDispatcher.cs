/*
 * Keeps one multicast handler per message type and a first-in, first-out queue of pending
 * messages.
 */
using System;
using System.Collections.Generic;

namespace RalviRel.Hologine.Messaging {
    /// <summary>
    /// Delivers a message to the handlers subscribed to its exact type, at once or on the next
    /// ProcessQueue.
    /// </summary>
    public class MessageDispatcher {
        Dictionary<Type, MessageQueueEventHandler> handlers = new Dictionary<Type, MessageQueueEventHandler>();
        Queue<KeyValuePair<Type, Message>> queue = new Queue<KeyValuePair<Type, Message>>();

        public void Subscribe<T>(MessageQueueEventHandler handler) where T : Message {
            MessageQueueEventHandler existing;
            handlers.TryGetValue(typeof(T), out existing);
            // A missing entry reads as null, and null plus a handler is that handler. Subscribing
            // the same handler twice makes it run twice.
            handlers[typeof(T)] = existing + handler;
        }

        public void Unsubscribe<T>(MessageQueueEventHandler handler) where T : Message {
            MessageQueueEventHandler existing;
            if (handlers.TryGetValue(typeof(T), out existing)) {
                // Removal drops the last matching entry. When no entries remain the value is null,
                // which Dispatch skips.
                handlers[typeof(T)] = existing - handler;
            }
        }

        public void PushMessage<T>(T message, bool immediate) where T : Message {
            if (immediate) {
                // The key is the static type T. A message pushed through a variable typed Message
                // therefore reaches only handlers subscribed to Message, not those for its own
                // class.
                Dispatch(typeof(T), message);
            } else {
                queue.Enqueue(new KeyValuePair<Type, Message>(typeof(T), message));
            }
        }

        public void ProcessQueue() {
            // Messages queued by handlers during this loop are delivered in the same call, because
            // the count is read again on each pass.
            while (queue.Count > 0) {
                var item = queue.Dequeue();
                Dispatch(item.Key, item.Value);
            }
        }

        void Dispatch(Type type, Message message) {
            MessageQueueEventHandler handler;
            if (handlers.TryGetValue(type, out handler) && handler != null) {
                handler(message);
            }
        }
    }
}
