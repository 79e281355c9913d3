// Stand-in for Prism.Events.PubSubEvent and PubSubEvent<TPayload> (Prism cannot be had here):
// Publish calls every subscriber, in the order they subscribed.
using System;

namespace Prism.Events
{
    public class PubSubEvent : EventBase
    {
        public void Subscribe(Action action) => InternalSubscribe(action);

        public void Publish() => InternalPublish();
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public void Subscribe(Action<TPayload> action) => InternalSubscribe(action);

        public void Publish(TPayload payload) => InternalPublish(payload);
    }
}
