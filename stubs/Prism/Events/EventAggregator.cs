// Stand-in for Prism's events: written from the launcher's calls only.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    /// <summary>
    /// Hands out one shared instance of each event type.
    /// </summary>
    public class EventAggregator
    {
        private readonly object _sync = new object();
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        /// <summary>
        /// Returns the instance of <typeparamref name="TEventType"/>, creating it on the first call.
        /// </summary>
        public TEventType GetEvent<TEventType>() where TEventType : new()
        {
            lock (_sync)
            {
                if (!_events.TryGetValue(typeof(TEventType), out var existing))
                {
                    existing = new TEventType();
                    _events.Add(typeof(TEventType), existing);
                }

                return (TEventType)existing;
            }
        }
    }
}
