/*
 * Generic Prism pub-sub event whose payload is a single item of type T.
 */
using Prism.Events;

namespace QuadaVan.Common.Events
{
    public class ItemChangedEvent<T> : PubSubEvent<T>
    {
    }
}
