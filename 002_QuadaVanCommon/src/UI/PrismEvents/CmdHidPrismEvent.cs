/*
 * Two Prism pub-sub events, HideEvent and ShowEvent, that carry no payload.
 */
using Prism.Events;

namespace QuadaVan.Common.UI.PrismEvents
{
    public class HideEvent : PubSubEvent
    {
    }

    public class ShowEvent : PubSubEvent
    {
    }
}
