// Stand-in for Prism.Events.EventBase (Prism cannot be had here): the subscribers of an event.
using System;
using System.Collections.Generic;

namespace Prism.Events
{
    public abstract class EventBase
    {
        private readonly List<Delegate> _subscriptions = new List<Delegate>();

        protected void InternalSubscribe(Delegate action)
        {
            lock (_subscriptions)
            {
                // Held strongly with no token, unlike Prism, which holds subscribers weakly by
                // default.
                _subscriptions.Add(action);
            }
        }

        protected void InternalPublish(params object[] arguments)
        {
            Delegate[] subscribers;
            lock (_subscriptions)
            {
                subscribers = _subscriptions.ToArray();
            }
            foreach (var subscriber in subscribers)
            {
                subscriber.DynamicInvoke(arguments);
            }
        }
    }
}
