// Stand-in for Prism's events: written from the launcher's calls only.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    /// <summary>
    /// An event carrying a payload of type <typeparamref name="TPayload"/> to every subscriber.
    /// </summary>
    public class PubSubEvent<TPayload>
    {
        private readonly object _sync = new object();
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// Adds <paramref name="action"/> to the subscribers.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            lock (_sync)
            {
                _subscribers.Add(action);
            }
        }

        /// <summary>
        /// Calls every subscriber with <paramref name="payload"/> on the publisher's thread.
        /// </summary>
        public void Publish(TPayload payload)
        {
            Action<TPayload>[] snapshot;
            lock (_sync)
            {
                snapshot = _subscribers.ToArray();
            }

            foreach (var action in snapshot)
            {
                action(payload);
            }
        }
    }
}
